/*
 * Code-behind for the main window. It parses the score text into a Track, lists the notes, and
 * hands the track to the player chosen in the combo box. _track and _player are shared state: a
 * new track is opened in the current player, and a newly chosen player is opened with the last
 * track.
 */
using JMNPlayer.Kernels;
using JMNPlayer.Players;
using JTool.Dialogs;
using JTool.Media;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace JMNPlayer;

public partial class MainWindow : Window
{
    Track? _track;
    IPlayer? _player;

    public MainWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Splitting on all three newline forms keeps line indices in error messages right for any line
    /// ending. Only parse errors are caught; a failed parse leaves the previous track and list in
    /// place.
    /// </summary>
    private void Verify_Click(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrWhiteSpace(input.Text)) return;

        try
        {
            // 解析乐谱
            var track = Parser.Parse(input.Text.Split(["\r\n", "\r", "\n"], StringSplitOptions.None));

            if (track != null)
            {
                // 显示音符并指定播放器
                notes.ItemsSource = track.Notes;
                _player?.Open(track);
            }

            _track = track;
        }
        catch (NoteParsingException exc) { MessageDialog.Show(exc.Message, "Parse failed", this, MessageBoxImage.Warning); }
    }

    /// <summary>
    /// BeepPlayer returns false here, so it shows the message; MidiPlayer opens its dialog modally.
    /// </summary>
    private void Setting_Click(object sender, RoutedEventArgs e)
    {
        if (_player is null) return;
        if (!_player.OpenSetting())
            MessageDialog.Show("No setting.", ">.O", this, MessageBoxImage.Information);
    }

    private void Play_Click(object sender, RoutedEventArgs e)
    {
        // 如果播放器为空就直接返回
        if (_player == null) return;

        // 播放中就停止
        else if (_player.IsPlaying) _player.Stop();

        // 停止中就播放
        else _player.Play();
    }

    /// <summary>
    /// Content "MIDI" selects MidiPlayer and any other string selects BeepPlayer. Detaching the
    /// handler stops the old player's events from reaching this window.
    /// </summary>
    private void Player_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // 获取播放器类型名
        if (player.SelectedItem is not ComboBoxItem item || item.Content is not string name)
            return;

        // 取消挂载旧播放器
        _player?.NotePlayed -= Player_NotePlayed;

        // 覆写播放器
        _player = name == "MIDI" ? new MidiPlayer() : new BeepPlayer();
        _player.NotePlayed += Player_NotePlayed;

        // 再次附加上乐谱
        if (_track != null)
            _player.Open(_track);
    }

    /// <summary>
    /// Players raise this on their own thread, and Index may refer to a track that is no longer
    /// listed, so it is range-checked before the UI thread is used.
    /// </summary>
    private void Player_NotePlayed(object? sender, PlayedNoteEventArgs e)
    {
        // 禁止选择越界的音符
        if (e.Index < 0 || e.Index >= notes.Items.Count) return;

        // 从主窗口线程调用，避免线程冲突
        try
        {
            Dispatcher.Invoke(() =>
            {
                notes.SelectedIndex = e.Index;
                notes.ScrollIntoView(notes.Items[e.Index]);
            });
        }
        catch { }
    }

    private void Help_Click(object sender, RoutedEventArgs e) =>
        Process.Start(new ProcessStartInfo("cmd", "/c start Note.pdf") { UseShellExecute = false, CreateNoWindow = true });

    private void About_Click(object sender, RoutedEventArgs e) =>
        AboutDialog.ShowDialog(this, null, "https://studio.example");
}
