// Melanchall.DryWetMidi 的替代品（本机的包源不提供）：7 位与 4 位的数
namespace Melanchall.DryWetMidi.Common;

/// <summary>
/// Bytes above 127 pass unchecked here, whereas DryWetMidi throws.
/// </summary>
public readonly struct SevenBitNumber(byte value)
{
    internal byte Value { get; } = value;

    public static explicit operator SevenBitNumber(byte value) => new(value);
}

public readonly struct FourBitNumber(byte value)
{
    internal byte Value { get; } = value;

    public static explicit operator FourBitNumber(byte value) => new(value);
}
