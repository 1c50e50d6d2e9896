/*
 * Plays a track on the PC speaker on a background task, raising NotePlayed just before each beep.
 * _cts ties each task to the run that started it: Stop cancels that run, and only the task that
 * still owns _cts resets state when it ends.
 */
using JMNPlayer.Kernels;
using JTool.Media;
using System.Threading;

namespace JMNPlayer.Players;

public class BeepPlayer : IPlayer
{
    Track? _track;
    CancellationTokenSource? _cts;

    public bool IsPlaying { get; private set; } = false;

    public bool OpenSetting() => false;
    public void Open(Track track)
    {
        _track = track;
    }

    /// <summary>
    /// bms is whole milliseconds per beat: 120 BPM gives 500, so a 1.5-beat note beeps for 750 ms.
    /// </summary>
    public void Play()
    {
        // 播放中或者乐谱为空就返回
        if (_track is null || IsPlaying) return;

        // 正在播放了
        IsPlaying = true;

        // 计算每拍的毫秒数
        var bms = 60000 / _track.Bpm;

        // 生成并保存操作令牌
        var cts = _cts = new();

        // 任务模式播放
        Task.Run(() =>
        {
            for (int i = 0; i < _track.Notes.Count; i++)
            {
                // Cancellation is seen only between notes, so the current beep runs to its end.
                if (cts.IsCancellationRequested) break;

                var note = _track.Notes[i];

                NotePlayed?.Invoke(this, new(i, note));
                // A sharp name such as "C4#" becomes "C4Sharp" before it is parsed as a
                // PcSpeakerPitch member.
                PcSpeaker.Beep(Enum.Parse<PcSpeakerPitch>(note.Name[^1] == '#' ? note.Name.Replace("#", "Sharp") : note.Name), (int)(note.Beats * bms));
            }

            // 任务结束后清除本次的令牌
            if (_cts == cts)
            {
                _cts = null;

                // 播放完毕
                IsPlaying = false;
            }
        }, cts.Token);
    }

    public void Stop()
    {
        _cts?.Cancel();

        IsPlaying = false;
    }

    public event EventHandler<PlayedNoteEventArgs>? NotePlayed;
}
