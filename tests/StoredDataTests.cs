/*
 * Checks the local settings store and the master and user table managers by writing rows with Set
 * and reading them back through Get, GetAll and the filtered lookups. Some tests open the database
 * named by GameController.DBName directly, to drop a table or read a raw column. Others change
 * CurrentCulture or CurrentUICulture to show that stored numbers do not follow the decimal
 * separator and that region filtering follows the system language.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

public class StoredDataTests : GameTest
{
    [Fact]
    public void LocalSettingsKeepWhatIsSetAndCharacterOneByDefault()
    {
        // Before anything is set, the master character id reads 1 and the last ad date reads 0.
        Assert.Equal(1, LocalDataManager.GetMasterCharacterId());
        Assert.Equal(0, LocalDataManager.GetLastAdDate());
        LocalDataManager.SetMasterDataVersion(3);
        LocalDataManager.SetLastAdDate();
        LocalDataManager.SetMasterCharacterId(2);
        LocalDataManager.SetUserCardSort(4);
        LocalDataManager.SetUserSkillSort(5);
        LocalDataManager.SetSearchVillageTutorial(6);
        Assert.Equal(3, LocalDataManager.GetMasterDataVersion());
        // SetLastAdDate takes no argument and stores today's date as the integer spelled by
        // yyyyMMdd, which is what this compares against.
        Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMMdd")), LocalDataManager.GetLastAdDate());
        Assert.Equal(2, LocalDataManager.GetMasterCharacterId());
        Assert.Equal(4, LocalDataManager.GetUserCardSort());
        Assert.Equal(5, LocalDataManager.GetUserSkillSort());
        Assert.Equal(6, LocalDataManager.GetSearchVillageTutorial());
    }

    [Fact]
    public void MasterTablesGiveBackWhatIsSet()
    {
        var character = Add<MasterCharacterModelManager>();
        character.Set(new[] { new MasterCharacterModel { character_id = 2, animation_id = "walk", mission_type = MasterCharacterModelManager.MissionType.Ad, mission_value = 3 } });
        // Get looks a row up by its id, and GetAll is a dictionary keyed by that same id.
        Assert.Equal(MasterCharacterModelManager.MissionType.Ad, character.Get(2).mission_type);
        Assert.Equal("walk", character.GetAll()[2].animation_id);

        var shop = Add<MasterShopModelManager>();
        // A device whose numbers take a decimal comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Under de-DE, 1.5 formats as 1,5, so this checks that cost_en reads back as 1.5 from both
        // Get and GetAll whatever the current number format is.
        shop.Set(new[] { new MasterShopModel { shop_id = 1, amount = 120, cost = 120, cost_en = 1.5f } });
        Assert.Equal(1.5f, shop.Get(1).cost_en);
        Assert.Equal(120, shop.GetAll()[1].amount);
        Assert.Equal(1.5f, shop.GetAll()[1].cost_en);

        var search = Add<MasterCPUSearchWordModelManager>();
        search.Set(new[] { new MasterCPUSearchWordModel { cpu_search_word_id = 7, region = "en", word = "sky" } });
        Assert.Equal("sky", search.Get(7).word);
        Assert.Equal("sky", search.GetAll()[7].word);

        var text = Add<MasterTextModelManager>();
        // The quotes inside the text must come back unchanged. GetAll keys text rows by text_id,
        // an underscore and the region, as in title_en, while Get takes the bare text_id.
        text.Set(new[] { new MasterTextModel { text_id = "title", region = "en", text = "say \"hi\"" } });
        Assert.Equal("say \"hi\"", text.Get("title").text);
        Assert.Equal("say \"hi\"", text.GetAll()["title_en"].text);
    }

    [Fact]
    public void RowsOfTheOtherRegionAreLeftOutOnEachSystemLanguage()
    {
        var text = Add<MasterTextModelManager>();
        var search = Add<MasterCPUSearchWordModelManager>();
        var words = Add<UserCharacterWordModelManager>();
        text.Set(new[] { new MasterTextModel { text_id = "a", region = "en", text = "yes" }, new MasterTextModel { text_id = "a", region = "jp", text = "はい" } });
        search.Set(new[] { new MasterCPUSearchWordModel { cpu_search_word_id = 1, region = "en", word = "sea" }, new MasterCPUSearchWordModel { cpu_search_word_id = 2, region = "jp", word = "うみ" } });
        words.Set(new[] { new UserCharacterWordModel { character_id = 1, region = "en", hinshi = 4, word = "sea" }, new UserCharacterWordModel { character_id = 1, region = "jp", hinshi = 4, word = "うみ" } });
        foreach (var system in new[] { ("en-US", "yes", "sea"), ("ja-JP", "はい", "うみ") })
        {
            // Only CurrentUICulture changes between passes. Under en-US each lookup must see only
            // the en row, and under ja-JP only the jp row, so Single fails if rows from both
            // regions come back.
            CultureInfo.CurrentUICulture = new CultureInfo(system.Item1);
            Assert.Equal(system.Item2, text.Get("a").text);
            Assert.Equal(system.Item3, search.GetAll().Values.Single().word);
            Assert.Equal(system.Item3, words.GetByCharacterIdAndHinshi(1, 4).Values.Single().word);
        }
    }

    [Fact]
    public void MasterTextAnswersItsErrorTextWhenTheTableIsMissing()
    {
        var text = Add<MasterTextModelManager>();
        // Dropping master_text after the manager exists shows that Get then answers a fixed error
        // text rather than throwing.
        new SqliteDatabase(GameController.DBName).ExecuteNonQuery("drop table if exists master_text");
        Assert.Equal("An unexpected error occurred.", text.Get("state_character_list_tweet").text);
    }

    [Fact]
    public void UserTablesGiveBackWhatIsSet()
    {
        var character = Add<UserCharacterModelManager>();
        character.Set(new[] { new UserCharacterModel { character_id = 3 } });
        Assert.Equal(3, character.Get(3).character_id);
        Assert.Single(character.GetAll());

        var login = Add<UserLoginModelManager>();
        login.Set(new UserLoginModel { login_day_count = 8 });
        Assert.Equal(8, login.Get().login_day_count);

        var present = Add<UserPresentModelManager>();
        present.Set(new[] { new UserPresentModel { present_id = 5, present_type = UserPresentModelManager.PresentType.Card, master_card_id = 9, amount = 2, message = "a \"gift\"", limited_at = 100 } });
        Assert.Equal(UserPresentModelManager.PresentType.Card, present.Get(5).present_type);
        Assert.Equal("a \"gift\"", present.GetAll()[5].message);

        var record = Add<UserTweetRecordModelManager>();
        record.Set(new UserTweetRecordModel { learn = 1, favorite = 2, retweet = 3, tweet_count = 4 });
        Assert.Equal(4, record.Get().tweet_count);

        var words = Add<UserCharacterWordModelManager>();
        words.Set(new[] {
            new UserCharacterWordModel { character_id = 1, region = "en", hinshi = 4, word = "cat" },
            new UserCharacterWordModel { character_id = 1, region = "en", hinshi = 4, word = "\"dog\"" },
            new UserCharacterWordModel { character_id = 1, region = "en", hinshi = 1, word = "run" },
            new UserCharacterWordModel { character_id = 2, region = "en", hinshi = 2, word = "red" } });
        // Word rows are keyed 1 to 4 in the order they were set, and GetByCharacterId keeps those
        // keys, so the quoted dog row is first[2].
        Assert.Equal(new[] { 1, 2, 3, 4 }, words.GetAll().Keys);
        var first = words.GetByCharacterId(1);
        Assert.Equal("\"dog\"", first[2].word);
        // GetCountByHinshi counts the given rows per hinshi value and has no key for a value
        // without rows. This only holds while Noun is 4 and Verb is 1. Character 2's hinshi 2 row
        // lies outside first, and character 9 has no rows, so its result is empty.
        var counts = words.GetCountByHinshi(first);
        Assert.Equal(2, counts[(int)UserCharacterWordModelManager.Hinshi.Noun]);
        Assert.Equal(1, counts[(int)UserCharacterWordModelManager.Hinshi.Verb]);
        Assert.False(counts.ContainsKey((int)UserCharacterWordModelManager.Hinshi.Adjective));
        Assert.Empty(words.GetCountByHinshi(words.GetByCharacterId(9)));
    }

    [Fact]
    public void UserMapStoresTheUserIdEncryptedAndReadsItBackWhole()
    {
        Add<CommunicationManager>();
        var map = Add<UserMapModelManager>();
        var db = new SqliteDatabase(GameController.DBName);
        db.ExecuteNonQuery("drop table if exists user_map");
        // After the table is dropped, IsExistTable reports false, and the Set below creates it
        // again.
        Assert.False(map.IsExistTable());
        // 9876543210123 is beyond int range, so user_id must be wider than int to come back whole.
        map.Set(new UserMapModel { user_id = 9876543210123, tutorial_progress = 99, crystal = 1, crystal_free = 2, transfer_code = "x\"y", last_ad_at = 5 });
        Assert.True(map.IsExistTable());

        // The raw column holds Base64 text that decodes to 32 bytes and does not contain the id's
        // digits, while Get turns it back into the original id.
        var stored = db.ExecuteQuery("select user_id from user_map").Rows[0]["user_id"].ToString();
        Assert.DoesNotContain("9876543210123", stored);
        Assert.Equal(32, Convert.FromBase64String(stored).Length);
        var read = map.Get();
        Assert.Equal(9876543210123, read.user_id);
        Assert.Equal("x\"y", read.transfer_code);
        Assert.Equal(5, read.last_ad_at);
    }
}
