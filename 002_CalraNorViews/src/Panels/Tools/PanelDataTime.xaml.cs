/*
 * Combines a date picker with hour, minute and second combo boxes to edit one timestamp.
 * GetDateTime joins the pieces through TimeUtil.createQueryTimeStamp. SetDateTime parses a "date
 * time" string back into both parts.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using System;
using System.Windows.Controls;

namespace CalraNor.Views.Panels.Tools
{
    /// <summary>
    /// PanelDataTime.xaml 的交互逻辑
    /// </summary>
    public partial class PanelDataTime : UserControl
    {
        public PanelDataTime()
        {
            InitializeComponent();
            // Starts on today at 00:00:00 so a freshly shown panel already yields a value.
            PickerDateTime.SelectedDate = DateTime.Today;
            initComBoBox(); 
        }

        private void initComBoBox()
        {
            // The item at index i is built from the number i, so SetTime can select by number
            // directly.
            for (int i = 0; i < 24; i++)
            {
                ComboBoxHour.Items.Add(TimeUtil.doGetTimeForTwo(i + ""));
            }
            for (int i = 0; i < 60; i++)
            {
                ComboBoxMinute.Items.Add(TimeUtil.doGetTimeForTwo(i + ""));
            }
            for (int i = 0; i < 60; i++)
            {
                ComboBoxSecond.Items.Add(TimeUtil.doGetTimeForTwo(i + ""));
            }

            ComboBoxHour.SelectedIndex = 0;
            ComboBoxMinute.SelectedIndex = 0;
            ComboBoxSecond.SelectedIndex = 0;
        }

        public void SetTime(int hour, int minute, int second)
        {

            // Hours are expected in 0-23 and minutes and seconds in 0-59, matching the item
            // counts.
            ComboBoxHour.SelectedIndex = hour;
            ComboBoxMinute.SelectedIndex = minute;
            ComboBoxSecond.SelectedIndex = second;
        }


        /// <summary>
        /// For example, year 0, mouth 0 and day -7 move the current date back one week.
        /// </summary>
        public void SetDate(int year, int mouth, int day)
        {

            // The values move the picked date, or today when none is picked.
            PickerDateTime.SelectedDate = (PickerDateTime.SelectedDate ?? DateTime.Today).AddYears(year).AddMonths(mouth).AddDays(day);
        }

        public void SetDateTime(string datetime)
        {
            try
            {
                if (!Util.IsDateSimple(datetime))
                {
                    return;
                }

                DateTime date = DateTime.Parse(datetime);
                PickerDateTime.SelectedDate = date;

                // Expects a single space before an "hh:mm:ss" time; "08:05:30" gives SetTime(8, 5,
                // 30). A missing part throws, and the catch logs it after the picker may already
                // have changed.
                string[] timeSplit = datetime.Split(' ');
                string[] timeParts = timeSplit[1].Split(':');

                SetTime(int.Parse(timeParts[0]), int.Parse(timeParts[1]), int.Parse(timeParts[2]));
            }
            catch (Exception ex)
            {
                Logger.LogError("SetDateTime", "时间设置错误：" + ex.Message);
            }
           
        }

        public string GetDateTime()
        {
            // No picked date gives an empty value, which callers take as no condition.
            if (!PickerDateTime.SelectedDate.HasValue)
            {
                return "";
            }
            string date = PickerDateTime.SelectedDate.Value.ToString();
            // The combo boxes' text is read, not their selected items.
            string hour = ComboBoxHour.Text;
            string minute = ComboBoxMinute.Text;
            string second = ComboBoxSecond.Text;

            return TimeUtil.createQueryTimeStamp(date,hour,minute,second);
        }


        
    }
}
