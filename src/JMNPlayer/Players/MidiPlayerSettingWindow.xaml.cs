/*
 * Settings dialog that edits a MidiPlayer in place. It lists the output device names and the
 * Instruments names, preselects the player's current values, and writes each new selection
 * straight back to the player's properties. A changed instrument applies only at the player's next
 * Open.
 */
using JMNPlayer.Kernels;
using Melanchall.DryWetMidi.Multimedia;
using System.Windows;
using System.Windows.Controls;

namespace JMNPlayer.Players;

/// <summary>
/// MidiPlayerSettingWindow.xaml 的交互逻辑
/// </summary>
public partial class MidiPlayerSettingWindow : Window
{
    readonly MidiPlayer PLAYER;
    
    public MidiPlayerSettingWindow(MidiPlayer player)
    {
        PLAYER = player;
        InitializeComponent();
        InitializeComboBox();
    }

    void InitializeComboBox()
    {
        // 填充第一个栏位
        foreach (var i in OutputDevice.GetAll())
            device.Items.Add(i.Name);

        // 默认的 GS 无效就选择第一个
        if (device.Items.Contains(PLAYER.MidiDevice))
            device.Text = PLAYER.MidiDevice;
        else device.SelectedIndex = 0;

        // 填充第二个栏位
        foreach (var i in Enum.GetNames(typeof(Instruments)))
            instrument.Items.Add(i);

        // 默认乐器无效就选择第一个
        if (instrument.Items.Contains(PLAYER.DefaultInstrument.ToString()))
            instrument.Text = PLAYER.DefaultInstrument.ToString();
        else instrument.SelectedIndex = 0;
    }

    private void Device_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (device.SelectedItem is string t)
            PLAYER.MidiDevice = t;
    }

    private void Instrument_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (instrument.SelectedItem is string t)
            PLAYER.DefaultInstrument = Enum.Parse<Instruments>(t);
    }
}
