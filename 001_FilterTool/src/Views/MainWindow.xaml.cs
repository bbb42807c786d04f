/*
 * The main window takes its view model from the container and sets it as the binding source once
 * the XAML is loaded.
 */
using FilterTool.ViewModels;
using System.Windows;

namespace FilterTool.Views
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow (MainWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
