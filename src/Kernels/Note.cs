/*
 * Describes one numbered-notation note as the counts of marks the parser read, and derives its
 * display name, length in beats and MIDI key from them. BaseNote 0 is a rest: its Name is "Pause"
 * and its MidiNote is null. Beats adds the beats of the tied notes in ConnectedNotes, so a tie
 * chain lengthens its first note.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JMNPlayer.Kernels;

public class Note
{
    private static readonly char[] I2N = "0CDEFGAB".ToCharArray();
    /// <summary>
    /// Indexed by BaseNote. Example: "5^" gives 7 + (1 + 5) × 12 = 79.
    /// </summary>
    private static readonly int?[] I2M = [null, 0, 2, 4, 5, 7, 9, 11];

    public int BaseNote { get; set; }

    public int PitchMarks { get; set; }
    public bool Sharp { get; set; }

    public int BeatMarks { get; set; }
    public int HalfMarks { get; set; }
    public bool DotMark { get; set; }

    public string Name => BaseNote == 0 ? "Pause" : $"{I2N[BaseNote]}{PitchMarks + 4}{(Sharp ? "#" : string.Empty)}";

    public double Beats =>
        ((BeatMarks > 0 ? BeatMarks + 1 : HalfMarks > 0 ? 1.0 / Math.Pow(2, HalfMarks) : 1)
        * (DotMark ? 1.5 : 1.0)) + ConnectedNotes.Sum(n => n.Beats);

    /// <summary>
    /// 音高参照：
    /// MIDI C4 = 60，但本项目中的 Note(4) = MIDI 60。
    /// 因此将乐谱音高(PitchMarks)平移 +1 八度
    /// <br/>
    /// Base: C D E F G A B, MIDI: 60 62 64 65 67 69 71
    /// PitchMarks: [-3, +3]
    /// </summary>
    public int? MidiNote =>
        I2M[BaseNote] is int i ? i + ((PitchMarks + 5) * 12) + (Sharp ? 1 : 0) : null;

    public List<Note> ConnectedNotes { get; } = [];

    public override string ToString() => $"{Name}, {Beats}; N={BaseNote}, P={PitchMarks}, #={Sharp}; B={BeatMarks}, H={HalfMarks}, .={DotMark}";
}
