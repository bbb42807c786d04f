/*
 * Shows one FTP file entry as an icon next to its name, and keeps the path, name and icon given to
 * the constructor so callers can read them back through the getters.
 */
using CalraNor.Common.Utils;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace CalraNor.Views.Items
{
    /// <summary>
    /// Interaction logic for FtpFileItem.xaml
    /// </summary>
    public partial class FtpFileItem : UserControl
    {
        private string filePath;
        private string fileName;
        private BitmapImage fileIcon;
        private FtpFileItem parent;
        private List<FtpFileItem> childrens;

        public FtpFileItem(string name, string path, BitmapImage icon)
        {
            InitializeComponent();
            fileName = name;
            filePath = path;
            fileIcon = icon;
            Init();
        }

        private void Init()
        {
            // When the icon is null or Util.IsNull holds for the name, nothing is displayed, yet
            // the fields stay stored and the getters still return them.
            if (fileIcon == null || Util.IsNull(fileName))
            {
                return;
            }
            ImgFileIcon.Source = fileIcon;
            TbFileName.Text = fileName;
        }

        public string GetPath()
        {
            return filePath;
        }

        public string GetName()
        {
            return fileName;
        }
        public BitmapImage GetIcon()
        {
            return fileIcon;
        }

        public FtpFileItem GetParent()
        {
            return parent;
        }

        public List<FtpFileItem> GetChildrens()
        {
            return childrens;
        }
    }
}
