/*
 * Binds a user control to a LayoutPreviewViewModel that Init creates from the SPDContext, and
 * forwards two calls to it: a property refresh and the control's size. PropertyUpdate here
 * refreshes only the view model itself, with no child-view step, and the control exposes no
 * print-ticket event. Init must run before either call.
 */
using System.Windows.Controls;

using SyvaVel.Model;
using SyvaVel.ViewModel;


namespace SyvaVel.View
{
    /// <summary>
    /// LayoutPreview.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class LayoutPreview : UserControl
    {
        private LayoutPreviewViewModel mViewModel;

        public LayoutPreview()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            mViewModel = new LayoutPreviewViewModel(context);
            this.DataContext = mViewModel;

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            mViewModel.PropertyUpdate();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        public void NotifyLayoutPreviewControlSize(double width, double height)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // Width and height are passed through as given, with no check here for zero or
            // negative values.
            mViewModel.NotifyLayoutPreviewControlSize(width, height);

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
