/*
 * Turns the language's text asset into a key-to-text table on the first read of TextDict, then
 * returns that same table on every later read, whatever the language is by then.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of gameParam.language, read on first use from Resources/Text/&lt;language&gt;:
/// one "key=text" a line, "\n" standing for a line break.
/// </summary>
public class TextDataManager
{
    private static TextDataManager _instance;
    public static TextDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TextDataManager();
            }
            return _instance;
        }
    }

    private Dictionary<string, string> _textDict;
    public Dictionary<string, string> TextDict
    {
        get
        {
            if (_textDict == null)
            {
                _textDict = new Dictionary<string, string>();
                TextAsset asset = Resources.Load<TextAsset>("Text/" + GameDataManager.gameParam.language);
                foreach (string line in asset.text.Split('\n'))
                {
                    int split = line.IndexOf('=');
                    // split > 0 skips lines that have no '=' and lines that start with one, since
                    // those would give an empty key.
                    if (split > 0)
                    {
                        // Only the first '=' splits the line, so "k=a=b" maps k to "a=b". TrimEnd
                        // drops the '\r' of CRLF lines, and a repeated key keeps its last text.
                        _textDict[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
                    }
                }
            }
            return _textDict;
        }
    }
}
