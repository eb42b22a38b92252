using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers and small helpers. A timer runs its callback after a wait, once or a given number of
/// times; a timer under a tag other than DefTag replaces an earlier one under the same tag.
/// </summary>
public class MUtilsox : MonoBehaviour
{
    public const string DefTag = "Def";

    private class Timer
    {
        public string tag;
        public float time;
        public float left;
        public Action<int, int> callback;
        public int count;
        public int tick;
        public bool isRealTime;
        public int total;
    }

    private static MUtilsox _instance;
    public static MUtilsox Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MUtilsox").AddComponent<MUtilsox>();
            }
            return _instance;
        }
    }

    private readonly List<Timer> _timers = new List<Timer>();

    public void DoBeforeTime(string tag, float time, Action<int, int> callback, bool isRealTime = false)
    {
        DoBeforeTime(tag, time, callback, 1, isRealTime, 1);
    }

    /// <summary>
    /// Calls back count times, time seconds apart, with the tick number (1 to count) and total.
    /// isRealTime counts unscaled seconds, which GamePause does not slow.
    /// </summary>
    public void DoBeforeTime(string tag, float time, Action<int, int> callback, int count, bool isRealTime, int total)
    {
        if (tag != DefTag)
        {
            _timers.RemoveAll(t => t.tag == tag);
        }
        _timers.Add(new Timer { tag = tag, time = time, left = time, callback = callback, count = count, isRealTime = isRealTime, total = total });
    }

    private void Update()
    {
        foreach (Timer t in _timers.ToArray())
        {
            t.left -= t.isRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (t.left <= 0)
            {
                t.tick++;
                t.left += t.time;
                if (t.tick >= t.count)
                {
                    _timers.Remove(t);
                }
                t.callback(t.tick, t.total);
            }
        }
    }

    /// <summary>
    /// The Chinese languages, whose texts take the smaller fonts.
    /// </summary>
    public bool isLanguageBig5(string language)
    {
        return language == "CN" || language == "TW";
    }

    public int GetCountFromString(string text, string part)
    {
        int count = 0;
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + part.Length))
        {
            count++;
        }
        return count;
    }
}
