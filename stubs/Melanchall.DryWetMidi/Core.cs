// Melanchall.DryWetMidi 的替代品（本机的包源不提供）：MIDI 事件、音轨与文件
using Melanchall.DryWetMidi.Common;

namespace Melanchall.DryWetMidi.Core;

/// <summary>
/// A negative DeltaTime is accepted here, while DryWetMidi's setter throws.
/// </summary>
public abstract class MidiEvent
{
    /// <summary>
    /// 距上一个事件的 tick 数
    /// </summary>
    public long DeltaTime { get; set; }
}

public class SetTempoEvent(long microsecondsPerQuarterNote) : MidiEvent
{
    internal long MicrosecondsPerQuarterNote { get; } = microsecondsPerQuarterNote;
}

/// <summary>
/// 通道事件，发给设备的是短消息：状态字节 | 通道、数据 1、数据 2
/// </summary>
public abstract class ChannelEvent(int status, byte data1, byte data2) : MidiEvent
{
    public FourBitNumber Channel { get; set; }

    internal int Message => status | Channel.Value | data1 << 8 | data2 << 16;
}

public class ProgramChangeEvent(SevenBitNumber program) : ChannelEvent(0xC0, program.Value, 0);

public class NoteOnEvent(SevenBitNumber noteNumber, SevenBitNumber velocity) : ChannelEvent(0x90, noteNumber.Value, velocity.Value);

public class NoteOffEvent(SevenBitNumber noteNumber, SevenBitNumber velocity) : ChannelEvent(0x80, noteNumber.Value, velocity.Value);

public class TrackChunk
{
    public List<MidiEvent> Events { get; } = [];
}

public class TicksPerQuarterNoteTimeDivision(short ticksPerQuarterNote)
{
    internal short TicksPerQuarterNote { get; } = ticksPerQuarterNote;
}

public class MidiFile(params TrackChunk[] chunks)
{
    internal TrackChunk[] Chunks { get; } = chunks;

    public TicksPerQuarterNoteTimeDivision TimeDivision { get; set; } = new(96);
}
