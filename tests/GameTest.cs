using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and empty PlayerPrefs, on an English system.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Clear();
        PlayerPrefs.DeleteAll();
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
    }

    /// <summary>A component on its own GameObject, as a scene holds it, after its first frame.</summary>
    protected static T Add<T>() where T : Component
    {
        var component = new GameObject(typeof(T).Name).AddComponent<T>();
        Host.RunFrame();
        return component;
    }

    protected static void Tap(string line)
    {
        Program.Tap(line);
        Program.Settle();
    }

    protected static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string Dialog()
    {
        return SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text;
    }

    protected static string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    protected static UserMapModel UserMap()
    {
        return SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
    }
}
