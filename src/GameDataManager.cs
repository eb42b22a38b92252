using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The saved progress. Its fields start at the first-run values.
/// </summary>
public class GameParam
{
    public int curRoler;
    public int curSenceIndex;
    public int joystickType;
    public int curSuger;
    public int maxSuger;
    public int maxDis;
    public int curDis;
    public int addSuger;
    public int adsTime;
    public int maxFly;
    public int maxBell;
    public int maxBig;
    public int resetTime;
    public int RateTime;
    public int gift_time;
    public int GraphicQuality = 2;
    public float giftTime;

    // One flag per character, per scene slot (slot 0 is free) and per item tip.
    public string RolerConfig = new string('0', 31);
    public string SceneConfig = "100";
    public string ItemSPConfig = "00000";
    public string language = "EN";
    public string curTime = "";
    // The text "null" marks a gift that has never been claimed.
    public string curGiftTime = "null";

    public bool isFirst = true;
    public bool isFirstRestart;
    public bool isMusic = true;
    public bool isSound = true;
    public bool isShowAds = true;
    public bool isAccept;
    public bool hasNew;
    public bool hasNewConfig;
    public bool hasNewAchievement;
    public bool isChangedJoystickType;
}

public class GameDataManager
{
    public static GameParam gameParam = new GameParam();

    private static GameDataManager _instance;
    public static GameDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameDataManager();
            }
            return _instance;
        }
    }

    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

    private string DataPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "GameData.json");
        }
    }

    /// <summary>
    /// Reads the saved state. With no save yet, the first-run values are used.
    /// </summary>
    public void loadData()
    {
        if (File.Exists(DataPath))
        {
            gameParam = JsonSerializer.Deserialize<GameParam>(File.ReadAllText(DataPath), options);
        }
        else
        {
            gameParam = new GameParam();
        }
    }

    public void writeData()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(DataPath, JsonSerializer.Serialize(gameParam, options));
    }
}
