/*
 * Decides whether a car with a given ID and status passes the filter the user entered in this
 * panel. GetFilter reads the ID text box and the type combo box through UpdateOtherTask. That
 * method moves to the UI thread when needed and stores what it read in two public fields.
 * GetFilter then parses the ID condition as a range, a comma list or a single number. Under other
 * keys, UpdateOtherTask writes text or content into a given control.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Utils;
using CalraNor.Views.Panels.ControlTool;

namespace CalraNor.Views.Panels.DefaultControl
{
    /// <summary>
    /// DefaultServerInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class DefaultServerInfoControl : UserControl,IServerInfo
    {
        /// <summary>
        /// Keys for UpdateOtherTask. The first two read a control into a field; the rest write
        /// value into the control.
        /// </summary>
        public const string TASK_DO_UPDATE_TEXTBLOCK_NAME = "DoUpdateTextBlock";
        public const string TASK_DO_UPDATE_COMBOBOX_NAME = "DoUpdateComboBox";
        public const string TASK_DO_UPDATE_TEXTBOX_NAME = "UpdateTextBox";
        public const string TASK_DO_UPDATE_BUTTON_CONTENT_NAME = "UpdateButtonContent";
        public const string TASK_DO_UPDATE_LOBEL_CONTENT_NAME = "UpdateLabelContent";
        /// <summary>
        /// Set by UpdateOtherTask on the UI thread and returned by the getters on the caller's
        /// thread.
        /// </summary>
        public string txtCarIdByCondition = "";
        public string comboxCarTypeByCondition = "";
        private delegate void DelUpdateOtherTask(UIElement ui, string key, string value);
        private DelUpdateOtherTask task = null;
        public DefaultServerInfoControl()
        {             
            InitializeComponent();
            task = new DelUpdateOtherTask(UpdateOtherTask);
        }
        public void UpdateOtherTask(UIElement ui, string key, string value)
        {
            if (key == null) return;
            if (!this.CheckAccess())
            {
                // Invoke blocks, so a getter called off the UI thread still returns the freshly
                // read field.
                this.Dispatcher.Invoke(task, new Object[] { ui, key, value });
            }
            else
            {
                switch (key)
                {
                   
                    case TASK_DO_UPDATE_TEXTBLOCK_NAME:
                        // This reads from the control rather than writing to it, and it expects a
                        // TextBox.
                        txtCarIdByCondition = ((TextBox)ui).Text;
                        break;
                    case TASK_DO_UPDATE_COMBOBOX_NAME:
                        comboxCarTypeByCondition = ((ComboBox)ui).SelectionBoxItem.ToString();
                        break;
                    case TASK_DO_UPDATE_TEXTBOX_NAME:
                        ((TextBox)ui).Text = value;
                        break;
                    case TASK_DO_UPDATE_BUTTON_CONTENT_NAME:
                        ((Button)ui).Content = value;
                        break;
                    case TASK_DO_UPDATE_LOBEL_CONTENT_NAME:
                        ((Label)ui).Content = value;
                        break;

                }
            }
        }


        public string GetCarIdByCondition()
        {
            UpdateOtherTask(this.TxtShowByCondition, TASK_DO_UPDATE_TEXTBLOCK_NAME, null);
            return txtCarIdByCondition;
        }


        public string GetCarTypeByCondition()
        {
            UpdateOtherTask(this.ComboBoxShowByCondition, TASK_DO_UPDATE_COMBOBOX_NAME, null);
            return comboxCarTypeByCondition;
        }


        /// <summary>
        /// Returns whether the car passes. An ID that Util.IsNull flags always passes, and a status
        /// it flags counts as "all".
        /// </summary>
        public bool GetFilter(string currentCarId, string currentCarStatus)
        {
            bool noCarIdCondition = true;
            int carIdMin = 0;
            int carIdMax = 0;
            int carIdValue = 0;
            bool isContainSpecCarId = false;
            string carIdByCondition = GetCarIdByCondition();
            string carTypeByCondition = GetCarTypeByCondition();
            if (Util.IsNull(currentCarId)) return true;
            if (Util.IsNull(currentCarStatus)) currentCarStatus = "all";

            if (!Util.IsNull(carIdByCondition))
            {
                try
                {
                    // Examples: "10-20" means a range from 10 to 20, "3,7" passes only IDs written
                    // exactly as listed, and "5" is the range 5 to 5.
                    if (carIdByCondition.Contains("-"))
                    {
                        string[] carIdMinAndMax = carIdByCondition.Split('-');
                        carIdMin = Int32.Parse(carIdMinAndMax[0]);
                        carIdMax = Int32.Parse(carIdMinAndMax[1]);
                    }
                    else if (carIdByCondition.Contains(","))
                    {
                        string[] specCarId = carIdByCondition.Split(',');
                        isContainSpecCarId = specCarId.Contains(currentCarId);
                    }
                    else
                    {
                        carIdMin = carIdMax = Int32.Parse(carIdByCondition);
                    }
                    // If the condition or the car ID fails to parse, noCarIdCondition stays true,
                    // the error is logged, and the ID test is passed.
                    carIdValue = Int32.Parse(currentCarId);
                    noCarIdCondition = false;
                }
                catch (Exception e)
                {
                    CalraNor.Common.Log.Logger.LogError(null, "Catch an exception : " + e.Message);
                }
            }

            // Example: with the condition "10-20" and type "all", car 15 passes and car 25 fails.
            // The type must be "all" or equal the car's status exactly.
            if ((noCarIdCondition || isContainSpecCarId || (carIdMin <= carIdValue && carIdMax >= carIdValue))
                && (carTypeByCondition.Equals("all") || currentCarStatus.Equals(carTypeByCondition)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
