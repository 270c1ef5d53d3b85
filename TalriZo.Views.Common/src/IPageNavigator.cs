namespace TalriZo.Views.Common
{
    public interface IPageNavigator
    {
        /// <summary>
        /// Shows the page of type T.
        /// </summary>
        void NavigateTo<T>();

        /// <summary>
        /// Leaves the page shown now.
        /// </summary>
        void GoBack();
    }
}
