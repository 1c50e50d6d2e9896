// 作者未公开的 JTool 库的替身：PC 喇叭
namespace JTool.Media;

public static class PcSpeaker
{
    /// <summary>
    /// 发出一个音并在其结束后返回；休止符或没有 PC 喇叭（非 Windows）时静默等待同样的时长
    /// </summary>
    public static void Beep(PcSpeakerPitch pitch, int milliseconds)
    {
        if (pitch == PcSpeakerPitch.Pause || !OperatingSystem.IsWindows()) Thread.Sleep(milliseconds);

        // 十二平均律，A4 = 440 Hz；Console.Beep 的最低频率为 37 Hz
        else Console.Beep(Math.Max(37, (int)Math.Round(440 * Math.Pow(2, ((int)pitch - (int)PcSpeakerPitch.A4) / 12.0))), milliseconds);
    }
}
