/*
 * Runs P4GGameTranslate on files whose text sits between fixed leading and trailing bytes, and on
 * plain files with a matching dialog file. Each test checks the returned string and the translated
 * file written beside the input.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[Collection("app")]
public class P4GTests
{
    private static readonly byte[] Header = { 0x00, 0x10, 0x05, 0x4d, 0x00 };
    private static readonly byte[] Trailer = { 0x00, 0x00, 0x1f, 0x03 };

    private static string Dump(string name, string text)
    {
        string path = Path.Combine(AppFolder.Dir, name);
        // Wraps the ASCII text in Header and Trailer bytes, which TranslateEN has to cut off.
        File.WriteAllBytes(path, Header.Concat(Encoding.ASCII.GetBytes(text)).Concat(Trailer).ToArray());
        return path;
    }

    [Fact]
    public void HeaderAndTrailerAreCutAndTheFlatTranslationIsWritten()
    {
        string path = Dump("evt.subtitle.en.txt", "Hello world.\nWhere are you?");

        string vn = new P4GGameTranslate().TranslateEN(path, File.ReadAllText(path));

        // With no dialog file the two lines are joined by a space into one flat sentence before
        // translation.
        Assert.Equal("Xin chào thế giới. Ở đâu là bạn?", vn);
        Assert.Equal(vn, File.ReadAllText(Path.Combine(AppFolder.Dir, "evt.subtitle.txt")));

        path = Dump("evt2.en.txt", "Hello world.\nWhere are you?");
        Assert.Equal(vn, new P4GGameTranslate().TranslateEN(path, File.ReadAllText(path)));
    }

    [Fact]
    public void WithADialogFileTheWholeTextIsTranslated()
    {
        string path = AppFolder.Write("talk.subtitle.en.txt", "Good morning.\nSee you.");
        AppFolder.Write("talk.dialog.en.txt", "Good morning.\nSee you.");

        new P4GGameTranslate().TranslateEN(path, File.ReadAllText(path));

        // With a dialog file present the line break is kept and each line is translated on its
        // own.
        Assert.Equal("Tốt buổi sáng.\nGặp bạn.", File.ReadAllText(Path.Combine(AppFolder.Dir, "talk.subtitle.txt")));

        path = AppFolder.Write("chat.subtitle", "See you.");
        AppFolder.Write("chat.dialog", "See you.");
        // For a name without the .en.txt ending the input is left unchanged, and the translation
        // goes to the same path plus .txt.
        new P4GGameTranslate().TranslateEN(path, "See you.");
        Assert.Equal("See you.", File.ReadAllText(path));
        Assert.Equal("Gặp bạn.", File.ReadAllText(path + ".txt"));
    }

    [Fact]
    public void TextWithNoSentenceEndComesBackAsItIs()
    {
        string path = Dump("menu.subtitle.en.txt", "Hello world");

        string text = Encoding.ASCII.GetString(File.ReadAllBytes(path));
        // With no sentence end nothing is translated: the raw text, extra bytes included, comes
        // back and no output file is written.
        Assert.Equal(text, new P4GGameTranslate().TranslateEN(path, text));
        Assert.False(File.Exists(Path.Combine(AppFolder.Dir, "menu.subtitle.txt")));
    }
}
