// Stand-in for the .NET Framework's Microsoft.JScript (Mono has none), handing evaluation to Jint; not the product.
using System.Dynamic;
using Jint;
using Jint.Native;

namespace Microsoft.JScript
{
    /// <summary>
    /// Base of the types that <see cref="JScriptCodeProvider"/> emits for JScript classes. An instance runs the class
    /// body in its own Jint engine, so the fields are its own; a late-bound (<c>dynamic</c>) call of a method runs the
    /// JavaScript function of that name. Its code sees the method's parameters and the fields, also through a direct
    /// <c>eval</c>, and calls the public instance members of .NET objects it is handed, by their case-sensitive names.
    /// </summary>
    public abstract class JScriptClassInstance : DynamicObject
    {
        private readonly Engine _engine = new Engine();

        /// <summary>
        /// Initializes a new instance running the translated class body.
        /// </summary>
        /// <param name="classBody">The class body as JavaScript: field declarations and functions.</param>
        protected JScriptClassInstance(string classBody)
        {
            _engine.Execute(classBody);
        }

        /// <summary>
        /// Calls the class's function named by the binder with the arguments; the JavaScript result comes back as a
        /// .NET object (a boolean as <see cref="bool"/>, a string as <see cref="string"/>, a number as <see cref="double"/>).
        /// </summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            lock (_engine)
            {
                var function = _engine.GetValue(binder.Name);
                if (!function.Is<ICallable>())
                {
                    result = null;
                    return false;
                }
                var value = _engine.Invoke(function, args);
                result = value.ToObject();
                return true;
            }
        }
    }
}
