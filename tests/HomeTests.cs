/*
 * Boots the game with a tutorial progress and a gem count, then drives the home screen through Tap
 * and checks labels, scene names, dialog text and saved models. The second Boot argument shows up
 * as the gem label, so 30 gems read "30". A dialog's text is read before the OK tap that closes
 * it, because closing can destroy the screen the assertions use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
    [Fact]
    public void StartShowsTheHomeScreen()
    {
        Program.Boot(99, 30);
        Assert.True(GameObject.Find("homeAnimation").GetComponent<Animation>().isPlaying);
        var music = SingletonMonoBehaviour<SoundManager>.Instance.GetComponent<AudioSource>();
        Assert.Equal("character_list", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal("30", Label("crystalLabel"));
        Assert.Equal("Words: 6", Label("statusLabel"));
        Assert.Equal("2\n2\n2\n0", Label("detailCountLabel"));
        // The stub's Instantiate names a clone after its source plus "(Clone)", so this finds the
        // spawned character and checks that it was parented under RoomObjects.
        Assert.Equal("RoomObjects", GameObject.Find("Character_1(Clone)").transform.parent.gameObject.name);
        Assert.Equal("cat jump happy", Label("tweetLabel"));
        Assert.True(Shown("adObject"));
        Assert.Null(SingletonMonoBehaviour<StateDialogTutorial>.Instance);
    }

    [Fact]
    public void TheBubbleStaysHiddenForACharacterThatKnowsNoWord()
    {
        LocalDataManager.SetMasterCharacterId(2);
        Program.Boot(99, 30);
        Assert.False(Shown("tweetObjects"));
        Assert.Equal("Words: 0", Label("statusLabel"));
    }

    [Fact]
    public void PostSendsTheTypedTextWithTheHashtag()
    {
        Program.Boot(99, 30);
        Tap("StateHome.TweetButtonEvent");
        Assert.Equal("Posted.", Dialog());
        // The Twitter stub keeps posts newest first and calls back at once, so items[0] is the
        // post just sent, with the hashtag appended.
        Twitter.API.GetHomeTimeline(r => Assert.Equal("cat jump happy #twipet", r.items[0].text));
        Tap("StateDialog.OkButtonEvent");
        Tap("StateHome.TweetButtonEvent");
        // Both posts count, and the second is checked while its dialog is still open.
        Assert.Equal(2, SingletonMonoBehaviour<UserTweetRecordModelManager>.Instance.Get().tweet_count);
    }

    [Fact]
    public void LearnFromMyPostsTakesTheCostAndReloadsWithTheNewWords()
    {
        Program.Boot(99, 30);
        Tap("post I like red apples");
        Tap("StateHome.MyTweetButtonEvent");
        Assert.Equal("Learn from your posts for 10 gems?", SingletonMonoBehaviour<StateDialogYesNo>.Instance.messageLabel.text);
        Tap("StateDialogYesNo.YesButtonEvent");
        var learned = LocalDataManager.TmpLearnWordCount;
        // The number of new words comes from the game, so only a floor is checked, and the same
        // number is reused in the dialog and status label.
        Assert.True(learned >= 4);
        Assert.Equal("Learned " + learned + " new words!", Dialog());
        var home = SingletonMonoBehaviour<StateHome>.Instance;
        Tap("StateDialog.OkButtonEvent");
        // Assert.True with == rather than Assert.Null, because only the overloaded == treats the
        // destroyed home screen as null.
        Assert.True(home == null);
        // 30 gems less the cost of 10 named in the prompt gives 20.
        Assert.Equal("20", Label("crystalLabel"));
        Assert.Equal("Words: " + (6 + learned), Label("statusLabel"));
    }

    [Fact]
    public void LearnWithTooFewGemsLeadsToTheShopAndNoUnlocks()
    {
        Program.Boot(99, 5);
        Tap("StateHome.MyTweetButtonEvent");
        // Answering No first must leave the gems untouched before the Yes that fails.
        Tap("StateDialogYesNo.NoButtonEvent");
        Tap("StateHome.MyTweetButtonEvent");
        Tap("StateDialogYesNo.YesButtonEvent");
        Assert.Equal("Not enough gems.", Dialog());
        Tap("StateDialog.OkButtonEvent");
        Assert.Equal("SceneShop", Scene());
        Assert.Equal(5, UserMap().crystal_free);
    }

    [Fact]
    public void TheDailyAdGivesGemsOncePerDay()
    {
        Program.Boot(99, 30);
        Tap("StateHome.AdButtonEvent");
        Assert.Equal("You got 5 gems!", Dialog());
        Tap("StateDialog.OkButtonEvent");
        // 30 + 5 from the ad gives 35.
        Assert.Equal("35", Label("crystalLabel"));
        Assert.False(Shown("adObject"));
        Tap("StateHome.AdButtonEvent");
        Assert.Equal("You have already watched today's ad.", Dialog());
        Tap("StateDialog.OkButtonEvent");
        // The ad button stays hidden after going home through the menu, so the once-per-day state
        // outlasts that trip.
        Tap("StateMenu.HomeButtonEvent");
        Assert.False(Shown("adObject"));
    }

    [Fact]
    public void BeforeTheTutorialEndsTheHomeButtonsDoNothing()
    {
        Program.Boot(0, 30);
        Assert.False(Shown("adObject"));
        foreach (var button in new[] { "SelectCharacterEvent", "TweetButtonEvent", "MyTweetButtonEvent", "AdButtonEvent" })
        {
            Tap("StateHome." + button);
        }
        Assert.Equal("SceneHome", Scene());
        Assert.Null(SingletonMonoBehaviour<StateDialog>.Instance);
        Assert.Null(SingletonMonoBehaviour<StateDialogYesNo>.Instance);
    }

    [Fact]
    public void ChooseCharacterLoadsTheCharacterScene()
    {
        Program.Boot(99, 30);
        Tap("StateHome.SelectCharacterEvent");
        Assert.Equal("SceneCharacter", Scene());
    }
}
