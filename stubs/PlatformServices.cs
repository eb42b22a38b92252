// Plain stand-ins for the platform services (ads, billing, game server, notifications, the
// device's back-key exit). No ad network, store or server is reached. Billing always answers
// unpaid: the callback registered before a Buy or RestorePurchases gets (id, false), once.
using System;
using System.Collections.Generic;

public class AdServerManager
{
    public static readonly AdServerManager Instance = new AdServerManager();
    private bool isReady;

    public void init() => isReady = true;

    public bool isRewardAdReady() => isReady;

    /// <summary>No ad is shown: it is reported as watched.</summary>
    public void ShowAd_Reward(Action<bool> callback) => callback(true);
}

public class BillingServerManager
{
    public static readonly BillingServerManager Instance = new BillingServerManager();
    private Action<string, bool> purchaseCallback;
    private Action<string, bool> restoreCallback;

    public bool IsWorking { get; private set; }

    public void Init(Action<bool> callback)
    {
        IsWorking = true;
        callback?.Invoke(true);
    }

    public bool IsProductActive(string id) => true;

    public void AddPurchaseResulCalFun(Action<string, bool> callback) => purchaseCallback = callback;

    public void AddRestoreResulCalFun(Action<string, bool> callback) => restoreCallback = callback;

    public void Buy(string id) => Answer(ref purchaseCallback, id);

    public void RestorePurchases(string id) => Answer(ref restoreCallback, id);

    private static void Answer(ref Action<string, bool> callback, string id)
    {
        var c = callback;
        callback = null;
        c?.Invoke(id, false);
    }
}

public class GameServerManager
{
    public static readonly GameServerManager Instance = new GameServerManager();
    private readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
    private readonly Dictionary<string, int> scores = new Dictionary<string, int>();

    public bool IsWorking { get; private set; }

    public void OpenServer(Action<bool> callback)
    {
        IsWorking = true;
        callback?.Invoke(true);
    }

    public float GetAchievementProgress(string id) => achievements.TryGetValue(id, out var p) ? p : 0;

    public void UnlockAchievement(string id) => achievements[id] = 100;

    public void SubmitScore(string id, int score) => scores[id] = Math.Max(score, scores.GetValueOrDefault(id));

    public void ShowAchievements()
    {
        foreach (var a in achievements)
        {
            Console.WriteLine("[achievement] " + a.Key + " " + a.Value + "%");
        }
        foreach (var s in scores)
        {
            Console.WriteLine("[best] " + s.Key + " " + s.Value);
        }
    }
}

public class MessageServerManager
{
    public static readonly MessageServerManager Instance = new MessageServerManager();

    public void Init() { }

    public void ShowNotification(string title, string text) => Console.WriteLine("[notice] " + text);
}

public class ExitController
{
    public static readonly ExitController Instance = new ExitController();

    public void init() => Console.WriteLine("[exit] the back key leaves the game");
}
