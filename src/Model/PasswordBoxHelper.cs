/*
 * Makes a PasswordBox's password bindable by mirroring it into an attached Password property
 * registered for two-way binding. Setting Password from a binding writes it into the box and turns
 * on IsAttached. IsAttached subscribes to the box's PasswordChanged event, and that handler copies
 * typed text back into Password. An equality check stops the two directions from echoing each
 * other endlessly.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyvaVel.Model
{
    /// <summary>
    /// バインディング可能なパスワードボックス
    /// </summary>
    public class PasswordBoxHelper : DependencyObject
    {
        /// <summary>
        /// The change callback runs only when the value actually changes, so setting true again
        /// does not subscribe the handler a second time.
        /// </summary>
        public static readonly DependencyProperty IsAttachedProperty =
            DependencyProperty.RegisterAttached("IsAttached", typeof(bool), typeof(PasswordBoxHelper), new FrameworkPropertyMetadata(false, IsAttachedProperty_Changed));

        public static bool GetIsAttached(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsAttachedProperty);
        }

        public static void SetIsAttached(DependencyObject dp, bool value)
        {
            dp.SetValue(IsAttachedProperty, value);
        }



        /// <summary>
        /// The default is only the property's starting value and is never pushed into the box. The
        /// callback fires only when a new value differs from the current one.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxHelper), new FrameworkPropertyMetadata("デフォルト値", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, PasswordProperty_Changed));


        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static void IsAttachedProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The target must be a PasswordBox; the as-cast gives null for any other element.
            var box = sender as PasswordBox;
            var newValue = (bool)e.NewValue;
            if (newValue)
            {
                // attach the password changed event
                box.PasswordChanged += PasswordBox_PasswordChanged;
            }
            else
            {
                // detach the password changed event
                box.PasswordChanged -= PasswordBox_PasswordChanged;
            }
        }

        private static void PasswordProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var box = sender as PasswordBox;

            // ensure the property get's set on the PasswordBox
            if (!GetIsAttached(box))
            {
                SetIsAttached(box, true);
            }

            var newPassword = (string)e.NewValue;

            // update only if the new value is different from the password.
            if (box.Password != newPassword)
            {
                box.Password = newPassword;
            }
        }

        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            // setting this property will update the ViewModel if it's bound via PasswordProperty.
            // this results in the PasswordProperty_Changed event firing.
            PasswordBoxHelper.SetPassword(passwordBox, passwordBox.Password);
        }
    }
}
