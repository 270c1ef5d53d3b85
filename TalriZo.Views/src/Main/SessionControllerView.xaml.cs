/*
 * Forwards the slider thumb's drag start and end, and each value change, to the
 * SessionControllerVM set as DataContext. The view model uses them to pause incoming updates and
 * to send new volumes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TalriZo.Views.Main {
    /// <summary>
    ///     Interaction logic for SessionControllerView.xaml
    /// </summary>
    public partial class SessionControllerView {
        public SessionControllerVM ViewModel { get; set; }

        public SessionControllerView() {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // ViewModel is null when the DataContext is anything else, and the handlers below call
            // it without a check, so they rely on the DataContext being a SessionControllerVM.
            ViewModel = e.NewValue as SessionControllerVM;
        }

        // ReSharper disable once IdentifierTypo
        private void Thumb_OnDragStarted(object sender, DragStartedEventArgs e) {
            ViewModel.OnDragStarted();
        }

        // ReSharper disable once IdentifierTypo
        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e) {
            ViewModel.OnDragCompleted();
        }

        private void RangeBase_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            ViewModel.OnValueChanged();
        }
    }
}
