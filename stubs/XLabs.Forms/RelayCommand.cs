// Stand-in for XLabs' RelayCommand (XLabs.Core, not served here): an ICommand that runs its
// action with the command parameter and can always execute.
using System;
using System.Windows.Input;

namespace XLabs
{
	public class RelayCommand<T> : ICommand
	{
		readonly Action<T> execute;

		public RelayCommand(Action<T> execute)
		{
			this.execute = execute;
		}

		public event EventHandler CanExecuteChanged { add { } remove { } }

		public bool CanExecute(object parameter) => true;

		public void Execute(object parameter) => execute((T)parameter);
	}
}
