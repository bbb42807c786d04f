// Stand-in for Prism's Prism.Commands.DelegateCommand<T> (Prism is not served by the package registry).
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Command that passes its parameter, cast to T, to an action.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

#pragma warning disable CS0067 // without a condition the state never changes, so it is never raised
        public event EventHandler CanExecuteChanged;
#pragma warning restore CS0067

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return parameter == null || parameter is T;
        }

        void ICommand.Execute(object parameter)
        {
            Execute((T)parameter);
        }
    }
}
