using UnityEngine;

/// <summary>
/// Sits in the boot scene: asks the server for the home data, then opens the home screen.
/// </summary>
public class GameController : MonoBehaviour
{
    public static string DBName = "game.db";

    void Start()
    {
        SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("home", null, () => {
            SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneHome");
        });
    }
}
