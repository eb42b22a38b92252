// The start: builds the scene, then reads commands, one a line, from standard input until
// "quit" or the end of input.
//   dotnet run --project host -- [--version PC|Google|Ios|Taptap|Amazon] [--data DIR]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var version = GameManager.VersionType.PC;
        Application.persistentDataPath = Directory.GetCurrentDirectory();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--version" when Enum.TryParse(args[i + 1], true, out version) && Enum.IsDefined(version):
                    break;
                case "--data":
                    Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
                    break;
                default:
                    Console.Error.WriteLine("usage: [--version PC|Google|Ios|Taptap|Amazon] [--data DIR]");
                    return 2;
            }
        }

        var scene = GameScene.Build(version);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                scene.Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }
}
