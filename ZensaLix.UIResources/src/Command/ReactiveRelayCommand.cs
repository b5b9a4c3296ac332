/*
 * Wraps an action as a WPF ICommand and also pushes each run's parameter into an observable, so
 * code can bind the command and subscribe to its runs. Execute calls the action first, so if the
 * action throws, Executed sees nothing for that run. With no predicate the command is always
 * enabled, and CanExecuteChanged forwards handlers to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;
using System.Reactive.Subjects;

namespace ZensaLix.UIResources.Command
{
    public class ReactiveRelayCommand : ICommand
    {
        private readonly Subject<object> executed = new Subject<object>();
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public ReactiveRelayCommand(Action<object> execute) : this(execute, null) { }

        public ReactiveRelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            execute(parameter);
            executed.OnNext(parameter);
        }

        public IObservable<object> Executed { get { return executed; } }
    }
}
