// Stand-in for PackIconKind of MaterialDesignThemes.Wpf (not served here), reduced to a few icons.
namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        ArrowLeft,
        Check,
        Close,
        Help
    }
}
