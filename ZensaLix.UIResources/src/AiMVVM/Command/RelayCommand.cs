/*
 * Wraps a parameterless action as an always-enabled ICommand.
 */
using System;
using System.Windows.Input;

namespace ZensaLix.AiMVVM.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            // A null action is refused here, so Execute can call it with no check; the exception
            // names the parameter "execute".
            this.execute = execute ?? throw new ArgumentNullException("execute");
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The parameter is ignored and the answer is always true, so controls bound to this
        /// command stay enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The command parameter is dropped because the action takes no arguments.
            execute();
        }
    }
}
