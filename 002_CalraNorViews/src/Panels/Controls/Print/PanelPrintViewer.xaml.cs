/*
 * Shows data in a print viewer. The constructor builds a FlowDocument through PrintHelper right
 * away. LoadXps runs later at application-idle priority: it converts that document to in-memory
 * XPS and puts the fixed page sequence into DVPrint.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CalraNor.Views.Panels.Controls.Print.Render;

namespace CalraNor.Views.Panels.Controls.Print
{
    /// <summary>
    /// PanelPrintViewer.xaml 的交互逻辑
    /// </summary>
    public partial class PanelPrintViewer : UserControl
    {
        delegate void LoadXpsMethod();
        readonly object m_data;
        readonly System.Windows.Documents.FlowDocument m_doc;

        public PanelPrintViewer(object data, IDocumentRenderer renderer = null)
        {
            this.InitializeComponent();

            m_data = data;
            m_doc = PrintHelper.LoadDocumentAndRender(data, renderer);

            // BeginInvoke returns at once, so pagination waits until the dispatcher is idle
            // instead of running inside the constructor.
            this.Dispatcher.BeginInvoke(new LoadXpsMethod(this.LoadXps), DispatcherPriority.ApplicationIdle);
        }

        public void LoadXps()
        {
            System.Windows.Xps.Packaging.XpsDocument doc = PrintHelper.CreateDocument(m_doc);
            this.DVPrint.Document = doc.GetFixedDocumentSequence();
            doc.Close();
        }
    }
}
