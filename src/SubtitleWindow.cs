using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalbeNor
{
    // The subtitle window: shows the lines that SubtitlePro.Core holds, and clears them once no new
    // line has come for a few seconds.
    public class SubtitleWindow : Form
    {
        public static SubtitleWindow UI = new SubtitleWindow();

        // Timer ticks since the last new line; SubtitlePro.Subtitle sets it back to 0.
        public int AutoHideTimeOut = 0;
        public bool IsInAutoHide = false;
        // Ticks of half a second before the lines are cleared.
        public const int HideAfterTicks = 10;

        internal Label text = new Label();
        private Timer timer = new Timer();

        public SubtitleWindow()
        {
            Text = "Subtitle";
            TopMost = true;
            ClientSize = new Size(900, 160);
            BackColor = Color.Black;
            text.Dock = DockStyle.Fill;
            text.ForeColor = Color.White;
            text.Font = new Font(FontFamily.GenericSansSerif, 16);
            text.TextAlign = ContentAlignment.MiddleCenter;
            text.UseMnemonic = false;
            Controls.Add(text);
            timer.Interval = 500;
            timer.Tick += (s, e) => Tick();
            timer.Start();
        }

        public void Tick()
        {
            if (IsInAutoHide)
                return;
            if (++AutoHideTimeOut >= HideAfterTicks)
            {
                IsInAutoHide = true;
                text.Text = string.Empty;
                SubtitlePro.Core.Begin();
                return;
            }
            text.Text = string.Join(Environment.NewLine, SubtitlePro.Core.Present());
        }
    }
}
