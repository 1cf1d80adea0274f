// Stand-in for the NGUI UI kit: the labels, lists, toggles, event listeners and localization that the
// game's scripts call. Localization reads the game's Resources/Localization.csv (header KEY,English,...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

public class EventDelegate
{
    public delegate void Callback();

    Callback callback;

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        var item = new EventDelegate();
        item.callback = callback;
        list.Add(item);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var item in list.ToArray()) item.callback();
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string selection;

    /// <summary>Choosing another item raises onChange with current set to this list.</summary>
    public string value
    {
        get { return selection; }
        set
        {
            if (selection == value) return;
            selection = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    public void Clear() { items.Clear(); }
}

public static class Localization
{
    static string[] languages;
    static string selected;

    /// <summary>The language columns of the localization file's header, after KEY.</summary>
    public static string[] knownLanguages
    {
        get
        {
            if (languages == null)
            {
                var header = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.csv")).First();
                languages = header.Split(',').Skip(1).ToArray();
            }
            return languages;
        }
    }

    public static string language
    {
        get { return selected ?? knownLanguages[0]; }
        set { selected = value; }
    }
}
