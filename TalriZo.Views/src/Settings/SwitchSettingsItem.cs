/*
 * Base for on/off settings rows. IsEnabled starts false and becomes true only through
 * ChangeIsCheckedValue, so a switch stays disabled until its subclass pushes a first known state.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using TalriZo.Views.Common;
using Caliburn.Micro;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Settings
{
  public abstract class SwitchSettingsItem : PropertyChangedBase
  {
    public virtual string Tooltip { get; }
    public ObservableValue<bool> IsChecked { get; } = new ObservableValue<bool>();

    public ObservableValue<bool> IsEnabled { get; } = new ObservableValue<bool>();

    protected SwitchSettingsItem()
    {
      OnUserClickCommand = new DelegateCommand(OnUserClick);
    }

    public ICommand OnUserClickCommand { get; }

    public abstract string Title { get; }
    public abstract string Subtitle { get; }

    public bool HasSubtitle => !string.IsNullOrWhiteSpace(Subtitle);

    protected void ChangeIsCheckedValue(bool newValue)
    {
      IsChecked.Value = newValue;
      IsEnabled.Value = true;
    }

    /// <summary>
    /// Flips the value locally first and then lets the subclass apply it: for example, an unchecked
    /// switch becomes checked and OnIsCheckedChanged receives true.
    /// </summary>
    public void OnUserClick()
    {
      var newValue = !IsChecked.Value;
      IsChecked.Value = newValue;
      OnIsCheckedChanged(newValue);
    }

    protected abstract void OnIsCheckedChanged(bool newValue);
  }
}
