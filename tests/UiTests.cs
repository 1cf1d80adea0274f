/*
 * Builds popup, tab and language widgets as components, sends them clicks with SendMessage and
 * runs single frames through Host to check the UI state that results.
 */
using UnityEngine;
using Xunit;

public class UiTests : GameTest
{
    [Fact]
    public void ClickOpensTheTargetPopup()
    {
        var open = Add<OpenPopup>();
        open.targetPopup.gameObject.SetActive(false);
        open.gameObject.SendMessage("OnClick");
        Assert.True(open.targetPopup.gameObject.activeSelf);

        var shopOpen = Add<OpenShopPopup>();
        shopOpen.targetPopup.gameObject.SetActive(false);
        shopOpen.gameObject.SendMessage("OnClick");
        Assert.True(shopOpen.targetPopup.gameObject.activeSelf);
        // Once a ToggleGrid sits on the target tab, a click also selects the gold tab and shows
        // the gold grid that was hidden just before.
        var grid = shopOpen.targetTab.gameObject.AddComponent<ToggleGrid>();
        grid.goldGrid.SetActive(false);
        shopOpen.gameObject.SendMessage("OnClick");
        Assert.True(grid.goldTab.value);
        Assert.True(grid.goldGrid.activeSelf);
    }

    [Fact]
    public void ExitHidesThePopupOnceTheExitAnimationHasEnded()
    {
        var popup = new GameObject("Popup").AddComponent<PopupController>();
        popup.exitAnimationName = "close";
        var listener = popup.exitButton.gameObject.AddComponent<UIEventListener>();
        Host.RunFrame();
        // After one frame, the exit button's first listener is still the one this test added.
        Assert.Same(listener, popup.exitButton.GetComponent<UIEventListener>());
        popup.exitButton.gameObject.SendMessage("OnClick");
        Assert.True(popup.GetComponent<Animation>().IsPlaying("close"));
        // The click starts the close animation while the popup stays active, and the popup is
        // hidden only on the following frame.
        Assert.True(popup.gameObject.activeSelf);
        Host.RunFrame();
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void LanguageSelectionListsTheKnownLanguagesAndSetsTheChoice()
    {
        var selection = Add<LanguageSelection>();
        var list = selection.GetComponent<UIPopupList>();
        selection.Refresh();
        // Refresh fills the popup list with the two known languages, and choosing one sets
        // Localization.language.
        Assert.Equal(new[] { "English", "Japanese" }, list.items);
        list.value = "Japanese";
        Assert.Equal("Japanese", Localization.language);
    }
}
