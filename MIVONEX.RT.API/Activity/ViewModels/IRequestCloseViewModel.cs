namespace MIVONEX.RT.API.Activity.ViewModels
{
    using System;

    /// <summary>
    /// A view model whose view closes when it asks for it.
    /// </summary>
    internal interface IRequestCloseViewModel
    {
        /// <summary>
        /// Raised when the view is to close.
        /// </summary>
        event EventHandler RequestClose;
    }
}
