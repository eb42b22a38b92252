using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene through host/'s scene code with its own data folder, captures what the game
/// prints, and types host/'s commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Out = new StringWriter();
    protected readonly string Data = Directory.CreateTempSubdirectory("game-test").FullName;
    protected GameScene Scene;
    private readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Out);
        Application.persistentDataPath = Data;
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        Directory.Delete(Data, true);
    }

    protected static GameParam Param => GameDataManager.gameParam;
    protected static MapManager Map => MapManager.get;

    /// <summary>Starts the game and waits for the cover. Unless isNew, the player has accepted
    /// the privacy notice and played the tutorial before.</summary>
    protected void Start(bool isNew = false, GameManager.VersionType version = GameManager.VersionType.PC)
    {
        Scene = GameScene.Build(version);
        Scene.Wait(GameScene.Step);
        if (!isNew)
        {
            Param.isAccept = true;
            Param.isFirst = false;
        }
        Scene.Wait(5);
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands)
        {
            Scene.Command(c);
        }
    }

    /// <summary>From the cover: Play, a map button, and the wait until the character lands.</summary>
    protected void PlayLevel(int button)
    {
        Do("click Click_Play", "wait 1", "click Click_Level " + button, "wait 4");
    }

    /// <summary>Jumps to the next cube (or the other way) and waits for the landing.</summary>
    protected void Jump(bool right = true, float wait = 0.5f)
    {
        bool isLeft = Map.MapV4Data[Map.CurIndex + 1].z > Map.MapV4Data[Map.CurIndex].z;
        Do("key " + (isLeft == right ? "a" : "d"));
        Scene.Wait(wait);
    }

    /// <summary>Makes the cubes from..to of the path this type.</summary>
    protected static void Lay(int from, int to, float type)
    {
        for (int i = from; i <= to; i++)
        {
            var v = Map.MapV4Data[i];
            v.w = type;
            Map.MapV4Data[i] = v;
        }
    }
}
