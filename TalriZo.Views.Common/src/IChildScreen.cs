namespace TalriZo.Views.Common
{
    using System;

    /// <summary>
    /// A part of a screen that the screen starts with itself. The screen disposes what
    /// OnChildInitialize returns when it closes, and what OnChildActivation returns on every
    /// deactivation.
    /// </summary>
    public interface IChildScreen
    {
        IDisposable OnChildInitialize();

        IDisposable OnChildActivation();
    }
}
