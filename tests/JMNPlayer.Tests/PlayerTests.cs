/*
 * Plays one three-note track through BeepPlayer and MidiPlayer via IPlayer and records every
 * NotePlayed event. xUnit creates a new instance for each test, so _played starts empty each time.
 */
using JMNPlayer.Kernels;
using JMNPlayer.Players;
using Melanchall.DryWetMidi.Multimedia;

namespace JMNPlayer.Tests;

public class PlayerTests
{
    // 升号、休止符与连音线，每拍 60 毫秒
    readonly Track _track = ParserTests.Verify("[BPM: 999]\n1#0\n5~5");
    readonly List<PlayedNoteEventArgs> _played = [];

    void Play(IPlayer player)
    {
        player.NotePlayed += (_, e) => _played.Add(e);
        player.Open(_track);
        player.Play();
    }

    [Fact]
    public void BeepPlayer_PlaysEachNoteInOrder()
    {
        BeepPlayer player = new();
        Play(player);

        Assert.True(SpinWait.SpinUntil(() => !player.IsPlaying, 5000));
        Assert.Equal([0, 1, 2], _played.Select(e => e.Index));
        Assert.Equal(_track.Notes, _played.Select(e => e.Note));
    }

    [Fact]
    public void BeepPlayer_StopEndsPlayback()
    {
        BeepPlayer player = new();
        Play(player);

        Assert.True(SpinWait.SpinUntil(() => _played.Count > 0, 5000));
        player.Stop();
        Assert.False(player.IsPlaying);

        // The track lasts 4 beats, about 240 ms at 999 BPM, so 500 ms runs past its end; index 2
        // would have appeared had Stop failed.
        Thread.Sleep(500);
        Assert.DoesNotContain(_played, e => e.Index == 2);
    }

    [Fact]
    public void MidiPlayer_PlaysEachSoundingNote()
    {
        MidiPlayer player = new() { MidiDevice = OutputDevice.GetAll()[0].Name };
        Play(player);

        Assert.True(SpinWait.SpinUntil(() => !player.IsPlaying, 5000));
        // Index 1 is the pause, which BeepPlayer reports but MidiPlayer is expected to skip.
        Assert.Equal([0, 2], _played.Select(e => e.Index));
        Assert.Equal([_track.Notes[0], _track.Notes[2]], _played.Select(e => e.Note));
    }
}
