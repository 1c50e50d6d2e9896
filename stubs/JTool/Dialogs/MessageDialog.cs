// 作者未公开的 JTool 库的替身：模态消息框
using System.Windows;

namespace JTool.Dialogs;

public static class MessageDialog
{
    public static void Show(string message, string title, Window owner, MessageBoxImage image) =>
        MessageBox.Show(owner, message, title, MessageBoxButton.OK, image);
}
