/*
 * A plain holder for one settable display-name string, with no behavior of its own.
 */
using System.Windows.Controls;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{
    internal class PrintPageRangeViewContent
    {
        public string DisplayName { get; set; }
    }
}
