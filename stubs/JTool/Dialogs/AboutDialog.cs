// 作者未公开的 JTool 库的替身：模态的关于对话框
using System.Reflection;
using System.Windows;

namespace JTool.Dialogs;

public static class AboutDialog
{
    public static void ShowDialog(Window owner, string? description, string url)
    {
        // 程序名与版本取自入口程序集
        var name = Assembly.GetEntryAssembly()?.GetName();
        var text = description is null ? url : $"{description}\n\n{url}";
        MessageBox.Show(owner, $"{name?.Name} {name?.Version}\n\n{text}", $"About {name?.Name}", MessageBoxButton.OK, MessageBoxImage.Information);
    }
}
