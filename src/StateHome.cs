/*
 * Drives the home screen. Start reads the cached user map model, highlights the Home tab, spawns
 * the chosen character and fills the word-count and speech-bubble labels. It shows the ad button
 * only when allowed and queues one of two tutorial sequences based on tutorial progress. Update
 * types the bubble text out one character per frame and keeps the bubble over the character. The
 * button handlers share the onPress flag: each one sets it, and it is cleared only inside later
 * dialog callbacks, which blocks other actions and pauses the typing until the user closes the
 * result dialog.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public class StateHome : SingletonMonoBehaviour<StateHome>
{
    /// <summary>
    /// Payload for the my_tweets server request: the active character id plus the joined, truncated
    /// timeline text built in MyTweetButtonEvent.
    /// </summary>
    [Serializable]
    public class TweetRequestData
    {
        public int character_id;
        public string tweet;
    }

    [SerializeField]
    private GameObject UIRoot;

    [SerializeField]
    private UILabel crystalLabel;

    [SerializeField]
    private GameObject RoomObjects;
    
    [SerializeField]
    private GameObject characterInfomation;

    [SerializeField]
    private UILabel statusLabel;

    [SerializeField]
    private UILabel detailLabel;

    [SerializeField]
    private UILabel detailCountLabel;

    [SerializeField]
    private GameObject adObject;

    [SerializeField]
    private GameObject tweetObjects;
    
    [SerializeField]
    private UILabel tweetLabel;

    [SerializeField]
    private UILabel tweetButtonLabel;
    
    [SerializeField]
    private GameObject myTweetObjects;
    
    [SerializeField]
    private UILabel myTweetCrystalLabel;

    [SerializeField]
    private UILabel myTweetButtonLabel;
    
    /// <summary>
    /// Cached copy of the user's map model; tutorial checks and crystal sums read this copy, and it
    /// is re-read only in Start and updateCrystalLabel.
    /// </summary>
    private UserMapModel userMapModel;

    /// <summary>
    /// Upper bound, in characters, on the joined timeline text sent to the server.
    /// </summary>
    private const int TWEET_LENGTH = 1000;

    /// <summary>
    /// Full text of the current bubble; Update copies it into tweetLabel one character at a time.
    /// </summary>
    private string tweetMessage = string.Empty;

    /// <summary>
    /// Character instance spawned in setCharacter; Update reads its x position to place the bubble.
    /// </summary>
    private GameObject itemCharacterObject;

    /// <summary>
    /// Busy flag shared by the button handlers and Update; while it is true, new button presses are
    /// ignored and the typing effect stops.
    /// </summary>
    private bool onPress = false;

    public Callback callback = null;

    public delegate void Callback();

    public void Awake()
    {
        // A second copy removes only this component, so the first instance stays the single home
        // controller.
        if (this != SingletonMonoBehaviour<StateHome>.Instance)
        {
            Destroy(this);
            return;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Must be loaded first: SetTweet and canWatchAd both read crystal and tutorial fields from
        // this model.
        userMapModel = SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
        SingletonMonoBehaviour<StateMenu>.Instance.SetSelectedAnimation(StateMenu.SelectedMenu.Home);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySound("character_list");
        updateCrystalLabel();
        var masterCharacterId = LocalDataManager.GetMasterCharacterId();
        setCharacter(masterCharacterId);
        setWordStatusLabel(masterCharacterId);
        SetTweet(masterCharacterId);
        adObject.SetActive(canWatchAd());
        // Exactly TutorialStart gets the first sequence; any other progress below TutorialFinish
        // gets the second, so finished players get neither.
        if(userMapModel.tutorial_progress == (int)UserMapModelManager.TutorialState.TutorialStart)
        {
            setTutorial();
        }else if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            setTutorial2();
        }
    }

    private void setTutorial()
    {
        // The dialog prefab is created on demand, and its singleton then receives the queued
        // steps.
        if(SingletonMonoBehaviour<StateDialogTutorial>.Instance == null)
        {
            Instantiate(Resources.Load("StateDialogTutorial"), UIRoot.transform);
        }
        var tutorialDialog0 = new StateDialogTutorialModel();
        tutorialDialog0.targetPosition = new Vector2(0.0f, 0.0f);
        tutorialDialog0.targetSize = 500;
        tutorialDialog0.tutorialMessage = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_tutorial_1").text;
        tutorialDialog0.action = null;
        SingletonMonoBehaviour<StateDialogTutorial>.Instance.SetTutorialQueue(tutorialDialog0);
        var tutorialDialog1 = new StateDialogTutorialModel();
        tutorialDialog1.targetPosition = new Vector2(-425, 150);
        tutorialDialog1.targetSize = 700;
        tutorialDialog1.tutorialMessage = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_tutorial_2").text;
        tutorialDialog1.action = null;
        SingletonMonoBehaviour<StateDialogTutorial>.Instance.SetTutorialQueue(tutorialDialog1);
        var tutorialDialog2 = new StateDialogTutorialModel();
        tutorialDialog2.targetPosition = new Vector2(515, 45);
        tutorialDialog2.targetSize = 200;
        tutorialDialog2.tutorialMessage = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_tutorial_3").text;
        // Only the last step advances progress, so leaving partway through replays the whole
        // sequence on the next visit.
        tutorialDialog2.action = () => {
            userMapModel.tutorial_progress = (int)UserMapModelManager.TutorialState.Home1Finished;
            SingletonMonoBehaviour<UserMapModelManager>.Instance.Set(userMapModel);
        };
        SingletonMonoBehaviour<StateDialogTutorial>.Instance.SetTutorialQueue(tutorialDialog2);
    }

    private void setTutorial2()
    {
        if(SingletonMonoBehaviour<StateDialogTutorial>.Instance == null)
        {
            Instantiate(Resources.Load("StateDialogTutorial"), UIRoot.transform);
        }
        var tutorialDialog0 = new StateDialogTutorialModel();
        tutorialDialog0.targetPosition = new Vector2(380, -140);
        tutorialDialog0.targetSize = 150;
        tutorialDialog0.tutorialMessage = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_tutorial_12").text;
        tutorialDialog0.action = () => {};
        SingletonMonoBehaviour<StateDialogTutorial>.Instance.SetTutorialQueue(tutorialDialog0);
        var tutorialDialog1 = new StateDialogTutorialModel();
        tutorialDialog1.targetPosition = new Vector2(380, -140);
        tutorialDialog1.targetSize = 150;
        tutorialDialog1.tutorialMessage = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_tutorial_13").text;
        tutorialDialog1.action = () => {};
        SingletonMonoBehaviour<StateDialogTutorial>.Instance.SetTutorialQueue(tutorialDialog1);
        var tutorialDialog2 = new StateDialogTutorialModel();
        tutorialDialog2.targetPosition = new Vector2(380, -225);
        tutorialDialog2.targetSize = 150;
        tutorialDialog2.tutorialMessage = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_tutorial_15").text;
        // The final step leaves for the character scene instead of saving progress here.
        tutorialDialog2.action = () => {
            SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneCharacter");
        };
        SingletonMonoBehaviour<StateDialogTutorial>.Instance.SetTutorialQueue(tutorialDialog2);
    }

    // Update is called once per frame
    void Update()
    {
        if(this.itemCharacterObject != null && tweetObjects.activeSelf)
        {
            // Maps the character's room x to a UI x. At the spawn x of -7.42: (-7.42 + 8) * 256.7
            // = 148.9, and -62 + 148.9 = 86.9. This runs before the busy checks, so the bubble
            // keeps following the character even while a dialog is open.
            tweetObjects.transform.localPosition = new Vector3(-62 + (itemCharacterObject.transform.localPosition.x + 8) * 256.7f, tweetObjects.transform.localPosition.y, tweetObjects.transform.localPosition.z);
        }
        if(onPress)
        {
            return;
        }
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        // Typewriter effect: one character is added per frame until the label matches
        // tweetMessage, so a 40-character message needs 40 unpaused frames.
        if(tweetObjects.activeSelf && tweetLabel.text.Length < tweetMessage.Length)
        {
            tweetLabel.text += tweetMessage.Substring(tweetLabel.text.Length,1);
        }
    }

    private void setCharacter(int character_id)
    {
        // The prefab name is built from the id, so a character id needs a matching Character_<id>
        // resource.
        itemCharacterObject = Instantiate(Resources.Load("Character_" + character_id)) as GameObject;
        itemCharacterObject.transform.SetParent(RoomObjects.transform);
        // Fixed room spot; Update's bubble formula is tuned around this x.
        itemCharacterObject.transform.localPosition = new Vector3(-7.42f, 0.85f, -2.625731f);
        var characterManager = itemCharacterObject.GetComponent<CharacterManager>();
        if(characterManager != null)
        {
            characterManager.CharacterCamera = Camera.main;
            characterManager.CharacterId = character_id;
        }
        itemCharacterObject.transform.localScale = 0.2f * new Vector3(1,1,1);
        itemCharacterObject.transform.Rotate(new Vector3(0, -90, 0));
    }

    /// <summary>
    /// Fills three labels: the total word count, a detail heading, and four count lines for noun,
    /// verb, adjective and the remaining words.
    /// </summary>
    private void setWordStatusLabel(int character_id)
    {
        statusLabel.text = string.Empty;
        detailLabel.text = string.Empty;
        detailCountLabel.text = string.Empty;
        var items = SingletonMonoBehaviour<UserCharacterWordModelManager>.Instance.GetByCharacterId(character_id);
        statusLabel.text += SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_word_count").text + items.Count;

        detailLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_word_detail").text;
        // Counts per part of speech keyed by the Hinshi enum value; a category with no entry
        // prints 0.
        var hinshis = SingletonMonoBehaviour<UserCharacterWordModelManager>.Instance.GetCountByHinshi(items);
        int totalCount = 0;
        //noun
        if(hinshis.ContainsKey((int)UserCharacterWordModelManager.Hinshi.Noun))
        {
            detailCountLabel.text = hinshis[(int)UserCharacterWordModelManager.Hinshi.Noun] + "\n";
            totalCount += hinshis[(int)UserCharacterWordModelManager.Hinshi.Noun];
        }else
        {
            detailCountLabel.text = "0\n";
        }
        //verb
        if(hinshis.ContainsKey((int)UserCharacterWordModelManager.Hinshi.Verb))
        {
            detailCountLabel.text += hinshis[(int)UserCharacterWordModelManager.Hinshi.Verb] + "\n";
            totalCount += hinshis[(int)UserCharacterWordModelManager.Hinshi.Verb];
        }else
        {
            detailCountLabel.text += "0\n";
        }
        //adjective
        if(hinshis.ContainsKey((int)UserCharacterWordModelManager.Hinshi.Adjective))
        {
            detailCountLabel.text += hinshis[(int)UserCharacterWordModelManager.Hinshi.Adjective] + "\n";
            totalCount += hinshis[(int)UserCharacterWordModelManager.Hinshi.Adjective];
        }else
        {
            detailCountLabel.text += "0\n";
        }
        // The last line is every word not in the three listed categories. For example, 10 words
        // with 4 nouns, 3 verbs and no adjectives give "4\n3\n0\n3".
        detailCountLabel.text += (items.Count - totalCount).ToString();
    }

    /// <summary>
    /// Clears the bubble and hides it before asking for a new message, so a null result leaves the
    /// bubble hidden and Update stops typing.
    /// </summary>
    public void SetTweet(int character_id)
    {
        tweetLabel.text = string.Empty;
        tweetButtonLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_tweet").text;
        // Shows the my-tweet cost from master text next to the player's total paid plus free
        // crystals.
        myTweetCrystalLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_latest_tweet_crystal").text + 
            " / " + (userMapModel.crystal + userMapModel.crystal_free).ToString();
        myTweetButtonLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_my_tweet").text;

        tweetObjects.SetActive(false);
        
        string tweet = SingletonMonoBehaviour<SentenceManager>.Instance.GetTweetMessage(character_id);
        if(tweet == null)
        {
            return;
        }
        
        // tweetLabel was emptied above, so Update retypes this message from its first character.
        tweetMessage = tweet;
        tweetObjects.SetActive(true);
    }

    /// <summary>
    /// The ad button is offered only after the tutorial and only if the last ad was not watched on
    /// the current day, as judged by TimeManager.
    /// </summary>
    private bool canWatchAd()
    {
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return false;
        }
        if(TimeManager.IsSameDay(userMapModel.last_ad_at))
        {
            return false;
        }
        return true;
    }

    private void updateCrystalLabel()
    {
        // Re-reads the model so that later crystal checks in the handlers use the balance after a
        // reward.
        userMapModel = SingletonMonoBehaviour<UserMapModelManager>.Instance.Get();
        crystalLabel.text = (userMapModel.crystal + userMapModel.crystal_free).ToString();
    }

    /// <summary>
    /// Has no onPress guard; it only blocks during loading or the tutorial and then changes scene.
    /// </summary>
    public void SelectCharacterEvent()
    {
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneCharacter");
    }

    public void TweetButtonEvent()
    {
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");

        // The post response is not read: any completed post reports "post" to the server and then
        // shows a completion dialog whose close clears onPress.
        Action<Twitter.PostTweetResponse> postTweetAction = (postTweetResponse) => {
            Action checkAction = () => {
                Instantiate(Resources.Load("StateDialog"), this.UIRoot.transform);
                SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_post_completed").text;
                SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                    onPress = false;
                };
            };
            SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("post", null, checkAction);
        };
        // Posts only the text typed out so far in tweetLabel, not necessarily all of tweetMessage,
        // with a hashtag chosen by the device's system language.
        if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            SingletonMonoBehaviour<TwitterManager>.Instance.PostTweet(tweetLabel.text + " #ついぺっと", postTweetAction);
        }else
        {
            SingletonMonoBehaviour<TwitterManager>.Instance.PostTweet(tweetLabel.text + " #twipet", postTweetAction);
        }
    }

    public void MyTweetButtonEvent()
    {
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
        Action<Twitter.StatusesHomeTimelineResponse> tweetAction = (mytweetResponse) => {
            // This local shadows the field, so the bubble text is unaffected. Each timeline item
            // is followed by the "||||" separator, so two tweets "a" and "b" give "a||||b||||".
            string tweetMessage = string.Empty;
            foreach(var tweet in mytweetResponse.items)
            {
                tweetMessage += tweet.text + "||||";
            }
            // No items leaves the string empty; the dialog shown then clears onPress on close and
            // nothing is sent.
            if(tweetMessage == string.Empty)
            {
                Instantiate(Resources.Load("StateDialog"), UIRoot.transform);
                SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_get_no_word").text;
                SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                    onPress = false;
                };
                return;
            }else if(TWEET_LENGTH < tweetMessage.Length)
            {
                // Keeps the first 1000 characters: a 1200-character join is cut to 1000 and may
                // end partway through a tweet or separator.
                tweetMessage = tweetMessage.Substring(0, TWEET_LENGTH);
            }
            var data = new TweetRequestData();
            data.character_id = LocalDataManager.GetMasterCharacterId();
            data.tweet = tweetMessage;
            Action checkAction = () => {
                Instantiate(Resources.Load("StateDialog"), this.UIRoot.transform);
                // The server response is read through LocalDataManager.TmpLearnWordCount; zero new
                // words gets the no-word message.
                if(LocalDataManager.TmpLearnWordCount == 0)
                {
                    SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_get_no_word").text;
                }else
                {
                    SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = string.Format(SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_get_word").text, LocalDataManager.TmpLearnWordCount);
                }
                SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                    // Any words learned, or a player still in the tutorial, reload the home scene
                    // so the counts refresh; otherwise only the busy flag is cleared.
                    if(LocalDataManager.TmpLearnWordCount != 0 || userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
                        SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneHome");
                    }else
                    {
                        onPress = false;
                    }
                };
            };
            SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("my_tweets", data, checkAction);
        };
        
        // Asks for confirmation before spending. The cost shown comes from master text, and the
        // same text is parsed as the cost when Yes is pressed.
        Instantiate(Resources.Load("StateDialogYesNo"), this.UIRoot.transform);
        SingletonMonoBehaviour<StateDialogYesNo>.Instance.messageLabel.text = string.Format(SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_get_latest_my_tweet").text, SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_latest_tweet_crystal").text, "10");
        SingletonMonoBehaviour<StateDialogYesNo>.Instance.yesCallback = () => {
            var needCrystal = int.Parse(SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_latest_tweet_crystal").text);
            // Paid and free crystals are pooled. With a cost of 10 and 6 + 3 owned, the shortage
            // dialog opens, and closing it leads to the shop scene without clearing onPress.
            if(userMapModel.crystal_free + userMapModel.crystal < needCrystal)
            {
                Instantiate(Resources.Load("StateDialog"), this.UIRoot.transform);
                SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("error_crystal_shortage").text;
                SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                    SingletonMonoBehaviour<FadeManager>.Instance.LoadScene("SceneShop");
                };
                return;
            }
            SingletonMonoBehaviour<TwitterManager>.Instance.GetMyTweetList(tweetAction);
        };
        // Declining only releases the busy flag; no request is made.
        SingletonMonoBehaviour<StateDialogYesNo>.Instance.noCallback = () => {
            onPress = false;
        };
    }

    /// <summary>
    /// Two-stage flow: the server confirms eligibility with ad_check first, and the ad is shown
    /// only if it agrees.
    /// </summary>
    public void AdButtonEvent()
    {
        if(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading())
        {
            return;
        }
        if(userMapModel.tutorial_progress < (int)UserMapModelManager.TutorialState.TutorialFinish)
        {
            return;
        }
        if(onPress)
        {
            return;
        }
        onPress = true;
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySoundEffect("decide");
        Action checkAction = () => {
            // The server can refuse even though the button was visible; the button is then hidden
            // when the dialog closes.
            if(LocalDataManager.TmpCanWatchAd == false)
            {
                Instantiate(Resources.Load("StateDialog"), this.UIRoot.transform);
                SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_ad_already_watch").text;
                SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                    adObject.SetActive(false);
                    onPress = false;
                };
            }else
            {
                // Both callbacks are assigned before ShowAd so that either ad outcome finds its
                // handler in place.
                SingletonMonoBehaviour<UnityAdsManager>.Instance.successCallback = () => {
                    Action requestAction = () => {
                        Instantiate(Resources.Load("StateDialog"), this.UIRoot.transform);
                        SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = string.Format(SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_ad_success").text, 
                            SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_home_ad_crystal").text);
                        SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                            updateCrystalLabel();
                            adObject.SetActive(false);
                            onPress = false;
                        };
                    };
                    // The reward is recorded through ad_watch; closing the success dialog
                    // refreshes the crystal label from the updated model and hides the button.
                    SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("ad_watch", null, requestAction);
                };
                SingletonMonoBehaviour<UnityAdsManager>.Instance.failureCallback = () => {
                    Instantiate(Resources.Load("StateDialog"), this.UIRoot.transform);
                    SingletonMonoBehaviour<StateDialog>.Instance.messageLabel.text = SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_dialog_ad_failure").text;
                    SingletonMonoBehaviour<StateDialog>.Instance.callback = () => {
                        onPress = false;
                    };
                };
                SingletonMonoBehaviour<UnityAdsManager>.Instance.ShowAd();
                return;
            }
        };
        SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("ad_check", null, checkAction);
    }
}
