/*
 * Provides the INotifyPropertyChanged base for the view models: one property can be announced by
 * name, or every public property at once through reflection.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public ViewModelBase()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, CallerMemberName supplies the calling member's name. With no
        /// subscribers, the event is not raised.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Reflects over the runtime type, so a derived class gets a change notice for each of its
        /// public properties, inherited ones included.
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            System.Reflection.PropertyInfo[] info = GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo pi in info)
            {
                OnPropertyChanged(pi.Name);
            }
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
