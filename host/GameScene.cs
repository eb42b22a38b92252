// Does the engine's part and no more: builds the scene that the missing scene file would hold
// (an object named after each field that the game's jobs read), runs the frame loop at 60 steps
// a second of game time and obeys the typed commands. tests/ build their scene here too.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameScene
{
    public const float Step = 1f / 60f;

    // GameManager's fields that are screens (under the Canvas), parts of the in-game screen,
    // and prefabs (kept out of the running scene, under an inactive holder).
    private static readonly string[] Screens = { "GamePanel", "RelivePanel", "TipPanel", "ShotPanel", "BlackCoverPanel", "SPItemPanel" };
    private static readonly string[] GameScreenParts = { "PowerBanner", "PowerBannerBG", "PowerContent", "ComboContent", "MissContent", "FireP" };
    private static readonly string[] Prefabs = { "CoverPref", "VFX_Suger", "VFX_SP", "VFX_Santa", "VFX_Trap", "SugerUI_Pref", "VFX_JSQ" };
    private static readonly string[] StartHidden = { "RelivePanel", "SPItemPanel", "Snow" };
    // What stands on a cube, by its type in MapManager.MapV4Data (w, floored).
    private static readonly string[] CubeKinds = { "", " fallen", " trap", " candy", " item", " mushroom" };

    public GameManager Game;
    public CoverPanel Cover;
    public OverPanel Over;

    public static GameScene Build(GameManager.VersionType version)
    {
        EngineLoop.Clear();
        var scene = new GameScene();
        var canvas = new GameObject("Canvas").transform;
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        new GameObject("MapManager").AddComponent<MapManager>();
        new GameObject("BGManager").AddComponent<BGManager>();

        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.curVersionType = version;
        foreach (var f in Fields(game))
        {
            Transform parent = Screens.Contains(f.Name) ? canvas
                : GameScreenParts.Contains(f.Name) ? canvas.Find("GamePanel")
                : Prefabs.Contains(f.Name) ? prefabs.transform
                : null;
            if (f.FieldType == typeof(GameObject[]))
            {
                continue;
            }
            var value = Make(f, parent);
            f.SetValue(game, value);
            if (StartHidden.Contains(f.Name))
            {
                ((GameObject)value).SetActive(false);
            }
        }
        game.RolerList = Many(31, i => "Roler_" + i, prefabs.transform);
        foreach (var roler in game.RolerList)
        {
            roler.transform.Find("R").GetComponent<MeshRenderer>();
        }
        game.GiftBox_Pref = Many(2, i => "GiftBox_" + i, prefabs.transform);
        game.ROLE_SP = Many(2, i => "ROLE_SP_" + i, game.RolerContent.transform);
        foreach (var sp in game.ROLE_SP)
        {
            sp.SetActive(false);
        }
        game.SPItemSPArr = Enumerable.Range(1, 5).Select(i => new Sprite { name = "Item_SP_" + i }).ToArray();

        scene.Cover = Panel<CoverPanel>(canvas);
        var cover = scene.Cover;
        Many(31, i => i.ToString(), cover.Select_RolerContent.transform);
        for (int i = 0; i < cover.Select_RolerContent.transform.childCount; i++)
        {
            cover.Select_RolerContent.transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        Many(3, i => i.ToString(), cover.MapSelectPanel.transform.Find("ButtonView"));
        cover.JoySelect_A.onValueChanged.AddListener(cover.Click_Joystick_A);
        cover.JoySelect_B.onValueChanged.AddListener(cover.Click_Joystick_B);
        cover.JoySelect_C.onValueChanged.AddListener(cover.Click_Joystick_C);
        cover.JoySelect_D.onValueChanged.AddListener(cover.Click_Joystick_D);
        cover.SetupPanel.transform.Find("Panel").Find("Quality").Find("Slider").GetComponent<Slider>().onValueChanged.AddListener(cover.ChangeQuality);

        scene.Over = Panel<OverPanel>(canvas);
        scene.Game = game;
        return scene;
    }

    /// <summary>Obeys one typed command: wait S, key NAME, tap X, click METHOD [ARG], look.</summary>
    public void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.PressKey(words[1]);
                EngineLoop.Step(Step);
                break;
            case "tap":
                Input.PressMouse(float.Parse(words[1], CultureInfo.InvariantCulture));
                EngineLoop.Step(Step);
                break;
            case "click":
                Click(words[1], words.Length > 2 ? words[2] : null);
                break;
            case "look":
                Console.WriteLine(Look());
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0] + " (wait S, key NAME, tap X, click METHOD [ARG], look, quit)");
        }
    }

    public void Wait(float seconds)
    {
        for (int i = Mathf.RoundToInt(seconds / Step); i > 0; i--)
        {
            EngineLoop.Step(Step);
        }
    }

    private void Click(string method, string arg)
    {
        foreach (object target in new object[] { Cover, Over, Game })
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (m == null)
            {
                continue;
            }
            var refusal = Refusal(target, method);
            if (refusal != null)
            {
                Console.WriteLine("[refused] " + method + ": " + refusal);
                return;
            }
            var parameters = m.GetParameters();
            if (method == "Click_RolerByView")
            {
                EventSystem.current.currentSelectedGameObject = Cover.Select_RolerContent.transform.Find(arg).gameObject;
            }
            object[] values = parameters.Select(p => arg == null || method == "Click_RolerByView"
                ? (p.HasDefaultValue ? p.DefaultValue : null)
                : Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            m.Invoke(target, values);
            return;
        }
        throw new ArgumentException("no button handler named " + method);
    }

    /// <summary>What the engine would draw of the path: the next five cubes, each as the side
    /// it lies on (L or R, as the keys name them) and what stands on it, then the power bar.</summary>
    private string Look()
    {
        var map = MapManager.get.MapV4Data;
        var cubes = Enumerable.Range(MapManager.get.CurIndex + 1, 5).Where(i => i < map.Count)
            .Select(i => (map[i].z > map[i - 1].z ? "L" : "R") + CubeKinds[(int)map[i].w]);
        return "[path] " + string.Join(", ", cubes) + " | power "
            + Mathf.RoundToInt(Game.PowerBanner.GetComponent<Image>().fillAmount * 100) + "%";
    }

    /// <summary>Why the engine would not fire this button now: its screen is not on screen, or
    /// the code made the button not interactable; null when it would.</summary>
    private string Refusal(object target, string method)
    {
        GameObject screen = target is BasePanel panel ? panel.gameObject
            : method is "FreeRelife" or "OverSelect" ? Game.RelivePanel
            : method == "CloseSPItemTip" ? Game.SPItemPanel
            : null;
        if (screen != null && !screen.activeInHierarchy)
        {
            return screen.name + " is not on screen";
        }
        GameObject button = method switch
        {
            "Click_Gift" => Cover.GiftButton,
            "Click_AchievementsButton" => Cover.RankButton,
            "Click_RemoveAds" => Cover.RemoveAdsButton,
            "Click_Restore" => Cover.RebuyButton,
            _ => null
        };
        return button != null && !button.GetComponent<Button>().interactable ? button.name + " is not interactable" : null;
    }

    private static T Panel<T>(Transform canvas) where T : BasePanel
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(canvas, false);
        go.AddComponent<CanvasGroup>();
        var panel = go.AddComponent<T>();
        foreach (var f in Fields(panel))
        {
            f.SetValue(panel, Make(f, go.transform));
        }
        go.SetActive(false);
        return panel;
    }

    private static FieldInfo[] Fields(object owner) =>
        owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(f => f.FieldType == typeof(GameObject) || f.FieldType == typeof(GameObject[]) || f.FieldType == typeof(Sprite)
                || f.FieldType == typeof(GUISkin) || typeof(Component).IsAssignableFrom(f.FieldType))
            .ToArray();

    /// <summary>An object named after the field, under parent; for a component field, the
    /// component on it; a sprite or skin stands alone.</summary>
    private static object Make(FieldInfo f, Transform parent)
    {
        if (f.FieldType == typeof(Sprite))
        {
            return new Sprite { name = f.Name };
        }
        if (f.FieldType == typeof(GUISkin))
        {
            return new GUISkin { name = f.Name };
        }
        var go = new GameObject(f.Name);
        go.transform.SetParent(parent, false);
        return f.FieldType == typeof(GameObject) ? go : go.GetComponent(f.FieldType);
    }

    private static GameObject[] Many(int count, Func<int, string> name, Transform parent) =>
        Enumerable.Range(0, count).Select(i =>
        {
            var go = new GameObject(name(i));
            go.transform.SetParent(parent, false);
            return go;
        }).ToArray();
}
