/*
 * Keeps a stack of scene panels behind one UIManager object that is made on first use. Pushing
 * pauses the current top panel before the new one enters. Popping exits the top panel and resumes
 * the one now beneath it.
 */
using System.Collections.Generic;
using UnityEngine;

public enum UIPanelType
{
    CoverPanel,
    OverPanel
}

public class BasePanel : MonoBehaviour
{
    public virtual void onEnter() { }
    public virtual void onPause() { }
    public virtual void onResume() { }
    public virtual void onExit() { }
}

/// <summary>
/// The panel stack. Panels are the BasePanel components in the scene, found by the type's name,
/// also while inactive.
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _instance;
    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UIManager").AddComponent<UIManager>();
            }
            return _instance;
        }
    }

    private readonly Stack<BasePanel> _panelStack = new Stack<BasePanel>();

    public void pushPanel(UIPanelType type)
    {
        if (_panelStack.Count > 0)
        {
            _panelStack.Peek().onPause();
        }
        // An enum name that no BasePanel class bears gives null here, and onEnter then throws
        // after the old top panel has already been paused.
        BasePanel panel = GetPanel(type);
        panel.onEnter();
        _panelStack.Push(panel);
    }

    public void popPanel()
    {
        if (_panelStack.Count == 0)
        {
            return;
        }
        _panelStack.Pop().onExit();
        if (_panelStack.Count > 0)
        {
            _panelStack.Peek().onResume();
        }
    }

    private BasePanel GetPanel(UIPanelType type)
    {
        foreach (BasePanel panel in FindObjectsOfType<BasePanel>(true))
        {
            // Compares the exact class name, so a subclass of CoverPanel would not match. Where
            // several components match, the first one found is used.
            if (panel.GetType().Name == type.ToString())
            {
                return panel;
            }
        }
        return null;
    }
}
