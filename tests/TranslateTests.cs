/*
 * Checks GameTranslate against the fixture's translation server, and checks
 * GARVILINUtilities.TranslateText when the server answers with a page it cannot read.
 */
using System.IO;
using System.Net;
using System.Text;
using Xunit;

[Collection("app")]
public class TranslateTests
{
    [Fact]
    public void MarkupIsKeptAroundTranslatedWordsAndEachTextGetsItsOwnMap()
    {
        GameTranslate game = new GameTranslate();
        string path = AppFolder.Write("scene.en.txt", "<b>Hello</b> world. Welcome to {town}!");

        // Tags and braces stay in place around the translated words, and a .meta file appears
        // beside the input.
        Assert.Equal("<b>Xin chào</b> thế giới. Chào mừng đến {town}!", game.TranslateEN(path, File.ReadAllText(path)));
        Assert.True(File.Exists(Path.Combine(AppFolder.Dir, "scene.meta")));

        // A second call on the same path has to build fresh placeholders rather than reuse those
        // from the first text.
        Assert.Equal("<i>Tốt</i> buổi sáng.", game.TranslateEN(path, "<i>Good</i> morning."));
        Assert.Equal("Gặp bạn # 5&6.", game.TranslateEN(path, "See you # 5&6."));
    }

    [Fact]
    public void AnAnswerThatCannotBeReadGivesTheInputBack()
    {
        int port = AppFolder.FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Answers one request with an HTML page instead of a translation; the listener takes no
        // more after that.
        listener.BeginGetContext(ar =>
        {
            HttpListenerResponse response = listener.EndGetContext(ar).Response;
            byte[] page = Encoding.UTF8.GetBytes("<html>Service unavailable</html>");
            response.OutputStream.Write(page, 0, page.Length);
            response.Close();
        }, null);
        string url = GARVILINUtilities.TranslateUrl;
        // The URL is swapped through the settable field and restored in finally, because the other
        // test classes share it.
        GARVILINUtilities._TranslateUrl = "http://127.0.0.1:" + port;
        try
        {
            Assert.Equal("Hello world.", GARVILINUtilities.TranslateText("Hello world."));
        }
        finally
        {
            GARVILINUtilities._TranslateUrl = url;
            listener.Close();
        }
    }
}
