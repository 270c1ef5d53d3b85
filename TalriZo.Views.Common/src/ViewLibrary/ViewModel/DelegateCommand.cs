namespace ViewLibrary.ViewModel
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command over delegates. CanExecuteChanged is CommandManager.RequerySuggested, so WPF asks
    /// CanExecute again on input and after CommandManager.InvalidateRequerySuggested.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public DelegateCommand()
        {
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        public DelegateCommand(Action execute)
        {
            if (execute == null) throw new ArgumentNullException(nameof(execute));

            ExecuteDelegate = _ => execute();
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            ExecuteDelegate = execute ?? throw new ArgumentNullException(nameof(execute));
            CanExecuteDelegate = canExecute;
        }

        /// <summary>
        /// Null means the command can always execute.
        /// </summary>
        public Predicate<object> CanExecuteDelegate { get; set; }

        public Action<object> ExecuteDelegate { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => CanExecuteDelegate?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => ExecuteDelegate?.Invoke(parameter);
    }
}
