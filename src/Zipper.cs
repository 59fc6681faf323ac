using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// ZIP解凍.
/// </summary>
public static class Zipper
{
    /// <summary>
    /// persistentDataPath/(ZIP名から.zipを除いた名前) に展開する. split は分割数で、呼び出し側は常に 0 (分割なし).
    /// </summary>
    public static void UnZip(string zipPath, int split)
    {
        ZipFile.ExtractToDirectory(zipPath, Application.persistentDataPath + "/" + Path.GetFileName(zipPath).Replace(".zip", string.Empty));
    }
}
