using JMNPlayer.Kernels;

namespace JMNPlayer.Players;

/// <summary>
/// 乐谱播放器
/// </summary>
public interface IPlayer
{
    bool IsPlaying { get; }

    /// <summary>
    /// 打开设置窗口，没有设置时返回 false
    /// </summary>
    bool OpenSetting();

    void Open(Track track);
    void Play();
    void Stop();

    /// <summary>
    /// BeepPlayer raises this for pauses too. MidiPlayer raises it only for sounding notes.
    /// </summary>
    event EventHandler<PlayedNoteEventArgs>? NotePlayed;
}
