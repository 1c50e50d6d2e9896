/*
 * Turns score text into a Track in two passes. Parse walks the lines. It skips blank lines and
 * lines that start with an apostrophe, reads bracketed name:value lines as attributes, and joins
 * all other lines, with no separator, into one note string. ParseNotes then scans that string one
 * character at a time. It keeps the note being built in current and commits it through
 * FinishCurrentNote when a digit, tie, repeat or end mark arrives. Any rule break throws
 * NoteParsingException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JMNPlayer.Kernels;

internal static class Parser
{
    const string
        ERR_INV_ATTR = "Invalid attribute",
        ERR_INV_SYM = "Invalid symbol",

        // Note 相关错误 (内部控制 - 停顿小横线)
        ERR_NO_NOTE = "There should be a Music Note ('0' or '1'-'7')",

        // Note 相关错误 (变调符)
        ERR_PAUSE = "Cannot adjust pitch of pause note",
        ERR_PITCH_CON = "Raise mark and lower mark are conflicted",
        ERR_PITCH_OUT = "Too many pitch marks, the pitch is out of range",
        ERR_PITCH_POS = "Pitch marks should not place after length marks",

        // Note 相关错误 (升降号)
        ERR_SEMI_DUP = "Sharp or flat mark is not repeatable",

        // Note 相关错误 (增减小横线)
        ERR_LEN_CON = "Beat mark and shorten mark are conflicted",

        // Note 相关错误 (增加一半符号)
        ERR_EXT_DUP = "Extend mark is not repeatable",
        ERR_EXT_POS = "Extend mark should be placed after all other length marks",

        // Note 相关错误 (注释和连音线)
        ERR_CONN_PITCH = "Cannot connect 2 notes with different pitch",
        ERR_CONN_DUP = "Note connector is not repeatable",
        ERR_CONN_END = "Unfinished note connector";

    /// <summary>
    /// Returns the track or throws; when no note lines remain, ParseNotes yields null and Parse
    /// throws.
    /// </summary>
    public static Track? Parse(string[] lines)
    {
        Track track = new();
        List<string> notes = [];

        // Lines are joined without separators, so one note's marks may continue on the next line:
        // "1-" followed by "-" parses as "1--".
        for (int l = 0; l < lines.Length; l++)
        {
            // 删除空行
            var line = lines[l].Trim();
            if (line.Length == 0) continue;

            // ' 是注释
            if (line[0] == '\'') continue;

            // [ 是属性
            else if (line[0] == '[')
            {
                // 必须结尾合法
                if (!line.EndsWith(']')) throw NoteParsingException.Create(l, line, ERR_INV_ATTR);

                // 找属性名和属性值
                if (ParseAttribute(line, out var name, out var val) is not null) throw NoteParsingException.Create(l, line, ERR_INV_ATTR);
                if (name is null) continue; // 为空表示这是分隔符

                // 保存属性
                switch (name.ToUpper())
                {
                    case "AU": track.Author = val; break;

                    // Out-of-range tempos are clamped, not rejected: 0 becomes 1 and 1200 becomes
                    // 999.
                    case "BPM": if (int.TryParse(val, out var bpm)) track.Bpm = Math.Clamp(bpm, 1, 999); break;
                    case "INS": if (int.TryParse(val, out var ins)) track.Instrument = (Instruments)Math.Clamp(ins, 0, 127); break;
                    case "TI": track.Title = val; break;
                }
            }

            // 音符
            else notes.Add(line);
        }

        // 进入音符解析
        track.Notes = ParseNotes(string.Join(string.Empty, notes))
            ?? throw NoteParsingException.Create("Unknown reason, but notes is null");

        // Attribute lines may appear anywhere, even after notes; the last value for a name wins.
        return track;
    }

    #region Attributes

    /// <summary>
    /// Returns null on success, or an error message. It expects s to start with '[' and end with
    /// ']', which Parse checks first.
    /// </summary>
    private static string? ParseAttribute(string s, out string? name, out string? value)
    {
        name = value = null;

        // 空白则直接返回
        if (string.IsNullOrWhiteSpace(s)) return null;

        // 查找分隔符位置
        var split = s.IndexOf(':');
        if (split == -1) return ERR_INV_ATTR;

        name = s[1..split].Trim();
        // The split is at the first colon, so the value may contain colons: "[TI: A:B]" gives the
        // title "A:B".
        value = s[(split + 1)..^1].Trim();

        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
            return ERR_INV_ATTR;

        return null;
    }

    #endregion

    #region Notes Parsing

    /// <summary>
    /// Returns null only for a blank string. Otherwise it returns the top-level notes; tied notes
    /// are kept in ConnectedNotes of the note they extend.
    /// </summary>
    private static List<Note>? ParseNotes(string s)
    {
        // 空则返回
        if (string.IsNullOrWhiteSpace(s)) return null;

        // connect is -1 when no tie is pending. Otherwise it holds the position of the '~', which
        // is reported if the tied pitches differ.
        int
            // Circle 的作用: 记录重复段的起始位置
            circle = 0,

            // Connector 的作用: 将后续的音符连接到上一个音符
            connect = -1;

        List<Note> notes = [];
        // Marks always apply to current, which is null right after a commit.
        Note? current = null;

        // Commits current as a new list entry, or, when a tie is pending, as a continuation of the
        // last committed note. In "1~1~1" both later notes attach to the first, whose Beats
        // becomes 3.
        void FinishCurrentNote()
        {
            // 当前音符为空就不结算
            // 当前音符有效则进行扫尾工作
            if (current is null) return;

            // 将音符转移到上一个音符的连接音中
            if (connect >= 0)
            {
                var last = notes[^1];

                // 确保两者音高一致
                if (last.Name != current.Name) throw NoteParsingException.Create(s, connect, ERR_CONN_PITCH);

                last.ConnectedNotes.Add(current);
                connect = -1;
            }

            // 音符自己存储自己
            else notes.Add(current);
            current = null;
        }

        // Each character either starts a new note or modifies current. Marks check their order:
        // pitch marks come before length marks, and '.' comes last.
        for (int i = 0; i < s.Length; i++)
            switch (s[i])
            {
                #region Basic Marks

                // '0' is a rest; '8' and '9' fall to the default case and throw.
                case '0' or '1' or '2' or '3' or '4' or '5' or '6' or '7':
                    FinishCurrentNote();
                    current = new()
                    {
                        // 音符的发音本质
                        BaseNote = int.Parse(s[i].ToString())
                    };
                    break;


                #endregion

                #region Notes

                // 升半音
                case '#':
                    // A sharp is allowed once per note, and only before any length mark.
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.BaseNote == 0) throw NoteParsingException.Create(s, i, ERR_PAUSE);
                    if (current.BeatMarks != 0 || current.HalfMarks != 0 || current.DotMark)
                        throw NoteParsingException.Create(s, i, ERR_PITCH_POS);

                    if (current.Sharp) throw NoteParsingException.Create(s, i, ERR_SEMI_DUP);
                    current.Sharp = true;
                    break;

                #endregion

                #region Pitch marks

                // 升至高音
                case '^':
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.BaseNote == 0) throw NoteParsingException.Create(s, i, ERR_PAUSE);
                    if (current.BeatMarks != 0 || current.HalfMarks != 0 || current.DotMark)
                        throw NoteParsingException.Create(s, i, ERR_PITCH_POS);

                    // '^' and 'v' cannot be mixed, and each may appear at most three times.
                    if (current.PitchMarks < 0) throw NoteParsingException.Create(s, i, ERR_PITCH_CON);
                    if (current.PitchMarks >= 3) throw NoteParsingException.Create(s, i, ERR_PITCH_OUT);
                    current.PitchMarks++;
                    break;

                // 降至低音
                case 'v':
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.BaseNote == 0) throw NoteParsingException.Create(s, i, ERR_PAUSE);
                    if (current.BeatMarks != 0 || current.HalfMarks != 0 || current.DotMark)
                        throw NoteParsingException.Create(s, i, ERR_PITCH_POS);

                    if (current.PitchMarks > 0) throw NoteParsingException.Create(s, i, ERR_PITCH_CON);
                    if (current.PitchMarks <= -3) throw NoteParsingException.Create(s, i, ERR_PITCH_OUT);
                    current.PitchMarks--;
                    break;

                // 降半音
                case 'b':
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.BaseNote == 0) throw NoteParsingException.Create(s, i, ERR_PAUSE);
                    if (current.BeatMarks != 0 || current.HalfMarks != 0 || current.DotMark)
                        throw NoteParsingException.Create(s, i, ERR_PITCH_POS);

                    // A flat is stored as the sharp of the note below, so a note takes only one of
                    // '#' and 'b'. Example: "3b" becomes BaseNote 2 with Sharp, named D4#, MIDI
                    // 63.
                    if (current.Sharp) throw NoteParsingException.Create(s, i, ERR_SEMI_DUP);

                    // 降半音为直接操作本体，然后附加升半音符号
                    current.BaseNote--;
                    // Stepping below 1 wraps to 7 one octave lower.
                    if (current.BaseNote < 1) { current.BaseNote = 7; current.PitchMarks--; }
                    current.Sharp = true;
                    break;

                #endregion

                #region Length Marks

                // 缩短一半时值
                case '_':
                    // '_' and '-' exclude each other. Rests accept length marks even though they
                    // refuse pitch marks. Example: "1__" has HalfMarks 2, so Beats is 0.25.
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.BeatMarks != 0) throw NoteParsingException.Create(s, i, ERR_LEN_CON);
                    if (current.DotMark) throw NoteParsingException.Create(s, i, ERR_EXT_POS);
                    current.HalfMarks++;
                    break;

                // 增长本体时值
                case '-':
                    // Example: "1--" has BeatMarks 2, so Beats is 3.
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.HalfMarks != 0) throw NoteParsingException.Create(s, i, ERR_LEN_CON);
                    if (current.DotMark) throw NoteParsingException.Create(s, i, ERR_EXT_POS);
                    current.BeatMarks++;
                    break;

                // 增长右侧一半时值
                case '.':
                    // '.' needs no order check of its own, because '_' and '-' refuse to follow
                    // it. Example: "1-." lasts (1 + 1) × 1.5 = 3 beats.
                    if (current is null) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (current.DotMark) throw NoteParsingException.Create(s, i, ERR_EXT_DUP);
                    current.DotMark = true;
                    break;

                #endregion

                #region Comments & Tie Marks

                // 连音符号
                case '~':
                    // The tie commits current at once, so a length mark right after '~' finds
                    // current null and throws.
                    if (current is null || i == 0) throw NoteParsingException.Create(s, i, ERR_NO_NOTE);
                    if (s[i - 1] == '~') throw NoteParsingException.Create(s, i, ERR_CONN_DUP);
                    FinishCurrentNote(); connect = i;
                    break;

                // 多段重复
                case ':':
                    // ':' is valid only as part of ":|", the end of a repeat.
                    if (i == s.Length - 1) throw NoteParsingException.Create(s, i, ERR_INV_SYM);
                    if (s[i + 1] != '|') throw NoteParsingException.Create(s, i, ERR_INV_SYM);
                    FinishCurrentNote();
                    // The section is copied into a new list first, because adding to notes while
                    // Skip enumerates it would fail. Repeated entries are the same Note objects.
                    // circle is not reset, so "|:12:|3:|" yields 1 2 1 2 3 1 2 1 2 3.
                    notes.AddRange([.. notes.Skip(circle)]);
                    break;

                // 小节线、重复起点或结束符
                case '|':
                    // A final '|' is skipped. Otherwise the next character decides: "||" ends the
                    // score, "|:" starts a repeat, and anything else is a bar line with no effect.
                    if (i == s.Length - 1) continue;
                    switch (s[i + 1])
                    {
                        // 双竖线结束乐谱
                        case '|':
                            FinishCurrentNote();
                            // Everything after "||" is ignored, even invalid characters: "12||x"
                            // gives two notes.
                            i = s.Length; // 结束整个循环
                            continue;

                        // 设置重复起点
                        case ':':
                            FinishCurrentNote();
                            // Committing first keeps the pending note before the repeat section;
                            // i++ skips the ':' so it is not read as a repeat end.
                            circle = notes.Count;
                            i++;
                            continue;
                    }
                    continue;

                #endregion

                // Any other character is an error, including a space or tab inside a note line.
                default:
                    throw NoteParsingException.Create(s, i, ERR_INV_SYM);
            }

        // Commits the last note, since no later mark has committed it.
        FinishCurrentNote();

        // 连接器不应该结尾
        if (connect >= 0) throw NoteParsingException.Create(s, s.Length - 1, ERR_CONN_END);

        // The list may be empty: "||" alone yields no notes and no error.
        return notes;
    }

    #endregion
}
