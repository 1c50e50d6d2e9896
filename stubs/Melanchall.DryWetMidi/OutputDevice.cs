// Melanchall.DryWetMidi 的替代品（本机的包源不提供）：MIDI 输出设备，交给 NAudio.WinMM；没有 winmm（非 Windows）时只有一个静音的替身设备
using NAudio.Midi;

namespace Melanchall.DryWetMidi.Multimedia;

public sealed class OutputDevice : IDisposable
{
    readonly int _id;
    MidiOut? _out;

    public string Name { get; }

    OutputDevice(int id, string name) { _id = id; Name = name; }

    public static IReadOnlyList<OutputDevice> GetAll()
    {
        // Any non-Windows system gets only this silent device here, while DryWetMidi also lists
        // real devices on macOS.
        if (!OperatingSystem.IsWindows()) return [new(-1, "Silent stand-in device (no winmm)")];

        List<OutputDevice> devices = [];
        for (int i = 0; i < MidiOut.NumberOfDevices; i++)
            devices.Add(new(i, MidiOut.DeviceInfo(i).ProductName));
        return devices;
    }

    public static OutputDevice GetByName(string name) =>
        GetAll().FirstOrDefault(d => d.Name == name) ?? throw new ArgumentException($"There is no MIDI output device named '{name}'.", nameof(name));

    /// <summary>
    /// 发送短消息，首次发送时打开设备；静音的替身设备丢弃消息
    /// </summary>
    internal void Send(int message)
    {
        if (OperatingSystem.IsWindows()) (_out ??= new MidiOut(_id)).Send(message);
    }

    public void Dispose()
    {
        if (OperatingSystem.IsWindows()) _out?.Dispose();
        _out = null;
    }
}
