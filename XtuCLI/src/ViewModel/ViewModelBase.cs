using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace XtuCLI.ViewModel
{
    //Base class for all ViewModel classes in the application.
    //It provides support for property change notifications 
    //and for closing the window through CloseWindowFlag.
    public class ViewModelBase : INotifyPropertyChanged
    {
        private bool? closeWindowFlag;

        //Raised when a property on this object has a new value.
        public event PropertyChangedEventHandler PropertyChanged;
        public bool? CloseWindowFlag
        {
            get
            {
                return closeWindowFlag;
            }

            set
            {
                closeWindowFlag = value;
                RaisePropertyChanged("CloseWindowFlag");
            }
        }
        //Closes the window by toggling CloseWindowFlag
        public virtual void CloseWindow(bool? result = true)
        {
            // Runs at Background priority, after pending UI work. The flag goes null, true, false,
            // true, so every call hands a new value to whatever watches CloseWindowFlag.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new Action(() => { CloseWindowFlag = CloseWindowFlag == null ? true : !CloseWindowFlag; }));
        }
        //Raises this object's PropertyChanged event.
        internal void RaisePropertyChanged(string prop)
        {
            // Nothing is raised while no one is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
