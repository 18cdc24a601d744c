class GARVILINHelper
{
    // Set by the start's -debug switch; SubtitlePro.Log writes Subtitle.txt only when it is true.
    public static bool EnableDebug = false;
}
