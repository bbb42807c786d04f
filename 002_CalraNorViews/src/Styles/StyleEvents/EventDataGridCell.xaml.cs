/*
 * Handles the Copy entry of a data grid cell's context menu, from the code-behind of a resource
 * dictionary. The handler walks from the clicked MenuItem to its ContextMenu, then to the
 * TextBlock the menu was opened on, then to the DataGridCell whose template holds that TextBlock.
 * It copies the cell's text to the clipboard. Any step that fails shows a prompt and stops the
 * handler.
 */
using CalraNor.Common.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace CalraNor.Views.Styles.StyleEvents
{
    public partial class EventDataGridCell : ResourceDictionary
    {

        private void TbMenuCopy_Click(object sender, RoutedEventArgs e)
        {
            //获取到点击的右键菜单
            MenuItem menu = sender as MenuItem;
            if (menu == null)
            {
                Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyFailed", "复制失败"));
                return;
            }
            //根据这个右键菜单对象获取到该菜单绑定的dataGridCell这个单元格对象
            UIElement element = ContextMenuService.GetPlacementTarget(LogicalTreeHelper.GetParent(menu));
            if (element == null)
            {
                Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyFailed", "复制失败"));
                return;
            }
            //根据这个右键菜单对象获取到该菜单绑定的TextBlock这个文本对象
            TextBlock lab = element as TextBlock;
            //根据这个文本对象获取到它的模板父容器，即所在的单元格
            DataGridCell cell = lab.TemplatedParent as DataGridCell;
            if (cell == null)
            {
                Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyFailed", "复制失败"));
                return;
            }
            //往剪贴板设置文本框中的内容
            try
            {
                // Plain text cells hold a TextBlock. Templated cells hold a ContentPresenter whose
                // first binding must target a Run; any other content gets the CopyTypeFailed
                // prompt.
                if (cell.Content is TextBlock)
                {
                    TextBlock textBlock = cell.Content as TextBlock;
                    Clipboard.SetDataObject(textBlock.Text);
                }
                else if (cell.Content is ContentPresenter)
                {
                    ContentPresenter presenter = cell.Content as ContentPresenter;
                    // A missing BindingGroup or an empty expression list throws here, and the
                    // catch below turns that into the CopyFailed prompt.
                    BindingExpressionBase expression = presenter.BindingGroup.BindingExpressions[0];
                    if(expression == null)
                    {
                        Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyFailed", "复制失败"));
                        return;
                    }
                    if (expression.Target is Run)
                    {
                        Run run = expression.Target as Run;
                        Clipboard.SetDataObject(run.Text);
                    }
                    else
                    {
                        Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyTypeFailed", "非可复制格式"));
                    }
                }
                else
                {
                    Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyTypeFailed", "非可复制格式"));
                }
            }
            catch (Exception)
            {
                Items.DialogTools.ShowPromptDialog(LanguagesHelper.GetString("CopyFailed", "复制失败"));
            }
        }

    }
}
