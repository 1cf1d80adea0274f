using System;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: starts the server stand-in, builds the scenes as Unity would load them, and taps
/// what standard input names. Arguments: the player's tutorial progress and gems (default 0 and 0).
/// </summary>
public static class Program
{
    static GameServer server;

    static readonly Type[] managers = {
        typeof(LoadingManager), typeof(FadeManager), typeof(SoundManager), typeof(SentenceManager),
        typeof(TwitterManager), typeof(UnityAdsManager), typeof(CommunicationManager), typeof(UnityIAPManager),
        typeof(MasterCPUSearchWordModelManager), typeof(MasterCharacterModelManager), typeof(MasterShopModelManager),
        typeof(MasterTextModelManager), typeof(UserCharacterModelManager), typeof(UserCharacterWordModelManager),
        typeof(UserLoginModelManager), typeof(UserMapModelManager), typeof(UserPresentModelManager),
        typeof(UserTweetRecordModelManager)
    };

    public static void Main(string[] args)
    {
        Boot(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? int.Parse(args[1]) : 0);
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Tap(line);
                Settle();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            Console.Write(Screen());
        }
        server.Dispose();
    }

    /// <summary>
    /// Starts a new server for the player, empties the scene and loads the boot scene, then runs
    /// frames until the game settles.
    /// </summary>
    public static void Boot(int tutorialProgress, int gems)
    {
        Host.Clear();
        if (server != null)
        {
            server.Dispose();
        }
        server = new GameServer(tutorialProgress, gems);
        SceneManager.sceneLoaded -= BuildScene;
        SceneManager.sceneLoaded += BuildScene;
        SceneManager.LoadScene("SceneBoot");
        Settle();
    }

    static void BuildScene(Scene scene, LoadSceneMode mode)
    {
        var root = new GameObject("UI Root");
        if (scene.name == "SceneBoot")
        {
            foreach (var manager in managers)
            {
                new GameObject(manager.Name).AddComponent(manager);
            }
            SingletonMonoBehaviour<CommunicationManager>.Instance.serverURL = server.url;
            new GameObject("GameController").AddComponent<GameController>();
        }
        else if (scene.name == "SceneHome")
        {
            foreach (var state in new[] { typeof(StateMenu), typeof(StateHome) })
            {
                var go = new GameObject(state.Name);
                go.transform.SetParent(root.transform);
                go.AddComponent(state);
            }
        }
    }

    /// <summary>
    /// Runs frames until nothing is loading and what the screen shows holds still for a frame.
    /// </summary>
    public static void Settle()
    {
        string shown = null;
        for (int frame = 0; frame < 100000; frame++)
        {
            Host.RunFrame();
            if (SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
            {
                Thread.Sleep(1);
                continue;
            }
            var now = Screen();
            if (now == shown)
            {
                return;
            }
            shown = now;
        }
    }

    /// <summary>
    /// "Type.Method [argument]" calls that public method on the live component, as a tap would;
    /// "post TEXT" adds a post to the player's timeline as if made outside the game.
    /// </summary>
    public static void Tap(string line)
    {
        var words = line.Split(new[] { ' ' }, 2);
        if (words[0] == "post")
        {
            Twitter.API.PostTweet(words[1], null);
            return;
        }
        var name = words[0].Split('.');
        var type = typeof(GameController).Assembly.GetType(name[0]);
        var target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        if (target == null)
        {
            throw new ArgumentException("no " + name[0] + " in the scene");
        }
        type.GetMethod(name[1]).Invoke(target, words.Length > 1 ? new object[] { words[1] } : null);
    }

    /// <summary>
    /// The active scene, each active label's name and text, and the active objects that only hold
    /// other things (buttons, bubbles, tabs).
    /// </summary>
    public static string Screen()
    {
        var text = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            text.Append(label.gameObject.name + ": " + label.text.Replace("\n", " / ") + "\n");
        }
        text.Append("objects:");
        foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (go.transform.parent != null && go.GetComponent<MonoBehaviour>() == null)
            {
                text.Append(" " + go.name);
            }
        }
        return text.Append("\n").ToString();
    }
}
