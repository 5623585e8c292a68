using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
namespace SyvaVel.View
{
    /// <summary>
    /// Interaction logic for Version.xaml
    /// </summary>
    public partial class Version : UserControl
    {
        /// <summary>
        /// Set only by Init. The click handler and PropertyUpdate both use it, so Init must come
        /// before either.
        /// </summary>
        private VersionViewModel mViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public Version()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="context"></param>
        public void Init(SPDContext context)
        {
            this.mViewModel = new VersionViewModel(context);
            this.DataContext = this.mViewModel;
        }

        /// <summary>
        /// Click registration button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            // The registration work is left to the view model; this control only routes the button
            // click.
            this.mViewModel.Registration();
        }

        /// <summary>
        /// Update from Device
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Refreshes the bound values from the view model after the device state changes.
            this.mViewModel.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
