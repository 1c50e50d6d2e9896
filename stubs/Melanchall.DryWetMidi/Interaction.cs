// Melanchall.DryWetMidi 的替代品（本机的包源不提供）：播放中开始的音符
namespace Melanchall.DryWetMidi.Interaction;

public class Note(long time)
{
    /// <summary>
    /// 音符开始的 tick
    /// </summary>
    public long Time { get; } = time;
}
