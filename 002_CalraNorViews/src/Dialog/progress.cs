/*
 * Holds a minimum, a maximum and a current value for a progress display. Every setter raises
 * PropertyChanged with the property's name, so bound controls refresh. The values start as 0 to
 * 100 with the current value at 0. Setters do not clamp Value to the range or compare Minnum with
 * Maxnum.
 */
using System.ComponentModel;

namespace CalraNor.Views.Dialog
{
    class Progress : INotifyPropertyChanged
    {
        private double minnum = 0;
        private double maxnum = 100;
        private double value = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        public double Minnum { 
            get { return this.minnum; }
            set
            {
                this.minnum = value;
                RaisePropertyChanged("Minnum");
            }    
        
        }
        public double Maxnum
        {
            get { return this.maxnum; }
            set
            {
                this.maxnum = value;
                RaisePropertyChanged("Maxnum");
            }

        }
        public double Value
        {
            get { return this.value; }
            set
            {
                this.value = value;
                RaisePropertyChanged("Value");
            }

        }

        private void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
