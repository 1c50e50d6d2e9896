/*
 * Holds one parsed score: title, author, tempo (default 120 BPM), an optional instrument and the
 * note list. The indexer returns null instead of throwing outside the list.
 */
using System.Collections.Generic;

namespace JMNPlayer.Kernels;

public class Track
{
    public string? Title { get; set; }
    public string? Author { get; set; }
    public int Bpm { get; set; } = 120;

    /// <summary>
    /// 自定义的乐器编号，null 时代表继承播放器的默认值
    /// </summary>
    public Instruments? Instrument { get; set; }

    public List<Note> Notes { get; set; } = [];

    public Note? this[int index]
    {
        get
        {
            if (index < 0 || index >= Notes.Count) return null;
            return Notes[index];
        }
    }
}
