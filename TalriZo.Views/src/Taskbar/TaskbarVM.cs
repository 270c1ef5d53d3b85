using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using TalriZo.Utils;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Taskbar
{
    /// <summary>
    /// The tray icon and its menu. The shell owns the window, so it acts on the requests sent here.
    /// </summary>
    public class TaskbarVM
    {
        private readonly Subject<Unit> _openRequests = new Subject<Unit>();
        private readonly Subject<Unit> _exitRequests = new Subject<Unit>();

        public TaskbarVM()
        {
            OpenCommand = new DelegateCommand(Open);
            ExitCommand = new DelegateCommand(Exit);
        }

        public string ToolTipText => AppUtils.WindowTitle;

        /// <summary>
        /// Bound to the menu's Open item and to a double click on the icon.
        /// </summary>
        public ICommand OpenCommand { get; }

        public ICommand ExitCommand { get; }

        public IObservable<Unit> OpenRequests => _openRequests.AsObservable();

        public IObservable<Unit> ExitRequests => _exitRequests.AsObservable();

        private void Open()
        {
            Analytics.SendEvent("taskbar", "clicked_on_open");
            _openRequests.OnNext(Unit.Default);
        }

        private void Exit()
        {
            Analytics.SendEvent("taskbar", "clicked_on_exit");
            _exitRequests.OnNext(Unit.Default);
        }
    }
}
