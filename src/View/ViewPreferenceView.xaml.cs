/*
 * Code-behind for the viewer-preference user control: the constructor only loads the XAML layout
 * through InitializeComponent, between START and END trace entries, and adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;
using SyvaVel.Model;
using SPDUILib.PrintTicket;

namespace SyvaVel.View
{
    /// <summary>
    /// ViewPreferenceView.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewPreferenceView : UserControl
    {
        public ViewPreferenceView()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            InitializeComponent();
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
