/*
 * Supplies the main window's bindable title and version text, and the constructor replaces the
 * default version string with the executing assembly's version.
 */
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows;

namespace FilterTool.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private string _title = "文本过滤工具";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private string _versionInfo = "V 1.0.0";
        public string VersionInfo
        {
            get { return _versionInfo; }
            set { SetProperty(ref _versionInfo, value); }
        }

        public MainWindowViewModel ()
        {
            // If the assembly name has no version, the null-conditional yields null and
            // VersionInfo becomes null.
            VersionInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString();
        }
    }
}
