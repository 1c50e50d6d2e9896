/*
 * Splits scores into lines the way the main window does, runs them through Parser.Parse, and
 * checks either the parsed track or the exact NoteParsingException message. The ! only silences
 * the nullable warning; the last case shows that a score with attributes but no notes throws.
 */
using JMNPlayer.Kernels;

namespace JMNPlayer.Tests;

public class ParserTests
{
    /// <summary>
    /// 与 MainWindow.Verify_Click 相同：按行拆分后解析
    /// </summary>
    internal static Track Verify(string text) =>
        Parser.Parse(text.Split(["\r\n", "\r", "\n"], StringSplitOptions.None))!;

    [Fact]
    public void Verify_ParsesWholeScore()
    {
        // Worked through: 1^- is C4 raised to C5 (72), lengthened by one beat to 2.0. 2b_ is D
        // flat, named C4# (61), halved to 0.5. 3v. is E lowered to E3 (52), extended to 1.5. The
        // |: :| pair repeats those three notes. 5~5_ ties 1 + 0.5 beats into one G4 (67). 0 is a
        // one-beat pause with no MIDI note, and the 7 after || is not expected at all.
        var track = Verify("' 注释\r\n[TI: Song]\n[AU: Someone]\n[BPM: 90]\n[INS: 40]\n\n|:1^-2b_|\n3v.:|5~5_0||7");

        Assert.Equal(("Song", "Someone", 90, Instruments.Violin), (track.Title, track.Author, track.Bpm, track.Instrument));
        Assert.Equal(
            [("C5", 2.0, 72), ("C4#", 0.5, 61), ("E3", 1.5, 52), ("C5", 2.0, 72), ("C4#", 0.5, 61), ("E3", 1.5, 52), ("G4", 1.5, 67), ("Pause", 1.0, (int?)null)],
            track.Notes.Select(n => (n.Name, n.Beats, n.MidiNote)));
    }

    [Theory]
    [InlineData("[TI]", "Parsing failed at line 0\"[TI]\": Invalid attribute.")]
    [InlineData("1 2", "Parsing note failed at 1' ': Invalid symbol.")]
    [InlineData("-1", "Parsing note failed at 0'-': There should be a Music Note ('0' or '1'-'7').")]
    [InlineData("0^", "Parsing note failed at 1'^': Cannot adjust pitch of pause note.")]
    [InlineData("1^v", "Parsing note failed at 2'v': Raise mark and lower mark are conflicted.")]
    [InlineData("1vvvv", "Parsing note failed at 4'v': Too many pitch marks, the pitch is out of range.")]
    [InlineData("1-^", "Parsing note failed at 2'^': Pitch marks should not place after length marks.")]
    [InlineData("1##", "Parsing note failed at 2'#': Sharp or flat mark is not repeatable.")]
    [InlineData("1_-", "Parsing note failed at 2'-': Beat mark and shorten mark are conflicted.")]
    [InlineData("1..", "Parsing note failed at 2'.': Extend mark is not repeatable.")]
    [InlineData("1._", "Parsing note failed at 2'_': Extend mark should be placed after all other length marks.")]
    [InlineData("1~2", "Parsing note failed at 1'~': Cannot connect 2 notes with different pitch.")]
    [InlineData("1~", "Parsing note failed at 1'~': Unfinished note connector.")]
    [InlineData("[TI: Song]", "Parsing failed since Unknown reason, but notes is null.")]
    public void Verify_RejectsInvalidScore(string text, string message) =>
        Assert.Equal(message, Assert.Throws<NoteParsingException>(() => Verify(text)).Message);
}
