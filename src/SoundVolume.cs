/// <summary>
/// 音量設定.
/// </summary>
[System.Serializable]
public class SoundVolume
{
}
