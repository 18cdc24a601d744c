/*
 * Translates English game text into a target language through a web translation endpoint while
 * hiding markup from it, and keeps a deduplicated list of subtitle lines for display.
 * GameTranslate.TranslateEN first drops text that canProcessTranslate rejects and answers fixed UI
 * words from the commons table. Other text is masked twice: PreTranslate turns markup into %NN%
 * keys, kept in a per-uid .meta file beside the text file, and preTranslation turns markup into
 * _NN_ or -NN- keys, kept in a dictionary. The masked text goes through TranslateText and is
 * unmasked in the reverse order. The subclass trims binary bytes around the readable span of a
 * file before that pipeline and writes the result next to the input. SubtitlePro keeps shared
 * state in its static Core instance: Begin resets it, Subtitle adds lines and Present reads them
 * out.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Masks tags and special tokens as %NN% keys before translation and restores them after, with the
/// key map kept in a file so the two calls can happen apart.
/// </summary>
public class GARVILINTranslatePro
{
    /// <summary>
    /// PreTranslate applies these in this order, and an earlier replacement can sit inside a later
    /// match. For example, "[&lt;b&gt;]" becomes "[%01%]" and then "%02%", which is why
    /// PostTranslate repeats its passes.
    /// </summary>
    public static string[] pattern = new string[]
    {
        "<[^>]+>",
        "\\{[^\\}]+\\}",
        "\\[[^\\]]+\\]",
        "#[a-z\\d]+",
        "\\+",
        "&[a-z]+",
        " & ",
        "\\n+",
        "[\"]+"
    };

    /// <summary>
    /// Holds the same patterns plus parenthesised spans and letter-caret spans such as "x^...^";
    /// PreTranslate reads only pattern.
    /// </summary>
    public static string[] patternPunchMan = new string[]
    {
        "<[^>]+>",
        "\\{[^\\}]+\\}",
        "\\[[^\\]]+\\]",
        "\\([^\\)]+\\)",
        "#[a-z\\d]+",
        "\\+",
        "&[a-z]+",
        " & ",
        "\\n+",
        "[\"]+",
        "[a-z]\\^[^\\^]+\\^"
    };

    /// <summary>
    /// For each pattern in turn, the first match is replaced with a numbered key until that pattern
    /// no longer matches, so keys are numbered by pattern order, then by position. The text of an
    /// int never holds '%', so every key takes the %NN% form: the first is %01%, the hundredth
    /// %100%.
    /// </summary>
    public static string PreTranslate(string gamepath, string uid, string en)
    {
        // PreTranslate and PostTranslate must build the same path from gamepath and uid for the
        // map to be found again.
        string path = gamepath + "\\" + uid + ".meta";

        string enCache = en;
        Dictionary<string, string> dicts = new Dictionary<string, string>();
        int lastKey = 1;
        foreach (string p in pattern)
        {
            // No pattern here matches a %NN% key on its own, so each replacement shrinks the set
            // of matches and the loop ends.
            while (Regex.IsMatch(enCache, p, RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                Match m = Regex.Match(enCache, p, RegexOptions.Multiline | RegexOptions.IgnoreCase);
                string lk = lastKey.ToString();
                if (!lk.Contains("%"))
                    lk = string.Format("%{0:00}%", lastKey);
                else
                if (!lk.Contains("["))
                    lk = string.Format("[{0:00}]", lastKey);
                else
                if (!lk.Contains("{"))
                    lk = "{" + string.Format("{0:00}", lastKey) + "}";

                dicts.Add(lk, m.Value);
                lastKey++;
                enCache = enCache.Substring(0, m.Index) + lk +
                                    enCache.Substring(m.Index + m.Value.Length);
            }
        }


        // The placeholder map is written for each text, so a later call for the same uid replaces
        // the map of the text before it.
        if (dicts.Count > 0)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string k in dicts.Keys)
            {
                // Base64 keeps any '|' or newline inside a value from breaking the one-line
                // key|value format.
                sb.AppendLine(k + "|" + Convert.ToBase64String(Encoding.UTF8.GetBytes(dicts[k])));
            }
            File.WriteAllText(path, sb.ToString());
        }
        return enCache;
    }

    /// <summary>
    /// Restores %NN% keys from the .meta map; with no file, the text comes back unchanged. Each
    /// pass replaces every key in file order, and up to 26 passes run while any %digits% remains.
    /// Take %01%=&lt;b&gt; and %02%=[%01%]: pass one yields "[%01%]" because %01% was already
    /// handled, and pass two gives "[&lt;b&gt;]".
    /// </summary>
    public static string PostTranslate(string gamepath, string uid, string vn)
    {
        string path = gamepath + "\\" + uid + ".meta";
        string vnCache = vn;
        if (File.Exists(path))
        {
            string[] lines = File.ReadAllLines(path);
            for (var x = 0; x <= 25; x++)
            {
                if (!Regex.IsMatch(vnCache, "%\\d+%"))
                    break;

                foreach (string d in lines)
                {
                    if (!string.IsNullOrEmpty(d))
                    {
                        // The key is before '|' and the Base64 value after; lines written by
                        // PreTranslate hold exactly one '|'.
                        string[] kv = d.Split('|');
                        string value = Encoding.UTF8.GetString(Convert.FromBase64String(kv[1]));
                        vnCache = vnCache.Replace(kv[0], value);
                    }
                }
            }
        }
        return vnCache;
    }


    public static string[] pattern1 = new string[]
    {
        "<[^>]+>",
        "\\[[^\\]]+\\]",
        "\\{[^\\}]+\\}",
        "#[a-z\\d]+",
        "\\+",
    };
}
/// <summary>
/// Translates one English text belonging to the file at path.
/// </summary>
public interface IGameTranslate
{
    string TranslateEN(string path, string en);
}
public class GameTranslate : IGameTranslate
{
    private CommonTranslator commonTranslator = new CommonTranslator();
    /// <summary>
    /// For "dir\abc.en.txt", uid is "abc" and the %NN% map goes to "dir\abc.meta". The two masks
    /// are removed in the reverse order they were applied. The filters of preTranslation match no
    /// %NN% key, so those keys pass through it untouched.
    /// </summary>
    public virtual string TranslateEN(string path, string en)
    {
        string common;
        // -1 means the text is returned unchanged, for example "1920x1080"; 0 continues.
        if (commonTranslator.canProcessTranslate(en, en.Length) == -1)
            return en;
        // Fixed UI words match case-insensitively through the uppercased key, so "Continue" gives
        // "Tiếp tục".
        if (CommonTranslator.commons.TryGetValue(en.ToUpper(), out common))
            return common;
        FileInfo fi = new FileInfo(path);
        string gamepath = fi.Directory.FullName;
        string uid = fi.Name.Split('.')[0];
        string vn = GARVILINTranslatePro.PreTranslate(gamepath, uid, en);
        // A fresh dictionary is needed on each call, since preTranslation adds the seeded keys
        // with Add and would throw on a key that already exists.
        Dictionary<string, string> groups = new Dictionary<string, string>();
        vn = commonTranslator.preTranslation(ref groups, vn);
        vn = GARVILINUtilities.TranslateText(vn);
        vn = commonTranslator.postTranslation(ref groups, vn);

        vn = GARVILINTranslatePro.PostTranslate(gamepath, uid, vn);

        return vn;
    }

}
public class P4GGameTranslate : GameTranslate
{
    public static string GAME { get { return "P4G"; } }
    /// <summary>
    /// Other files keep only the span from the first capitalised word to the last sentence end, so
    /// header and trailer bytes never reach the translator. If either end cannot be found, the
    /// decoded text is returned untranslated.
    /// </summary>
    public override string TranslateEN(string path, string EN)
    {
        // A .dialog file, or a .subtitle file with a matching .dialog file, goes through translation
        // whole; only other files get the binary header and trailer trimmed below.
        if ((path.Contains(".subtitle") || path.Contains(".dialog")) && File.Exists(path.Replace(".subtitle", ".dialog")))
        {
            string vn = base.TranslateEN(path, EN);
            // Output goes beside the input with ".en.txt" dropped, so "x.en.txt" becomes "x.txt".
            File.WriteAllText(path.Replace(".en.txt", "") + ".txt", vn);
            return vn;
        }


        byte[] allBytes = File.ReadAllBytes(path);
        // Bytes above 127 decode to '?', so only ASCII survives for translation.
        string text = Encoding.ASCII.GetString(allBytes);

        if (Regex.IsMatch(text, "[A-Z][a-z]"))
        {
            // Readable text starts at the first uppercase letter followed by a lowercase one; a
            // match at offset 0 gets no trimming and is returned as is.
            int idx = Regex.Match(text, "[A-Z][a-z]").Index;


            if (idx > 0)
            {
                byte[] trailer = null;
                if (Regex.IsMatch(text, "([a-z]\\.)|([a-z]\\!)|([a-z]\\?)", RegexOptions.Multiline))
                {
                    var mc = Regex.Matches(text, "([a-z]\\.)|([a-z]\\!)|([a-z]\\?)", RegexOptions.Multiline);
                    // This offset is one past the punctuation of the last lowercase letter
                    // followed by '.', '!' or '?'; the bytes after it form the trailer.
                    int len = mc[mc.Count - 1].Index + 2;
                    Console.WriteLine("Found at " + len);

                    // ASCII decoding gives one char per byte, so string offsets equal byte offsets
                    // and text.Length equals allBytes.Length.
                    trailer = new byte[text.Length - len];
                    Buffer.BlockCopy(allBytes, len, trailer, 0, trailer.Length);
                }
                else
                {
                    return text;
                }

                byte[] header = new byte[idx];

                byte[] data = new byte[allBytes.Length - idx];
                Buffer.BlockCopy(allBytes, 0, header, 0, header.Length);
                Buffer.BlockCopy(allBytes, idx, data, 0, data.Length);

                if (trailer != null)
                {
                    // Data covers idx up to len. In a 100-byte file with text at 8 and its last
                    // "e." at 80, len is 82, the trailer is 18 bytes and data is 74 bytes.
                    data = new byte[allBytes.Length - idx - trailer.Length];
                    Buffer.BlockCopy(allBytes, idx, data, 0, data.Length);
                }
                text = Encoding.ASCII.GetString(data);
                string vn = base.TranslateEN(path, text);
                // Line breaks in the translation become spaces before writing.
                vn = vn.Replace("\n", " ");



                File.WriteAllText(path.Replace(".en.txt", "") + ".txt", vn);
                return vn;
            }
        }
        return text;
    }
}
/// <summary>
/// Collects distinct subtitle messages for display, rejecting repeats and fragments of messages
/// already held.
/// </summary>
class SubtitlePro
{
    /// <summary>
    /// Maps the MD5 key of each accepted message to its text.
    /// </summary>
    public Dictionary<string, string> dict = new Dictionary<string, string>();
    public string LastSubtitle = string.Empty;
    public string LastSubtitle1 = string.Empty;
    /// <summary>
    /// Holds the last three accepted messages, oldest first.
    /// </summary>
    public Queue<string> last = new Queue<string>();
    /// <summary>
    /// Returns 32 uppercase hex characters of the MD5 of the UTF-8 bytes; on any exception, the
    /// message itself serves as the key.
    /// </summary>
    public static String getMd5(String en)
    {
        // 流程，对字符数组（转换成UTF8字节）进行MD5计算，再把返回的字节数组进行遍历成字符串
        try
        {
            var bytes = Encoding.UTF8.GetBytes(en);

            using (var md5Hash = System.Security.Cryptography.MD5.Create())
            {
                byte[] data = md5Hash.ComputeHash(bytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    sb.Append(data[i].ToString("X2"));
                }
                return sb.ToString();

            }

        }
        catch { }
        return en;
    }
    /// <summary>
    /// Writes only when debugging is enabled, appending a timestamped line to Subtitle.txt in the
    /// working directory, with the prefix placed after the time.
    /// </summary>
    public void Log(string msg, string prefix = "")
    {
        if (!GARVILINHelper.EnableDebug)
            return;
        if (prefix == "")
            File.AppendAllText("Subtitle.txt", DateTime.Now.ToString() + ": " +
                msg + Environment.NewLine);
        else
            File.AppendAllText("Subtitle.txt", DateTime.Now.ToString() + " " + prefix + ": " +
                msg + Environment.NewLine);
    }
    /// <summary>
    /// Clears the stored messages, the queue and LastSubtitle; LastSubtitle1 is left as is.
    /// </summary>
    public void Begin()
    {
        dict.Clear();
        LastSubtitle = string.Empty;
        Log("Reset dict");
        last.Clear();
    }
    /// <summary>
    /// When true, each Subtitle call first empties dict, so Present shows at most the latest
    /// accepted message.
    /// </summary>
    public static bool SingleSentense { get; set; } = false;
    /// <summary>
    /// A message is rejected when it is shorter than 2 characters, or when it contains the last
    /// accepted message (after "Hello", "Hello there" is dropped). It is also rejected when it
    /// equals one of the last three accepted, when its key is already stored, or when a stored
    /// message contains it. Otherwise it is stored and the window's auto-hide is reset. Exceptions
    /// are swallowed.
    /// </summary>
    public void Subtitle(string msg)
    {
        try
        {
            if (SingleSentense)
                dict.Clear();
            if (msg.Length < 2)
                return;
            string key = getMd5(msg);
            Log(msg, "Check");

            if (!string.IsNullOrEmpty(LastSubtitle) && msg.Contains(LastSubtitle))
            {
                Log(LastSubtitle, "Contain");
                return;
            }

            if (last.Contains(msg))
                return;

            if (!dict.ContainsKey(key))
            {
                foreach (string s in dict.Values)
                {
                    if (s.Contains(msg))
                    {
                        Log(msg, "Dict Contain");
                        return;
                    }
                }
                dict.Add(key, msg);
                LastSubtitle = msg;
                // Caps the queue at three, so the oldest message leaves before the new one enters.
                if (last.Count == 3)
                    last.Dequeue();
                last.Enqueue(msg);

                Log(msg, "Add");

                RalbeNor.SubtitleWindow.UI.AutoHideTimeOut = 0;
                RalbeNor.SubtitleWindow.UI.IsInAutoHide = false;
            }

        }
        catch
        {
        }
    }
    /// <summary>
    /// Splits every stored message into lines, removes '\r' and drops empty lines, then returns the
    /// rest in dict enumeration order; with no messages, it returns an empty array.
    /// </summary>
    public string[] Present()
    {

        StringBuilder sb = new StringBuilder();
        Log(dict.Values.Count.ToString(), "Count");
        foreach (string s in dict.Values)
        {
            Log(s, "Present");
            string[] lines = s.Replace("\r", "").Split('\n');
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                    continue;
                if (sb.Length == 0)
                    sb.Append(line);
                else
                {
                    sb.Append('\n');
                    sb.Append(line);
                }
            }
        }
        if (sb.Length > 0)
        {
            return sb.ToString().Split('\n');
        }
        else
            return new string[0];
    }
    /// <summary>
    /// The shared instance that Begin, Subtitle and Present act on.
    /// </summary>
    public static SubtitlePro Core = new SubtitlePro();
}

/// <summary>
/// In the shown implementation, canProcessTranslate returns 0 to translate or -1 to skip, and the
/// two ref methods mask and unmask text through one dictionary.
/// </summary>
interface IGARVILINTranslator
{
    string getGameInfo { get; }
    int canProcessTranslate(string en, int len);
    string preTranslation(ref Dictionary<string, string> groups, string en);
    string postTranslation(ref Dictionary<string, string> groups, string vn);
}
class CommonTranslator : IGARVILINTranslator
{
    /// <summary>
    /// Seeded with -01- to -15- and empty values; preTranslation copies these keys into the
    /// caller's dictionary.
    /// </summary>
    public Dictionary<string, string> groups = new Dictionary<string, string>();
    /// <summary>
    /// Maps uppercased English text to fixed translations and is shared by all instances.
    /// </summary>
    public static Dictionary<string, string> commons;
    public static Dictionary<string, string> garvilindict;
    /// <summary>
    /// Built-in entries go in first, then each "KEY|value" line of GameDict.txt adds or overrides
    /// its uppercased key. A line without '|' throws and is skipped, and a missing file leaves only
    /// the built-ins.
    /// </summary>
    static CommonTranslator()
    {
        commons = new Dictionary<string, string>();
        garvilindict = null;
        // Holds letters with diacritics; canProcessTranslate skips any text that contains one of
        // them.
        VNWords = "ÀÁÂÃÈÉÊÌÍÒÓÔÕÙÚÝàáâãèéêìíòóôõùúýĂăĐđĨĩŨũƠơƯưẠạẢảẤấẦầẨẩẪẫẬậẮắẰằẲẳẴẵẶặẸẹẺẻẼẽẾếỀềỂểỄễỆệỈỉỊịỌọỎỏỐốỒồỔổỖỗỘộỚớỜờỞởỠỡỢợỤụỦủỨứỪừỬửỮữỰựỲỳỴỵỶỷỸỹ";
        commons.Add("PRESS ANY BUTTON", "Nhấn bất kỳ nút, GARVILIN VIỆT HÓA");
        commons.Add("CONTINUE", "Tiếp tục");
        commons.Add("NEW GAME", "Trò chơi mới");
        commons.Add("LOAD GAME", "Tải trò chơi");
        commons.Add("SETTINGS", "Cài đặt");
        commons.Add("EXIT", "Thoát trò chơi");
        commons.Add("SAVE", "Lưu");
        commons.Add("SAVE...", "Lưu");
        commons.Add("LOAD", "Tải trò chơi");
        commons.Add("LOAD...", "Tải trò chơi");
        commons.Add("LOADING","Đang tải, GARVILIN VIỆT HÓA");
        commons.Add("LOADING...","Đang tải, GARVILIN VIỆT HÓA");
        commons.Add("BACK", "Trở về");
        commons.Add("CANCEL", "Hủy bỏ");
        commons.Add("CONFIRM", "Chọn");
        commons.Add("SYSTEM", "Cài đặt");
        commons.Add("LICENSE", "Bản quyền");
        commons.Add("ON", "CHỌN");
        commons.Add("OFF", "TẮT");
        commons.Add("LOW", "THẤP");
        commons.Add("NORMAL","TRUNG BÌNH");
        commons.Add("HIGH", "CAO");
        commons.Add("EPIC", "CAO CẤP");
        commons.Add("EASY","DỄ");
        commons.Add("HARD", "KHÓ");
        commons.Add("UI", "Giao diện");
        commons.Add("SCREEN", "Khung hình");
        commons.Add("GRAPHICS","Đồ họa");
        commons.Add("GAME", "Trò chơi");
        commons.Add("CONFIGURATION", "Cài đặt");
        commons.Add("MENU","Bảng lệnh");
        commons.Add("SOUND", "Âm thanh");
        commons.Add("LANGUAGE", "Ngôn ngữ");
        commons.Add("ENGLISH", "TIẾNG VIỆT");
        commons.Add("REVERT","Trả mặc định");
        commons.Add("STANDARD", "Tiêu chuẩn");
        commons.Add("OPTIONS", "Lựa chọn");
        commons.Add("SPRINT", "Tăng tốc");
        commons.Add("PARTY", "ĐỘI NHÓM");
        commons.Add("INVENTORY", "KHO VẬT PHẨM");
        commons.Add("ITEM", "VẬT PHẨM");
        commons.Add("SKIP", "BỎ QUA");
        commons.Add("CLOSE", "ĐÓNG");
        commons.Add("NEXT", "KẾ TIẾP");
        commons.Add("RESUME", "Trở lại trò chơi");
        commons.Add("ITEMS","VẬT PHẨM");
        commons.Add("Tutorial", "HƯỚNG DẪN");
        commons.Add("CUSTOM","Tự hiệu chỉnh");
        commons.Add("ULTRA", "Cao cấp");
        try
        {
            string[] lines = File.ReadAllLines("GameDict.txt");
            foreach (string line in lines)
            {
                try
                {
                    string[] parts = line.Split('|');
                    parts[0] = parts[0].ToUpper();
                    if (!commons.ContainsKey(parts[0]))
                        commons.Add(parts[0], parts[1]);
                    else
                        commons[parts[0]] = parts[1];
                }
                catch
                {
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// preTranslation tries these in order, replacing each at most 15 times per text.
    /// </summary>
    public string[] filters = new string[] {
        "<[^>]+>",
        "\\{[^\\}]+\\}",
        "\\|[^\\|]+\\|",
        "\\[[^\\]]+\\]",
        "\\+",
        "\\+/\\-",
        "#[a-z\\d]+",
    };
    public CommonTranslator()
    {
        try
        {
            //groups
            groups.Add("-01-", "");
            groups.Add("-02-", "");
            groups.Add("-03-", "");
            groups.Add("-04-", "");
            groups.Add("-05-", "");
            groups.Add("-06-", "");
            groups.Add("-07-", "");
            groups.Add("-08-", "");
            groups.Add("-09-", "");
            groups.Add("-10-", "");
            groups.Add("-11-", "");
            groups.Add("-12-", "");
            groups.Add("-13-", "");
            groups.Add("-14-", "");
            groups.Add("-15-", "");

            // The field is static, so the file is loaded only by the first instance that finds it.
            // If it is absent, the field stays null and later instances try again.
            if (garvilindict == null)
            {
                try
                {
                    string garvilintrans = "Mods\\GARVILINViethoa.dict";
                    if (File.Exists(garvilintrans))
                    {
                        garvilindict = new Dictionary<string, string>();
                        byte[] bytes = File.ReadAllBytes(garvilintrans);
                        byte[] decrypted = new byte[bytes.Length];
                        for (int i = 0; i < bytes.Length; i++)
                            decrypted[i] = (byte)(bytes[i] ^ 2023);
                        MemoryStream ms = new MemoryStream(decrypted);
                        BinaryReader reader = new BinaryReader(ms);
                        ms.Position = 0;
                        // Each record is a 4-byte length and an ASCII key, then a 4-byte length
                        // and a UTF-8 value. The loop stops at the first read that throws, such as
                        // at the end of the stream.
                        while (true)
                        {
                            try
                            {
                                int keylen = reader.ReadInt32();
                                byte[] bs = reader.ReadBytes(keylen);
                                string ks = Encoding.ASCII.GetString(bs);
                                keylen = reader.ReadInt32();
                                bs = reader.ReadBytes(keylen);
                                string ka = Encoding.UTF8.GetString(bs);
                                try
                                {
                                    // For duplicate keys, the first value is kept and later ones
                                    // are ignored.
                                    garvilindict.Add(ks, ka);
                                }
                                catch { }
                            }
                            catch
                            {
                                break;
                            }
                        }

                    }
                }
                catch
                {
                }
            }
        }
        catch (Exception) { }
    }
    public string getGameInfo { get { return "Common"; } }
    /// <summary>
    /// Counts matches across all filters in filterid: even counts give _NN_ and odd counts give
    /// -NN-. "&lt;b&gt;Hi&lt;/b&gt; +5" becomes "_00_Hi-01- _02_5", with each key mapped to its
    /// match in igroups.
    /// </summary>
    public string preTranslation(ref Dictionary<string, string> igroups, string en)
    {
        foreach (string key in new ArrayList(groups.Keys))
            igroups.Add(key, "");

        string enC = en;
        try
        {
            int filterid = 0;
            foreach (string filter in filters)
            {
                int c = 0;
                while (++c <= 15 && Regex.IsMatch(enC, filter, RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    try
                    {
                        Match match = Regex.Match(enC, filter, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                        string replace = string.Format("-{0:00}-", filterid);
                        if (filterid % 2 == 0)
                            replace = string.Format("_{0:00}_", filterid);
                        enC = enC.Substring(0, match.Index) + replace +
                                            enC.Substring(match.Index + match.Length);
                        // The indexer adds keys that were not seeded, such as _00_, and overwrites
                        // seeded ones.
                        igroups[replace] = match.Value;
                        filterid++;
                    }
                    catch (Exception) { break; }
                }
            }
        }
        catch
        {
        }
        return enC;
    }

    /// <summary>
    /// The translation can put spaces inside dash keys, so "-01 -", "- 01-" and "- 01 -" are first
    /// collapsed to "-01-". Then every key with a non-empty value is replaced by its original text.
    /// </summary>
    public string postTranslation(ref Dictionary<string, string> igroups, string vn)
    {
        string vnCache = vn;
        while (Regex.IsMatch(vnCache, "-\\d+ +-", RegexOptions.IgnoreCase))
        {
            Match m = Regex.Match(vnCache, "-\\d+ +-", RegexOptions.IgnoreCase);
            vnCache = vnCache.Substring(0, m.Index) + m.Value.Replace(" ", "") +
                                vnCache.Substring(m.Index + m.Length);
        }
        while (Regex.IsMatch(vnCache, "- +\\d+-", RegexOptions.IgnoreCase))
        {
            Match m = Regex.Match(vnCache, "- +\\d+-", RegexOptions.IgnoreCase);
            vnCache = vnCache.Substring(0, m.Index) + m.Value.Replace(" ", "") +
                                vnCache.Substring(m.Index + m.Length);
        }
        while (Regex.IsMatch(vnCache, "- +\\d+ +-", RegexOptions.IgnoreCase))
        {
            Match m = Regex.Match(vnCache, "- +\\d+ +-", RegexOptions.IgnoreCase);
            vnCache = vnCache.Substring(0, m.Index) + m.Value.Replace(" ", "") +
                                vnCache.Substring(m.Index + m.Length);
        }

        try
        {
            foreach (string key in igroups.Keys)
            {
                string val = igroups[key];
                // Seeded keys that never matched still hold "" and are skipped.
                if (val != "")
                    vnCache = vnCache.Replace(key, val);
            }
        }
        catch
        {
        }

        return vnCache;
    }

    public static string VNWords;
    /// <summary>
    /// Returns 0 to translate and -1 to leave text as is; any exception, such as a null EN, gives
    /// -1.
    /// </summary>
    public int canProcessTranslate(string EN, int len)
    {
        try
        {
            // Checked first, so short known words like "ON" are translated even if a later rule
            // would skip them.
            if (commons.ContainsKey(EN.ToUpper()))
                return 0;

            if (Regex.IsMatch(EN, "^\\+\\d+$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+\\.\\d+$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+m$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+:\\d+:\\d+$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+x\\d+$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+ fps", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+ MB", RegexOptions.IgnoreCase))
                return -1;
            // Text ending in a dot followed by letters or digits, such as "intro.png", is skipped.
            if (Regex.IsMatch(EN, "\\.[a-z\\d]+$", RegexOptions.IgnoreCase))
                return -1;
            if (Regex.IsMatch(EN, "^\\d+/\\d+/\\d+ \\d+:\\d+ ", RegexOptions.IgnoreCase))
                return -1;

            for (int i = 0; i < VNWords.Length; i++)
            {
                if (EN.Contains(VNWords[i].ToString()))
                    return -1;
            }
            if (EN.Contains(".aaf"))
                return -1;
            // A single word containing an underscore, such as "MENU_TITLE", is skipped.
            if (!EN.Contains(" ") && EN.Contains("_"))
                return -1;
            if (!EN.Contains(" ") && EN.EndsWith("."))
                return 0;
            return 0;
        }
        catch
        {
            return -1;
        }

    }


}
class GARVILINUtilities
{
    private static string _Language = "";
    /// <summary>
    /// Read once from GARVILINLanguage.ini in the working directory and cached. The raw file text
    /// is used, so any trailing whitespace enters the query. An empty or unreadable file gives
    /// "vi", which is cached as well.
    /// </summary>
    public static string Language
    {
        get
        {
            try
            {
                if (_Language == "")
                    _Language = File.ReadAllText("GARVILINLanguage.ini");
            }
            catch
            {
            }

            if (_Language == "")
                _Language = "vi";
            return _Language;
        }
    }
    private static string _SrcLanguage = "";
    /// <summary>
    /// Follows the same read-once rule as Language, from GARVILINSrcLanguage.ini with "en" as the
    /// default.
    /// </summary>
    public static string SrcLanguage
    {
        get
        {
            try
            {
                if (_SrcLanguage == "")
                    _SrcLanguage = File.ReadAllText("GARVILINSrcLanguage.ini");
            }
            catch
            {
            }
            if (_SrcLanguage == "")
                _SrcLanguage = "en";
            return _SrcLanguage;
        }
    }

    internal static string _TranslateUrl = "";
    /// <summary>
    /// Follows the same read-once rule, from GARVILINTranslateUrl.ini with the built-in endpoint as
    /// the default.
    /// </summary>
    public static string TranslateUrl
    {
        get
        {
            try
            {
                if (_TranslateUrl == "")
                    _TranslateUrl = File.ReadAllText("GARVILINTranslateUrl.ini");
            }
            catch
            {
            }
            if (_TranslateUrl == "")
                _TranslateUrl = "https://translate.googleapis.com";
            return _TranslateUrl;
        }
    }

    /// <summary>
    /// Sends the masked text as an escaped query parameter together with the source and target
    /// languages, and joins the translated segments of the reply.
    /// </summary>
    internal static string TranslateText(string input)
    {
        // This setting is process-wide, not limited to this request.
        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        string url = String.Format(TranslateUrl + "/translate_a/single?client=gtx&sl=" +
            SrcLanguage + "&tl=" + Language + "&dt=t&q={0}", Uri.EscapeDataString(input));
        byte[] result;
        // Download errors are not caught here and reach the caller.
        using (System.Net.WebClient webClient = new System.Net.WebClient())
            result = webClient.DownloadData(url);
        var strResult = Encoding.UTF8.GetString(result);
        string ret = string.Empty;
        try
        {
            // The first element of the reply is a list of segments, each a list whose first item
            // is translated text. A first element of [["A","a"],["B","b"]] gives "A B" once the
            // leading space is removed.
            var jsonData = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<List<dynamic>>(strResult);
            var translationItems = jsonData[0];
            foreach (object item in translationItems)
            {
                IEnumerable translationLineObject = item as IEnumerable;
                IEnumerator translationLineParts = translationLineObject.GetEnumerator();
                translationLineParts.MoveNext();
                ret += string.Format(" {0}", Convert.ToString(translationLineParts.Current));
            }
            if (ret.Length > 1)
                ret = ret.Substring(1);
        }
        catch (Exception)
        {
            // A reply that cannot be parsed returns the input unchanged, still masked.
            return input;
        }
        return ret;
    }
}
