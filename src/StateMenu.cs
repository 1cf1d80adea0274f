/*
 * Controls the shared menu bar: it plays the highlight animation for the active tab and turns the
 * Home, Village, Shop and Settings buttons into scene loads. Each navigation button ignores
 * presses while loading, while locked by tutorial progress, or while its public onPress flag is
 * set. Within this class only the village path clears that flag again. TabButtonEvent slides the
 * bar between its starting position and 50 units to the left.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StateMenu : SingletonMonoBehaviour<StateMenu>
{

    [SerializeField]
    private Animation homeAnimation;

    [SerializeField]
    private Animation villageAnimation;

    [SerializeField]
    private Animation shopAnimation;

    [SerializeField]
    private Animation settingsAnimation;

    public enum SelectedMenu { Home, Village, Shop, Settings };
    /// <summary>
    /// Whether the bar is currently slid out; toggled only by TabButtonEvent.
    /// </summary>
    private bool expandTab = false;

    /// <summary>
    /// Captured in Start, so TabButtonEvent relies on Start having run first.
    /// </summary>
    private Vector3 defaultPosition;

    /// <summary>
    /// The animation playing now, kept so the next selection can stop it.
    /// </summary>
    private Animation buttonSelectedAnimation;

    public GameObject currentState;

    /// <summary>
    /// Set by the navigation buttons to block double presses; scene loads are expected to replace
    /// this object, since only VillageButtonEvent clears it here.
    /// </summary>
    public bool onPress = false;

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<StateMenu>.Instance)
        {
            Destroy(this);
            return;
        }
    }

    // Use this for initialization
    void Start()
    {
        defaultPosition = gameObject.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSelectedAnimation(SelectedMenu selected_menu)
    {
        // Stops the previous tab before switching, so only one highlight animation plays at a
        // time.
        if(buttonSelectedAnimation != null)
        {
            buttonSelectedAnimation.Stop();
        }
        if(selected_menu == SelectedMenu.Home)
        {
            buttonSelectedAnimation = homeAnimation;
        }else if(selected_menu == SelectedMenu.Village)
        {
            buttonSelectedAnimation = villageAnimation;
        }else if(selected_menu == SelectedMenu.Shop)
        {
            buttonSelectedAnimation = shopAnimation;
        }else if(selected_menu == SelectedMenu.Settings)
        {
            buttonSelectedAnimation = settingsAnimation;
        }
        // Every enum value is matched above, so an animation has been chosen by this point.
        buttonSelectedAnimation.Play();
    }

    public void HomeButtonEvent()
    {
        if (SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        var userMapModel = SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
        // Home stays locked until the village learning step of the tutorial is done.
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.VillageLearnFinished)
        {
            return;
        }
        
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneHome");
    }

    public void VillageButtonEvent()
    {
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        var userMapModel = SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.Home1Finished)
        {
            return;
        }
        // Village opens once Home1Finished is reached, but is locked again for progress strictly
        // between VillageStart and TutorialFinish, the stretch where the tutorial guides the
        // player from inside.
        if((int)UserMapModelManager.TutorialState.VillageStart < userMapModel.tutorial_progress && userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");

        Action requestAction = () => {
            SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneVillage");
            onPress = false;
        };
        // The home data is fetched before the scene changes; the busy flag is released in the same
        // callback.
        SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("home", string.Empty, requestAction);
    }

    public void ShopButtonEvent()
    {
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        var userMapModel = SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        // An existing StateShop instance means the shop is already open, so the press is ignored.
        if(SingletonMonoBehaviour<StateShop>.Instance != null)
        {
            return;
        }
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneShop");
    }

    public void SettingsButtonEvent()
    {
        if (SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        var userMapModel = SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        // Likewise, an existing StateSettings instance means the settings screen is already shown.
        if(SingletonMonoBehaviour<StateSettings>.Instance != null)
        {
            return;
        }
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneSettings");
    }

    public void TabButtonEvent()
    {
        expandTab = !expandTab;
        if(expandTab == false)
        {
            transform.localPosition = defaultPosition;
        }else if(expandTab == true)
        {
            // Expanded means 50 units left of the stored start position; collapsing restores that
            // position exactly.
            transform.localPosition = new Vector3(defaultPosition.x - 50, defaultPosition.y, defaultPosition.z);
        }
    }
}
