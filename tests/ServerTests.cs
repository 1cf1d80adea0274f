/*
 * Boots the game, sends requests through CommunicationManager and checks what each one leaves in
 * the local models. Program.Settle completes requests that are still out, so each check of a
 * request's result comes after it.
 */
using Xunit;

public class ServerTests : GameTest
{
    [Fact]
    public void HomeRequestStoresWhatTheServerAnswers()
    {
        Program.Boot(99, 30);
        Assert.Equal(30, UserMap().crystal_free);
        Assert.Equal("Post", SingletonMonoBehaviour<MasterTextModelManager>.Instance.Get("state_character_list_tweet").text);
        Assert.Equal(6, SingletonMonoBehaviour<UserCharacterWordModelManager>.Instance.GetByCharacterId(1).Count);
    }

    [Fact]
    public void LoadingLastsWhileARequestIsOut()
    {
        Program.Boot(99, 30);
        var called = false;
        SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("post", null, () => called = true);
        // Loading is on as soon as the request is sent and stays on until Settle finishes it.
        // After that the callback has run and the tweet count reads 1.
        Assert.True(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading());
        Program.Settle();
        Assert.False(SingletonMonoBehaviour<LoadingManager>.Instance.IsLoading());
        Assert.True(called);
        Assert.Equal(1, SingletonMonoBehaviour<UserTweetRecordModelManager>.Instance.Get().tweet_count);
    }

    [Fact]
    public void MyTweetsAddsOnlyNewWordsAndTakesFreeGemsFirst()
    {
        Program.Boot(99, 30);
        // The tweet's parts are separated by four bars. cat appears in both parts, but only
        // quickly and running come back as analysed words, with hinshi 5 and 1. Character 1's
        // words therefore grow from the 6 seen after boot to 8, and free crystals fall from 30 to
        // 20.
        var data = new StateHome.TweetRequestData { character_id = 1, tweet = "cat quickly||||cat running" };
        SingletonMonoBehaviour<CommunicationManager>.Instance.RequestServerData("my_tweets", data, null);
        Program.Settle();
        Assert.Equal(2, LocalDataManager.TmpLearnWordCount);
        Assert.Equal(new[] { "quickly", "running" }, System.Array.ConvertAll(LocalDataManager.tmpWordAnalysisList, w => w.word));
        Assert.Equal(new[] { 5, 1 }, System.Array.ConvertAll(LocalDataManager.tmpWordAnalysisList, w => w.hinshi));
        Assert.Equal(8, SingletonMonoBehaviour<UserCharacterWordModelManager>.Instance.GetByCharacterId(1).Count);
        Assert.Equal(20, UserMap().crystal_free);
    }
}
