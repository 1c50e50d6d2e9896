/*
 * Renders a track into an in-memory MIDI file when it is opened, and plays that file through a
 * named output device. Open writes a tempo event, a program change and a note-on/note-off pair for
 * each sounding note. It also records each note's start tick in _map, which playback uses to raise
 * NotePlayed with the note's index. DefaultInstrument takes effect at Open, while MidiDevice is
 * read at each Play.
 */
using JMNPlayer.Kernels;
using Melanchall.DryWetMidi.Common;
using Melanchall.DryWetMidi.Core;
using Melanchall.DryWetMidi.Multimedia;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JMNPlayer.Players;

/// <summary>
/// 乐谱播放器：基于 MIDI
/// </summary>
public class MidiPlayer : IPlayer
{
    // PPQ 与乐谱无关，只会影响音符播放时间的精细度
    const short TPQN = 480;

    public string MidiDevice { get; set; } = "Microsoft GS Wavetable Synth";
    public Instruments DefaultInstrument { get; set; }

    public event EventHandler<PlayedNoteEventArgs>? NotePlayed;

    Dictionary<long, (int Index, Note Note)>? _map;

    MidiFile? _midi;
    OutputDevice? _device;
    Playback? _player;

    public bool IsPlaying { get; private set; } = false;

    public bool OpenSetting()
    {
        new MidiPlayerSettingWindow(this) { Owner = Application.Current.MainWindow }.ShowDialog();
        return true;
    }

    public void Open(Track track)
    {
        // 生成音轨
        TrackChunk chunk = new();
        var events = chunk.Events;

        // 写入基础音速
        var microsPerBeat = 60000000L / track.Bpm;
        // Microseconds per quarter note: 120 BPM gives 500000.
        events.Add(new SetTempoEvent(microsPerBeat) { DeltaTime = 0 });

        // 写入乐器消息，乐谱没有说明就使用默认
        events.Add(new ProgramChangeEvent((SevenBitNumber)(byte)(track.Instrument ?? DefaultInstrument))
        { Channel = (FourBitNumber)0, DeltaTime = 0 });

        // 顺序放置每个音符，对不发声的音符（休止符）需要延长前置音符时间
        long offset = 0;

        // 记录每个音符的起始 Tick 与其序号和对象
        _map = [];
        int index = 0;
        long currentTick = 0;

        // Rests emit no events; their ticks build up in offset and become the delta of the next
        // note-on. For notes 1, 0, 2 of one beat each, the first note-on is at tick 0 and its
        // note-off at 480. The second note-on comes 480 ticks later, at 960, which equals its _map
        // key.
        foreach (var note in track.Notes)
        {
            // Truncated to whole ticks: half a beat gives 240 and a dotted beat gives 720.
            long tickLength = (long)(note.Beats * TPQN);

            _map.Add(currentTick, (index++, note));
            currentTick += tickLength;

            // A trailing rest leaves offset unused, so playback ends at the last sounding note.
            if (note.MidiNote is null)
                offset += tickLength; // 休止符，增加前置时间

            else
            {
                // 发音音符
                events.Add(new NoteOnEvent((SevenBitNumber)(byte)note.MidiNote, (SevenBitNumber)127)
                { DeltaTime = offset }); // 发音，发音前时间等于前置空音符总时间

                events.Add(new NoteOffEvent((SevenBitNumber)(byte)note.MidiNote, (SevenBitNumber)0)
                { DeltaTime = tickLength }); // 结束发音，结束时间为本次音符时间

                offset = 0; // 清空已销的前置时间
            }
        }

        // 生成 MIDI 文件
        _midi = new MidiFile(chunk){ TimeDivision = new TicksPerQuarterNoteTimeDivision(TPQN) }; // 设置每 tick = TPQN (PPQ)
    }

    public void Play()
    {
        // Each Play builds a fresh device and playback and disposes any left from an earlier run.
        if (IsPlaying || _midi is null) return;

        IsPlaying = true;

        _player?.Dispose();
        _device?.Dispose();

        _device = OutputDevice.GetByName(MidiDevice);
        _player = _midi.GetPlayback(_device);
        _player.NotesPlaybackStarted += Player_NotesPlaybackStarted;
        _player.Finished += Player_Finished;
        _player.Start();
    }

    public void Stop()
    {
        if (_player is not null)
        {
            _player.Stop();
            _player.NotesPlaybackStarted -= Player_NotesPlaybackStarted;
            _player.Dispose();
            _player = null;
        }
        _device?.Dispose();

        IsPlaying = false;
    }

    /// <summary>
    /// Stopping releases the device and clears IsPlaying, so Play can start again.
    /// </summary>
    private void Player_Finished(object? sender, EventArgs e)
    {
        if (_player is not null) _player.Finished -= Player_Finished;
        Stop();
    }

    /// <summary>
    /// The first note's Time is the absolute tick of its note-on, which matches the key Open stored
    /// for it. Rests never sound, so they never raise NotePlayed.
    /// </summary>
    private void Player_NotesPlaybackStarted(object? sender, NotesEventArgs e)
    {
        if (e.Notes.Count <= 0) return;

        if (_map is null || !_map.TryGetValue(e.Notes.First().Time, out var value)) return;
        NotePlayed?.Invoke(this, new(value.Index, value.Note));
    }
}
