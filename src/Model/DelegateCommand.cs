/*
 * Wraps an Action and a Func<bool> as a WPF ICommand. Execute and CanExecute both ignore the
 * command parameter.
 */
using System;
using System.Windows.Input;

namespace SyvaVel.Model
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Chains to the two-argument constructor with a predicate that always returns true, so
        /// this command is always enabled.
        /// </summary>
        public DelegateCommand(Action execute) : this(execute, () => true)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public void Execute(object parameter)
        {
            _execute();
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute();
        }
    }
}
