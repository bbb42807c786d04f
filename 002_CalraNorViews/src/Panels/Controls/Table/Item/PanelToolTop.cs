/*
 * Builds a table toolbar whose image buttons forward clicks to a TableDataManager. Register stores
 * the manager, then creates the buttons for the chosen mode. The refresh button is always added,
 * and the add button only in the add mode. The add handler opens a new add panel in the
 * application's main window.
 */
using CalraNor.Common.Utils;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CalraNor.Views.Panels.Controls.Table.Item
{
    /// <summary>
    /// PanelToolTop.xaml 的交互逻辑
    /// </summary>
    public partial class PanelToolTop : UserControl
    {
        /// <summary>
        /// Set by Register; the click handlers call through it, so Register must run before the
        /// buttons are used.
        /// </summary>
        private Manager.TableDataManager manage = null;

        /// <summary>
        /// Mode values passed to Register to choose which buttons appear.
        /// </summary>
        public const int QUERY_REFRESH = 0;
        public const int QUERY_ADD_REFRESH = 1;

        public PanelToolTop()
        {
            InitializeComponent();
        }
        
        public void CreateButton(string imageName,string value, RoutedEventHandler handler)
        {
            var button = new Tools.PanelImageButton(imageName, value, handler);
            this.SpButtonList.Children.Add(button);
        }

        /// <summary>
        /// Each call adds buttons again without clearing SpButtonList, so a second call duplicates
        /// the toolbar.
        /// </summary>
        public void Register(Manager.TableDataManager manage,int mode)
        {
            this.manage = manage;
            this.SetViewTools(mode);
            
        }

        private void BtnQueryItem_Click(object sender, RoutedEventArgs e)
        {
            manage.DoQueryItem();
        }

        private void BtnAddNewItem_Click(object sender, RoutedEventArgs e)
        {
            var main = RenbeviaParams.Instance.AppMainWindow;
            // Without a main window, the click does nothing.
            if(main != null)
            {
                var control = new PanelControlAdd(manage);
                // Registered under its name first; the main window then loads the panel by that
                // same name.
                Common.WindowManage.Instance.AddControl(control.GetName(), control, true);
                main.LoadNewPanelControl(control.GetName(), control.GetHeader(),true, false, false);
            }          
            
        }   
        private void BtnRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            manage.RefreshAll();
            
        }
        private void BtnClearItems_Click(object sender, RoutedEventArgs e)
        {
            manage.DoClearItems();
        }

        private void SetViewTools(int mode)
        {
            this.CreateButton("button_reload.png", LanguagesHelper.GetString("TableRefresh", "刷新"),this.BtnRefreshItems_Click);
            // Mode 0 leaves only refresh; mode 1 adds the add button after it; any other value
            // also leaves only refresh.
            switch (mode)
            {
                case QUERY_REFRESH:
                    break;
                case QUERY_ADD_REFRESH:
                    this.CreateButton("button_add.png", LanguagesHelper.GetString("TableAdd", "添加"), this.BtnAddNewItem_Click);
                    break;               
            }
        }
    }
}
