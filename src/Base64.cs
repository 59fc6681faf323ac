/*
 * WriteAllText saves text as the Base64 form of its UTF-8 bytes, and ReadAllText reverses both
 * steps; a file whose text is not valid Base64 makes ReadAllText throw FormatException.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// テキストをBase64(UTF-8)で保存・読込する.
/// </summary>
public static class Base64
{
    public static void WriteAllText(string path, string text)
    {
        File.WriteAllText(path, Convert.ToBase64String(Encoding.UTF8.GetBytes(text)));
    }

    /// <summary>
    /// ファイルが無ければ空文字.
    /// </summary>
    public static string ReadAllText(string path)
    {
        if (!File.Exists(path)) return string.Empty;
        return Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(path)));
    }
}
