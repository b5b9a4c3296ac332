/*
 * Checks two MVVM pieces: RaisePropertyChanged called with no argument from a setter reports that
 * setter's property name, here Name, exactly once; and a RelayCommand built from an action can
 * execute and runs that action once per Execute.
 */
using System.Collections.Generic;
using Xunit;
using ZensaLix.AiMVVM.Command;
using ZensaLix.AiMVVM.ViewModel;

namespace WinSorting.Tests
{
	public class MvvmTests
	{
		private class NameViewModel : ViewModelBase
		{
			private string _name;
			public string Name
			{
				get { return _name; }
				set { _name = value; RaisePropertyChanged(); }
			}
		}

		[Fact]
		public void PropertyChangeReachesSubscriberUnderThePropertyName()
		{
			var viewModel = new NameViewModel();
			var names = new List<string>();
			viewModel.PropertyChanged += (s, e) => names.Add(e.PropertyName);
			viewModel.Name = "admin";
			Assert.Equal(new[] { "Name" }, names);
		}

		[Fact]
		public void RelayCommandRunsTheViewModelsAction()
		{
			int runs = 0;
			var command = new RelayCommand(() => runs++);
			Assert.True(command.CanExecute(null));
			command.Execute(null);
			Assert.Equal(1, runs);
		}
	}
}
