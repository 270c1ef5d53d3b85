namespace TalriZo.Views.LifeCycle
{
    /// <summary>
    /// Something to do once at startup, read from the command-line arguments by StartupActions.
    /// </summary>
    public abstract class StartupAction
    {
    }
}
