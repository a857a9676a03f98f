using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    internal class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod = null;
        private readonly Action<object> _parametrizedExecuteMethod = null;
        private readonly Func<bool> _canExecuteMethod = null;
        private readonly Func<object, bool> _parametrizedCanExecuteMethod = null;
        private EventHandler _canExecuteChangedEvent = null;

        #region Constructors
        /// <summary>
        ///  Creates a new command 
        /// that can always execute.
        /// </summary>
        public DelegateCommand()
        { }
        /// <summary>
        ///  Constructor to create a new command 
        /// that can always execute.
        /// </summary>
        /// <param name="executeMethod">The execution logic.</param>
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        { }

        /// <summary>
        /// Constructor which creates a new Command object.
        /// </summary>
        /// <param name="executeMethod">The delegate to execute when Execute is called on the command.</param>
        /// <remarks><seealso cref="CanExecute"/></remarks>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            // Rejected here so that Execute can call the action without a null check.
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public DelegateCommand(Action<object> parametrizedExecuteMethod)
            : this(parametrizedExecuteMethod, null)
        { }

        public DelegateCommand(Action<object> parametrizedExecuteMethod, Func<object, bool> canExecuteMethod)
        {
            if (parametrizedExecuteMethod == null)
            {
                throw new ArgumentNullException("parametrizedExecuteMethod");
            }

            _parametrizedExecuteMethod = parametrizedExecuteMethod;
            _parametrizedCanExecuteMethod = canExecuteMethod;
        }
        #endregion Constructors

        #region ICommand Members

        /// <summary>
        /// ICommand.CanExecuteChanged implementation
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers join both WPF's global requery event and the private list, so they run
                // on CommandManager requeries and on RaiseCanExecuteChanged.
                CommandManager.RequerySuggested += value;
                _canExecuteChangedEvent += value;
            }
            remove
            {
                // Must mirror add exactly, or a handler stays on the static RequerySuggested
                // event.
                CommandManager.RequerySuggested -= value;
                _canExecuteChangedEvent -= value;
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public virtual bool CanExecute(object param)
        {
            // A parameterless predicate takes precedence and ignores param. With no predicate of
            // either kind, the command can always execute.
            if (_canExecuteMethod != null)
            {
                return _canExecuteMethod();
            }

            return (_parametrizedCanExecuteMethod == null || _parametrizedCanExecuteMethod(param));
        }

        /// <summary>
        ///	Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public virtual void Execute(object param)
        {
            // A parameterless action takes precedence over the parametrized one. Both stay null
            // under the parameterless constructor, which DelegateCommand<T> chains to before
            // overriding this method.
            if (_executeMethod != null)
            {
                _executeMethod();
            }
            else
            {
                _parametrizedExecuteMethod(param);
            }
        }
        #endregion

        /// <summary>
        /// Raises the CanExecuteChaged event.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }
        /// <summary>
        /// Protected virtual method to raise CanExecuteChanged event
        /// </summary>
        protected virtual void OnCanExecuteChanged()
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            var handler = _canExecuteChangedEvent;
            if (handler != null)
            {
                handler.Invoke(this, new EventArgs());
            }
        }

    }

    internal class DelegateCommand<T> : DelegateCommand
    {
        /// <summary>
        /// These hide the base fields of the same names. The base delegates stay null, and only the
        /// overrides below use these.
        /// </summary>
        private Action<T> _parametrizedExecuteMethod;
        private Func<T, bool> _parametrizedCanExecuteMethod;

        public DelegateCommand(Action<T> parametrizedExecuteMethod)
            : this(parametrizedExecuteMethod, null)
        {
        }

        public DelegateCommand(Action<T> parametrizedExecuteMethod, Func<T, bool> canExecuteMethod)
        {
            if (parametrizedExecuteMethod == null)
            {
                throw new ArgumentNullException("parametrizedExecuteMethod");
            }

            _parametrizedExecuteMethod = parametrizedExecuteMethod;
            _parametrizedCanExecuteMethod = canExecuteMethod;
        }

        public override void Execute(object param)
        {
            // The cast throws InvalidCastException when param is not a T, and
            // NullReferenceException for a null param when T is a value type.
            _parametrizedExecuteMethod((T)param);
        }

        public override bool CanExecute(object param)
        {
            return (_parametrizedCanExecuteMethod == null || _parametrizedCanExecuteMethod((T)param));
        }
    }
}
