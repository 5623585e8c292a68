/*
 * Backs a simple message dialog: Init checks its arguments, stores the window, copies the title
 * and message into bindable properties, wires the OK command and turns the system icon picked by
 * the SPDMessageIcon value into a BitmapSource. The OK command closes the window that Init stored,
 * so OKButtonCommand stays null until Init has got past its argument check.
 */
using SyvaVel.Model;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

namespace SyvaVel.ViewModel
{
    class SPDMessageBoxViewModel : ViewModelBase
    {
        /// <summary>
        /// These properties raise no change notification, so a value assigned after a view has read
        /// it is not pushed to that view.
        /// </summary>
        public string MessageTitle { get; set; } = "";
        public string Message { get; set; } = "";
        public BitmapSource MessageIcon { get; set; }
        public ICommand OKButtonCommand { get; private set; }

        private Window mThisWindow;

        public SPDMessageBoxViewModel()
        {
        }

        ~SPDMessageBoxViewModel()
        {
        }

        /// <summary>
        /// Returns false with nothing assigned when the window, title or message is null, and false
        /// with a warning logged if building the command or icon throws; true only after all four
        /// properties are set.
        /// </summary>
        public bool Init(Window thisWindow, SPDMessageIcon icon, String title, String message)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Check Argument
            if (thisWindow == null || title == null || message == null)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid Args");
                return false;
            }

            try
            {
                mThisWindow = thisWindow;

                // Set Data
                MessageTitle = title;
                Message = message;
                // OK Button Action.
                OKButtonCommand = new DelegateCommand(OnOKButton);
                // Select Icon
                IntPtr HICON = IntPtr.Zero;
                switch (icon)
                {
                    case SPDMessageIcon.SPD_INFO:
                        HICON = SystemIcons.Information.Handle;
                        break;

                    case SPDMessageIcon.SPD_WARNING:
                        HICON = SystemIcons.Warning.Handle;
                        break;

                    case SPDMessageIcon.SPD_ERROR:
                        HICON = SystemIcons.Error.Handle;
                        break;
                    default:
                        // Any icon value not matched above falls back to the generic application
                        // icon.
                        HICON = SystemIcons.Application.Handle;
                        break;
                }
                // Int32Rect.Empty takes the whole icon rather than a sub-rectangle of it.
                MessageIcon = Imaging.CreateBitmapSourceFromHIcon(HICON, Int32Rect.Empty, null);

            }
            catch (Exception except)
            {
                Log.WARNING(GetType().Name, MethodBase.GetCurrentMethod().Name, "Warning,{0}", except.ToString());
                return false;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return true;
        }

        private void OnOKButton()
        {
            mThisWindow.Close();
        }

    }
}
