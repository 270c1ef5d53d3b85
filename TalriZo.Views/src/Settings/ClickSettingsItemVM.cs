/*
 * Base for settings rows that run an action when clicked: the constructor wraps the abstract
 * OnClick in a bindable command, and IconVisibility collapses the icon when a subclass returns no
 * Icon.
 */
using System.Windows;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Settings
{
  public abstract class ClickSettingsItemVM
  {
    public ICommand OnClickCommand { get; }

    protected ClickSettingsItemVM()
    {
      OnClickCommand = new DelegateCommand(OnClick);
    }

    public abstract string Title { get; }
    public abstract string Subtitle { get; }
    public abstract PackIconKind? Icon { get; }

    public Visibility IconVisibility
    {
      get
      {
        if (Icon.HasValue)
        {
          return Visibility.Visible;
        }

        return Visibility.Collapsed;
      }
    }

    public abstract void OnClick();
  }
}
