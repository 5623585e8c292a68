using SyvaVel.Model;
using SyvaVel.ViewModel;
using System.Reflection;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// Advance.xaml の相互作用ロジック
    /// </summary>
    public partial class Advance : UserControl
    {

        /// <summary>
        /// ViewModel class
        /// </summary>
        private AdvanceViewModel mViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public Advance()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            InitializeComponent();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Initialize class.
        /// </summary>
        /// <param name="context"></param>
        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Every other method forwards to mViewModel, so Init must run first; before it they
            // throw NullReferenceException.
            mViewModel = new AdvanceViewModel(context);
            // Set DataContext To View
            this.DataContext = mViewModel;

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Call PropertyUpdate on ViewModel.
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Forwards to the view model with no extra work here.
            mViewModel.PropertyUpdate();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Call Imported on ViewModel.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mViewModel.Imported();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Check if invalid value.
        /// And set mInvalidColor to invalid element
        /// </summary>
        /// <returns></returns>
        public long CheckInvalidValue()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            long result = 0;
            // The view model's result is returned unchanged; it also marks the invalid elements.
            result = mViewModel.CheckInvalidValue();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }
        
        /// <summary>
        /// Check if Archive setting enabled change.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool IsArchiveEnabledChange(ref int status)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            bool change = false;
            // status is passed by reference, so the value set by the view model reaches the
            // caller.
            change = mViewModel.IsArchiveEnabledChange(ref status);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return change;
        }
}
}
