/*
 * Hosts the conflict list panel, whose logic lives in a ConflictListViewModel; each public method
 * logs entry and exit and forwards to that view model. Init must run first, since mViewModel is
 * null until then and PropertyUpdate or SetConflictFlag would throw a NullReferenceException.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using SPDUILib.PrintTicket;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// ConflictList.xaml の相互作用ロジック
    /// </summary>
    public partial class ConflictList : UserControl
    {
        /// <summary>
        /// ViewModel class
        /// </summary>
        private ConflictListViewModel mViewModel;

        /// <summary>
        /// Constructor class.
        /// </summary>
        public ConflictList()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            InitializeComponent();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="context"></param>
        /// <param name="manageSettingList"></param>
        public void Init(SPDContext context, HashSet<SettingIdentifier> manageSettingList)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The set of setting identifiers is handed to the view model as given, together with
            // the shared context.
            mViewModel = new ConflictListViewModel(context, manageSettingList);
            // Set DataContext To View.
            this.DataContext = mViewModel;

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Call PropertyUpdate on ViewModel.
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mViewModel.PropertyUpdate();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Call SetConflictFlag on ViewModel.
        /// </summary>
        /// <param name="conflictFlag"></param>
        public void SetConflictFlag(long conflictFlag)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The flag is passed through unchanged; it is a long, the same type that BaseSetting's
            // OnEventChangedPrintTicket carries to its handlers.
            mViewModel.SetConflictFlag(conflictFlag);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
