// Part of the stand-in for MaterialDesignThemes.Wpf (not served here).
using System.Windows;

// The default styles of Snackbar and PackIcon live in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
