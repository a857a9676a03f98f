namespace MIVONEX.RT.API.Activity.Views
{
    using System;
    using System.Windows;
    using MIVONEX.RT.API.Activity.ViewModels;

    /// <summary>
    /// Interaction logic for WorkItemSelectDialog.xaml: the user picks and locks a work item.
    /// </summary>
    internal partial class WorkItemSelectDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkItemSelectDialog"/> class.
        /// </summary>
        public WorkItemSelectDialog()
        {
            InitializeComponent();
            DataContextChanged += dialog_DataContextChanged;
        }

        /// <summary>
        /// Moves the RequestClose subscription from the old view model to the new one. A replaced
        /// view model can then no longer close this dialog, and the dialog no longer holds a
        /// handler on it.
        /// </summary>
        private void dialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IRequestCloseViewModel oldViewModel = e.OldValue as IRequestCloseViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.RequestClose -= viewModel_RequestClose;
            }

            IRequestCloseViewModel newViewModel = e.NewValue as IRequestCloseViewModel;
            if (newViewModel != null)
            {
                newViewModel.RequestClose += viewModel_RequestClose;
            }
        }

        private void viewModel_RequestClose(object sender, EventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true. WPF allows
            // this only while the window is shown with ShowDialog.
            DialogResult = true;
        }
    }
}
