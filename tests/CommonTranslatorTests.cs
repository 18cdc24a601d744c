/*
 * Checks CommonTranslator both directly and through GameTranslate.TranslateEN, covering built-in
 * common words, text the skip rules refuse, GameDict.txt entries, and the numbered placeholders
 * that keep markup out of translation. The expected Vietnamese depends on the fixture's server and
 * GameDict.txt.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

[Collection("app")]
public class CommonTranslatorTests
{
    [Fact]
    public void CommonWordsSkippedTextAndMarkedNamesThroughGameTranslate()
    {
        GameTranslate game = new GameTranslate();
        string path = AppFolder.Write("menu.en.txt", "");

        Assert.Equal("Cài đặt", game.TranslateEN(path, "Settings"));
        Assert.Equal("1920x1080", game.TranslateEN(path, "1920x1080"));
        Assert.Equal("Nhân cách", game.TranslateEN(path, "Persona"));
        // Text between pipes passes through untouched while the words around it are translated.
        Assert.Equal("Xin chào |Yu| của tôi người bạn.", game.TranslateEN(path, "Hello |Yu| my friend."));
    }

    [Theory]
    [InlineData("42")]
    [InlineData("1920x1080")]
    [InlineData("12:30:45")]
    [InlineData("save.dat")]
    [InlineData("player_name")]
    [InlineData("Tiếp tục")]
    public void SkipRulesRefuseText(string en)
    {
        // Every input here must get -1, the refusal result.
        Assert.Equal(-1, new CommonTranslator().canProcessTranslate(en, en.Length));
    }

    [Fact]
    public void CommonWordWinsOverSkipRulesAndGameDictAddsAndReplaces()
    {
        // Item_Box has an underscore, but its upper-cased form is a GameDict.txt key, so the
        // common-word result 0 wins over -1; the lookups below show that keys are stored
        // upper-cased.
        Assert.Equal(0, new CommonTranslator().canProcessTranslate("Item_Box", 8));
        Assert.Equal("Rương đồ", CommonTranslator.commons["ITEM_BOX"]);
        Assert.Equal("Chơi tiếp", CommonTranslator.commons["CONTINUE"]);
        Assert.False(CommonTranslator.commons.ContainsKey("NO SEPARATOR"));
    }

    [Fact]
    public void PlaceholdersAlternateByParityAndAreRestoredFromSpacedForms()
    {
        CommonTranslator commonTranslator = new CommonTranslator();
        Dictionary<string, string> groups = new Dictionary<string, string>();

        // Placeholders alternate form by index parity: <b> becomes _00_, </b> becomes -01- and
        // |Yu| becomes _02_.
        Assert.Equal("_00_Hi-01- _02_", commonTranslator.preTranslation(ref groups, "<b>Hi</b> |Yu|"));
        // The spaced form - 01 - still maps back to </b>, while -03-, never recorded in groups, is
        // left as it is.
        Assert.Equal("<b>Chào</b> |Yu| -03-", commonTranslator.postTranslation(ref groups, "_00_Chào- 01 - _02_ -03-"));
    }
}
