/*
 * Drives SubtitlePro.Core and the shared SubtitleWindow.UI without a message loop, calling Tick by
 * hand in place of the timer. Each test first calls Begin to clear the held lines, because both
 * objects are static and shared across tests.
 */
using RalbeNor;
using Xunit;

[Collection("app")]
public class SubtitleTests
{
    [Fact]
    public void NewLineIsShownThenAutoHiddenAndBroughtBack()
    {
        SubtitleWindow ui = SubtitleWindow.UI;
        SubtitlePro.Core.Begin();
        // Starts from a hidden window with a part-used countdown, so the asserts show that
        // Subtitle resets both.
        ui.IsInAutoHide = true;
        ui.AutoHideTimeOut = 7;

        SubtitlePro.Core.Subtitle("Xin chào thế giới.");
        Assert.False(ui.IsInAutoHide);
        Assert.Equal(0, ui.AutoHideTimeOut);
        ui.Tick();
        Assert.Equal("Xin chào thế giới.", ui.text.Text);

        // After the earlier tick the count is 1. The ninth tick here brings it to 10, which clears
        // the label and calls Begin, and the tenth returns early because IsInAutoHide is set.
        for (int i = 0; i < SubtitleWindow.HideAfterTicks; i++)
            ui.Tick();
        Assert.True(ui.IsInAutoHide);
        Assert.Equal("", ui.text.Text);
        Assert.Empty(SubtitlePro.Core.Present());

        SubtitlePro.Core.Subtitle("Gặp lại.");
        ui.Tick();
        Assert.Equal("Gặp lại.", ui.text.Text);
    }

    [Fact]
    public void RepeatsGrowingLinesFragmentsAndSingleCharactersAreDropped()
    {
        SubtitlePro.Core.Begin();
        SubtitlePro.Core.Subtitle("Good morning\r\nfriend");
        SubtitlePro.Core.Subtitle("See you");
        SubtitlePro.Core.Subtitle("Good morning\r\nfriend");
        SubtitlePro.Core.Subtitle("See you again");
        SubtitlePro.Core.Subtitle("morning");
        SubtitlePro.Core.Subtitle("x");

        // The \r\n splits the first line in two. The repeat, the longer "See you again", the
        // fragment "morning" and the one-character "x" are all dropped.
        Assert.Equal(new[] { "Good morning", "friend", "See you" }, SubtitlePro.Core.Present());
    }

    [Fact]
    public void SingleSentenceKeepsOnlyTheNewestLine()
    {
        SubtitlePro.Core.Begin();
        SubtitlePro.SingleSentense = true;
        try
        {
            SubtitlePro.Core.Subtitle("First line");
            SubtitlePro.Core.Subtitle("Second line");
            Assert.Equal(new[] { "Second line" }, SubtitlePro.Core.Present());
        }
        finally
        {
            SubtitlePro.SingleSentense = false;
        }
    }
}
