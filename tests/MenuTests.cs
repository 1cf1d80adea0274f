/*
 * Checks the menu bar and the tutorial dialogs against the tutorial progress passed to
 * Program.Boot. Each tab press either loads its scene, which destroys the menu, or is refused and
 * leaves SceneHome active. The tutorial tests step through NextButtonEvent and read the saved
 * progress and the scene only at the end.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Theory]
    [InlineData("Home", 19, null)]
    [InlineData("Home", 20, "SceneHome")]
    [InlineData("Village", 8, null)]
    [InlineData("Village", 9, "SceneVillage")]
    [InlineData("Village", 10, "SceneVillage")]
    [InlineData("Village", 11, null)]
    [InlineData("Village", 98, null)]
    [InlineData("Village", 99, "SceneVillage")]
    [InlineData("Shop", 98, null)]
    [InlineData("Shop", 99, "SceneShop")]
    [InlineData("Settings", 98, null)]
    [InlineData("Settings", 99, "SceneSettings")]
    public void EachTabOpensFromItsTutorialProgress(string tab, int progress, string scene)
    {
        Program.Boot(progress, 0);
        var menu = SingletonMonoBehaviour<StateMenu>.Instance;
        Tap("StateMenu." + tab + "ButtonEvent");
        // A loaded scene destroys the menu, which then compares equal to null; for example,
        // Village at 11 is refused while 9 and 10 open it.
        Assert.Equal(scene != null, menu == null);
        Assert.Equal(scene ?? "SceneHome", Scene());
    }

    [Fact]
    public void ShopIsRefusedWhileOpenAndPressesWaitForLoading()
    {
        Program.Boot(99, 0);
        // An open StateShop makes the shop button refuse.
        var shop = new GameObject("StateShop").AddComponent<StateShop>();
        Tap("StateMenu.ShopButtonEvent");
        Assert.Equal("SceneHome", Scene());
        Object.Destroy(shop.gameObject);
        SingletonMonoBehaviour<LoadingManager>.Instance.SetLoading(true);
        // Program.Tap without Settle presses while loading is set; that press must leave onPress
        // false and must not block the shop press that follows.
        Program.Tap("StateMenu.SettingsButtonEvent");
        SingletonMonoBehaviour<LoadingManager>.Instance.SetLoading(false);
        Assert.False(SingletonMonoBehaviour<StateMenu>.Instance.onPress);
        Tap("StateMenu.ShopButtonEvent");
        Assert.Equal("SceneShop", Scene());
    }

    [Fact]
    public void TabButtonSlidesTheBarLeftAndBack()
    {
        Program.Boot(99, 0);
        var menu = SingletonMonoBehaviour<StateMenu>.Instance;
        var start = menu.transform.localPosition.x;
        menu.TabButtonEvent();
        // One press shifts the bar 50 to the left, and a second brings it back.
        Assert.Equal(start - 50, menu.transform.localPosition.x);
        menu.TabButtonEvent();
        Assert.Equal(start, menu.transform.localPosition.x);
    }

    [Fact]
    public void FirstTutorialShowsItsStepsAndSavesProgressNine()
    {
        Program.Boot(0, 0);
        Assert.Equal("Welcome! This is your pet.", SingletonMonoBehaviour<StateDialogTutorial>.Instance.messageLabel.text);
        Tap("StateDialogTutorial.NextButtonEvent");
        Assert.Equal("It learns words from your posts and counts them here.", SingletonMonoBehaviour<StateDialogTutorial>.Instance.messageLabel.text);
        Assert.Equal(-425, SingletonMonoBehaviour<StateDialogTutorial>.Instance.target.localPosition.x);
        Tap("StateDialogTutorial.NextButtonEvent");
        // Progress is still 0 one step before the end and becomes 9 only when the last step closes
        // the dialog.
        Assert.Equal(0, UserMap().tutorial_progress);
        Tap("StateDialogTutorial.NextButtonEvent");
        Assert.Null(SingletonMonoBehaviour<StateDialogTutorial>.Instance);
        Assert.Equal(9, UserMap().tutorial_progress);
    }

    [Fact]
    public void SecondTutorialEndsInTheCharacterScene()
    {
        Program.Boot(5, 0);
        Assert.Equal("Your pet says sentences made of the words it knows.", SingletonMonoBehaviour<StateDialogTutorial>.Instance.messageLabel.text);
        Tap("StateDialogTutorial.NextButtonEvent");
        Tap("StateDialogTutorial.NextButtonEvent");
        // The scene changes only with the third step.
        Assert.Equal("SceneHome", Scene());
        Tap("StateDialogTutorial.NextButtonEvent");
        Assert.Equal("SceneCharacter", Scene());
    }
}
