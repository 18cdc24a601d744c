using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalbeNor;

static class Program
{
    // Arguments: P4G picks P4GGameTranslate, -debug logs to Subtitle.txt, -single keeps only the
    // newest line, and a folder to watch (the current folder when none is given).
    [STAThread]
    static void Main(string[] args)
    {
        IGameTranslate game = args.Contains(P4GGameTranslate.GAME) ? new P4GGameTranslate() : new GameTranslate();
        GARVILINHelper.EnableDebug = args.Contains("-debug");
        SubtitlePro.SingleSentense = args.Contains("-single");
        string folder = args.FirstOrDefault(a => a != P4GGameTranslate.GAME && !a.StartsWith("-")) ?? ".";

        FileSystemWatcher watcher = new FileSystemWatcher(Path.GetFullPath(folder), "*.en.txt");
        watcher.SynchronizingObject = SubtitleWindow.UI;
        watcher.Created += (s, e) => SubtitlePro.Core.Subtitle(game.TranslateEN(e.FullPath, File.ReadAllText(e.FullPath)));
        watcher.EnableRaisingEvents = true;
        Application.Run(SubtitleWindow.UI);
    }
}
