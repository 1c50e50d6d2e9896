// Melanchall.DryWetMidi 的替代品（本机的包源不提供）：在后台线程按时播放 MIDI 文件
using Melanchall.DryWetMidi.Core;
using Melanchall.DryWetMidi.Interaction;
using System.Diagnostics;

namespace Melanchall.DryWetMidi.Multimedia;

public class NotesEventArgs(IReadOnlyList<Note> notes) : EventArgs
{
    public IReadOnlyList<Note> Notes { get; } = notes;
}

public static class PlaybackUtilities
{
    public static Playback GetPlayback(this MidiFile file, OutputDevice device) => new(file, device);
}

public sealed class Playback : IDisposable
{
    readonly OutputDevice _device;

    // 按 tick 排好的事件与其开始的微秒数
    readonly List<(long Tick, long Micros, MidiEvent Event)> _events = [];

    readonly Lock _lock = new();
    CancellationTokenSource? _cts;

    public event EventHandler<NotesEventArgs>? NotesPlaybackStarted;
    public event EventHandler? Finished;

    internal Playback(MidiFile file, OutputDevice device)
    {
        _device = device;

        // 由 DeltaTime 求出各音轨事件的绝对 tick，再合并
        List<(long Tick, MidiEvent Event)> events = [];
        foreach (var chunk in file.Chunks)
        {
            long tick = 0;
            foreach (var e in chunk.Events)
                events.Add((tick += e.DeltaTime, e));
        }

        // 按速度换算成时间，未设速度前每四分音符 500000 微秒
        long tempo = 500000, last = 0, micros = 0;
        foreach (var (tick, e) in events.OrderBy(e => e.Tick))
        {
            micros += (tick - last) * tempo / file.TimeDivision.TicksPerQuarterNote;
            last = tick;
            if (e is SetTempoEvent t) tempo = t.MicrosecondsPerQuarterNote;
            _events.Add((tick, micros, e));
        }
    }

    public void Start()
    {
        lock (_lock)
        {
            // After Stop, a new Start replays from the first event here; DryWetMidi's Stop keeps
            // the current time, so its Start resumes.
            if (_cts is not null) return;
            var cts = _cts = new();
            new Thread(() => Run(cts.Token)) { IsBackground = true }.Start();
        }
    }

    void Run(CancellationToken token)
    {
        var clock = Stopwatch.StartNew();
        for (int i = 0; i < _events.Count;)
        {
            var (tick, micros, _) = _events[i];
            var wait = TimeSpan.FromMicroseconds(micros) - clock.Elapsed;
            if (wait > TimeSpan.Zero && token.WaitHandle.WaitOne(wait)) return;

            // 发出同一时刻的事件，并记下其中开始的音符
            List<Note> started = [];
            lock (_lock)
            {
                if (token.IsCancellationRequested) return;
                for (; i < _events.Count && _events[i].Tick == tick; i++)
                {
                    if (_events[i].Event is not ChannelEvent e) continue;
                    _device.Send(e.Message);
                    if (e is NoteOnEvent) started.Add(new(tick));
                }
            }
            if (started.Count > 0) NotesPlaybackStarted?.Invoke(this, new(started));
        }

        lock (_lock)
        {
            if (token.IsCancellationRequested) return;
            _cts = null;
        }
        Finished?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// 停止播放并关闭仍在发声的音符；可在本播放的事件中调用，也可重复调用
    /// </summary>
    public void Stop()
    {
        lock (_lock)
        {
            if (_cts is null) return;
            _cts.Cancel();
            _cts = null;

            // 每个通道发送 All Notes Off（控制器 123）
            for (int c = 0; c < 16; c++) _device.Send(0xB0 | c | 123 << 8);
        }
    }

    public void Dispose() => Stop();
}
