// Stand-in for Prism's Prism.Commands.DelegateCommand (Prism is not served by the package registry).
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Command that runs an action; it has no execute condition, so it can always run.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

#pragma warning disable CS0067 // without a condition the state never changes, so it is never raised
        public event EventHandler CanExecuteChanged;
#pragma warning restore CS0067

        public void Execute()
        {
            _executeMethod();
        }

        bool ICommand.CanExecute(object parameter)
        {
            // No execute condition was given.
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }
}
