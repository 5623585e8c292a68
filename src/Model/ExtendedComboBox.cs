/*
 * A ComboBox that swallows its first selection change. Until IsChangeSelction is true, base
 * handling is skipped, so SelectionChanged is not raised, and the item at SelectedIndex is
 * selected again from ItemsSource.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace SyvaVel.Model
{
    // TabItem 내　OnSelectionChange　이벤트　사용하기　위해　ComboBox에서　확장을　0 번째 자의　비중　변경　안　경우
    public class ExtendedComboBox : ComboBox
    {
        /// <summary>
        /// Defaults to false, so a newly created box suppresses its first change.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsChangeSelctionProperty =
            System.Windows.DependencyProperty.Register("IsChangeSelction", typeof(bool), typeof(ExtendedComboBox), new System.Windows.PropertyMetadata(false));

        public bool IsChangeSelction
        {
            get { return (bool)GetValue(IsChangeSelctionProperty); }
            set { SetValue(IsChangeSelctionProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (IsChangeSelction)
            {
                base.OnSelectionChanged(e);
            }
            else
            {
                // ItemsSource must be an ObservableCollection<ViewContent> and SelectedIndex must
                // lie within it, or the cast or ElementAt throws. The flag is set last, so every
                // later change reaches base.OnSelectionChanged.
                e.Handled = true;
                ObservableCollection<ViewContent> items = (ObservableCollection<ViewContent>)ItemsSource;
                SelectedItem = items.ElementAt(SelectedIndex);
                IsChangeSelction = true;
            }
        }
    }
}
