/*
 * Base for UiPath activities that run Vantage server work off the workflow thread. BeginExecute
 * makes a per-run copy of the activity, reads and checks the server URL, user name and password,
 * then starts the copy's Execute through an asynchronous delegate kept in the context's UserState.
 * On the background thread, Execute sets up a trace log, logs in and hands the client to the
 * subclass's abstract Execute. EndExecute uses that same delegate to run the copy's end hook, then
 * collects the result, which rethrows any failure from the background work.
 */
using System;
using System.Activities;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure.Logging;
using Torlatix.Vantage.Connectors.UiPath.Activities.Infrastructure;

namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    public abstract class AsyncBaseWorkItemActivity : AsyncCodeActivity
    {
        #region Protected members

        /// <summary>
        /// Execute replaces this with a trace-source log, so the begin hook and anything before the
        /// login still log through this default.
        /// </summary>
        protected ILog _log = new NoneLog();

        #endregion Protected members

        #region Public properties

        #region Settings

        [Category("Settings")]
        [DisplayName("Server URL")]
        [Description("Address of the Vantage server.")]
        [RequiredArgument]
        public InArgument<string> ServerUrl { get; set; }

        [Category("Settings")]
        [DisplayName("User Name")]
        [Description("User name on the Vantage server.")]
        [RequiredArgument]
        public InArgument<string> UserName { get; set; }

        [Category("Settings")]
        [DisplayName("Password")]
        [Description("User password on the Vantage server.")]
        [RequiredArgument]
        public InArgument<string> Password { get; set; }

        #endregion Settings

        #endregion Public properties

        #region Execution flow

        protected override IAsyncResult BeginExecute(AsyncCodeActivityContext context, AsyncCallback callback, object state)
        {
            // the activity is shared by all the runs of the workflow: each run keeps its state in a copy of its own
            var run = (AsyncBaseWorkItemActivity)MemberwiseClone();
            // The subclass hook runs on the copy before the settings are read, so _settings is not
            // filled yet inside it.
            run.BeginExecute(context);
            run._settings = GetVantageSettings(context);
            // Checks run on the calling thread, so a missing argument fails here before any
            // background work starts.
            Validator.Default.ValidateParam(run._settings.ServerUrl, "ServerUrl");
            Validator.Default.ValidateParam(run._settings.UserName, "UserName");
            Validator.Default.ValidateParam(run._settings.Password, "Password");
            Action executeDelegate = new Action(run.Execute);
            // The delegate is stored so that EndExecute can reach both the per-run copy, as its
            // Target, and EndInvoke.
            context.UserState = executeDelegate;
            return executeDelegate.BeginInvoke(callback, state);
        }

        protected override void EndExecute(AsyncCodeActivityContext context, IAsyncResult result)
        {
            ((AsyncBaseWorkItemActivity)((Action)context.UserState).Target).EndExecute(context);
            var executeDelegate = context.UserState;
            ((Action)executeDelegate).EndInvoke(result);
        }

        private void Execute()
        {
            var api = VantageApiClient.GetInstance();
            // The log is named after this activity's DisplayName.
            _log = new TraceSourceLog(Consts.WorkflowDefaultNameListener, this.DisplayName);
            _log.WriteInformation("Activity version: " + GetActivityVersion() + ".");
            api.Log = _log;
            try
            {
                api.Login(_settings.ServerUrl, new NetworkCredential(_settings.UserName, _settings.Password));
                _log.WriteInformation("Login successful.");
            }
            catch (Exception fail)
            {
                // The failure is logged with the user name and rethrown unchanged, so the
                // subclass's Execute is skipped.
                _log.WriteInformation("Login failed for user " + _settings.UserName + ", details: " + fail.Message);
                throw;
            }

            try
            {
                Execute(api);
            }
            catch(Exception unexpectedException)
            {
                // An AggregateException is unwrapped, so only its InnerException is logged and
                // thrown to the workflow.
                if(unexpectedException is AggregateException aggregateException)
                {
                    _log.WriteInformation("Unexpected error: " + aggregateException.InnerException.Message);
                    throw aggregateException.InnerException;
                }
                _log.WriteInformation("Unexpected error: " + unexpectedException.Message);
                throw;
            }
        }

        protected virtual void BeginExecute(AsyncCodeActivityContext context){}
        protected virtual void EndExecute(AsyncCodeActivityContext context) { }

        #endregion Execution flow

        #region private members

        protected VantageSettings _settings;

        /// <summary>
        /// Argument values can only be read through the activity context, so this runs in
        /// BeginExecute and not on the background thread.
        /// </summary>
        private VantageSettings GetVantageSettings(CodeActivityContext context)
        {
            return new VantageSettings
            {
                ServerUrl = ServerUrl.Get(context) ?? "",
                UserName = UserName.Get(context) ?? "",
                Password = Password.Get(context) ?? ""
            };
        }

        protected string GetActivityVersion()
        {
            // GetExecutingAssembly gives the assembly that holds this base class, not the
            // subclass's assembly.
            var attr = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute), false);
            return attr.Version;
        }

        #endregion private members

        #region Abstract members

        /// <summary>
        /// Runs on the background thread after a successful login, on the per-run copy, so its
        /// _settings and _log belong to this run.
        /// </summary>
        protected abstract void Execute(VantageApiClient api);

        #endregion Abstract members
    }
}
