// Small working replacement of NGUI pieces (global namespace: UILabel, EventDelegate, NGUIMath, NGUIText,
// Localization), written from the scripts' calls. Also Unity's TextAsset, which Localization reads its table from.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    // Plain stand-in for the Unity engine's TextAsset: a text resource (register it with Host.RegisterResource).
    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text ?? "";
        }
    }
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

// A method of a target script, called by name.
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName = "";

    public static void Execute(EventDelegate del)
    {
        if (del != null && del.target != null && !string.IsNullOrEmpty(del.methodName))
            Host.Invoke(del.target, del.methodName);
    }
}

public static class NGUIMath
{
    // The low byte as two hex digits.
    public static string DecimalToHex8(int num)
    {
        return (num & 0xFF).ToString("X2");
    }
}

public static class NGUIText
{
    // Alpha 0..1 as two hex digits (00..FF).
    public static string EncodeAlpha(float a)
    {
        return NGUIMath.DecimalToHex8(Mathf.Clamp(Mathf.RoundToInt(a * 255f), 0, 255));
    }
}

// Texts by key, from the Resources text "Localization": one "key,text" per line. A key with no text is its own text.
public static class Localization
{
    static TextAsset loaded;
    static readonly Dictionary<string, string> table = new Dictionary<string, string>();

    public static string Get(string key)
    {
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (!ReferenceEquals(asset, loaded))
        {
            loaded = asset;
            table.Clear();
            foreach (string line in asset == null ? new string[0] : asset.text.Split('\n'))
            {
                int comma = line.IndexOf(',');
                if (comma > 0)
                    table[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).TrimEnd('\r');
            }
        }
        return table.TryGetValue(key, out string text) ? text : key;
    }
}
