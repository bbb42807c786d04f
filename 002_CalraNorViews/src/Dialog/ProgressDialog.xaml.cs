/*
 * Code-behind for a progress dialog whose value, status text and title are read and set through
 * three properties, backed by a Progress data context and two labels.
 */
using CalraNor.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : UserControl
    {
        private Progress pro;
        public double ProgressValue
        {
            get
            {
                return pro.Value;    
            }
            set
            {
                pro.Value = value;
            }
        }
        public string ProgressText
        {
            get
            {
                // Throws NullReferenceException while the label has no content, so set
                // ProgressText before reading it.
                return this.progress.Content.ToString();
            }
            set
            {
                this.progress.Content = value;
            }
        }

        public string ProgressTitle
        {
            get
            {
                return this.title.Content.ToString();
            }
            set
            {
                this.title.Content = value;
            }
        }

        public ProgressDialog()
        {
            InitializeComponent();
            // The same Progress instance is both the DataContext and the pro field, so
            // ProgressValue changes the object the data context holds.
            this.DataContext = new Progress();
            pro = this.DataContext as Progress;
        }
    }
}
