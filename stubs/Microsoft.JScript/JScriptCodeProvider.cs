// Stand-in for the .NET Framework's Microsoft.JScript (Mono has none), handing evaluation to Jint; not the product.
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Threading;
using Jint.Parser;

namespace Microsoft.JScript
{
    /// <summary>
    /// Compiles JScript .NET source made of <c>import</c> directives and classes whose bodies are plain JavaScript
    /// (fields declared with <c>var</c>, methods declared with <c>function</c>). Each class becomes a type of an
    /// in-memory assembly; its instances run the class body in their own Jint engine (see <see cref="JScriptClassInstance"/>).
    /// </summary>
    public class JScriptCodeProvider : CodeDomProvider
    {
        private static readonly Regex ImportDirective = new Regex(@"^\s*import\s+[\w.]+\s*;", RegexOptions.Multiline);
        private static readonly Regex ClassHeader = new Regex(@"\bclass\s+(\w+)\s*\{");
        private static int _assemblyCount;

        /// <summary>
        /// Compiles the sources into an in-memory assembly holding one type per JScript class.
        /// </summary>
        /// <param name="options">The compiler parameters; the assembly is always generated in memory.</param>
        /// <param name="sources">The JScript sources.</param>
        /// <returns>The results: the errors found, or the compiled assembly.</returns>
        public override CompilerResults CompileAssemblyFromSource(CompilerParameters options, params string[] sources)
        {
            var results = new CompilerResults(options.TempFiles);
            var name = new AssemblyName("JScriptAssembly" + Interlocked.Increment(ref _assemblyCount));
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
            var module = assembly.DefineDynamicModule(name.Name);
            foreach (var source in sources)
            {
                var text = ImportDirective.Replace(source, m => new string(' ', m.Length));
                int pos = 0;
                for (var header = ClassHeader.Match(text); header.Success; header = ClassHeader.Match(text, pos))
                {
                    AddErrorIfCode(results, text, pos, header.Index);
                    int bodyStart = header.Index + header.Length;
                    int bodyEnd = FindClosingBrace(text, bodyStart);
                    if (bodyEnd < 0)
                    {
                        AddError(results, "JS1002", "Expected '}'");
                        pos = text.Length;
                        break;
                    }
                    var body = text.Substring(bodyStart, bodyEnd - bodyStart);
                    try
                    {
                        new JavaScriptParser().Parse(body);
                        EmitClass(module, header.Groups[1].Value, body);
                    }
                    catch (ParserException ex)
                    {
                        AddError(results, "JS1002", ex.Description);
                    }
                    pos = bodyEnd + 1;
                }
                AddErrorIfCode(results, text, pos, text.Length);
            }
            if (results.Errors.Count == 0)
            {
                results.CompiledAssembly = assembly;
            }
            return results;
        }

        /// <summary>
        /// Not supported: the stand-in only compiles from source through <see cref="CompileAssemblyFromSource"/>.
        /// </summary>
        [Obsolete("Callers should not use the ICodeCompiler interface and should instead use the methods directly on the CodeDomProvider class.")]
        public override ICodeCompiler CreateCompiler()
        {
            throw new NotSupportedException("The Microsoft.JScript stand-in only compiles source through CompileAssemblyFromSource.");
        }

        /// <summary>
        /// Not supported: the stand-in generates no code.
        /// </summary>
        [Obsolete("Callers should not use the ICodeGenerator interface and should instead use the methods directly on the CodeDomProvider class.")]
        public override ICodeGenerator CreateGenerator()
        {
            throw new NotSupportedException("The Microsoft.JScript stand-in only compiles source through CompileAssemblyFromSource.");
        }

        /// <summary>
        /// Emits a public type named after the class, deriving from <see cref="JScriptClassInstance"/>, whose
        /// parameterless constructor hands the class body to the base constructor.
        /// </summary>
        private static void EmitClass(ModuleBuilder module, string className, string body)
        {
            var type = module.DefineType(className, TypeAttributes.Public | TypeAttributes.Class, typeof(JScriptClassInstance));
            var ctor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes);
            var il = ctor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldstr, body);
            il.Emit(OpCodes.Call, typeof(JScriptClassInstance).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null));
            il.Emit(OpCodes.Ret);
            type.CreateType();
        }

        /// <summary>
        /// Finds the brace closing the block that starts at <paramref name="start"/>, skipping string literals and comments.
        /// </summary>
        private static int FindClosingBrace(string text, int start)
        {
            int depth = 1;
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"' || c == '\'')
                {
                    for (i++; i < text.Length && text[i] != c; i++)
                    {
                        if (text[i] == '\\')
                        {
                            i++;
                        }
                    }
                }
                else if (c == '/' && i + 1 < text.Length && (text[i + 1] == '/' || text[i + 1] == '*'))
                {
                    var end = text[i + 1] == '/' ? "\n" : "*/";
                    int found = text.IndexOf(end, i + 2, StringComparison.Ordinal);
                    i = found < 0 ? text.Length : found + end.Length - 1;
                }
                else if (c == '{')
                {
                    depth++;
                }
                else if (c == '}' && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reports code outside classes, which the stand-in does not compile.
        /// </summary>
        private static void AddErrorIfCode(CompilerResults results, string text, int from, int to)
        {
            var outside = text.Substring(from, to - from);
            bool isCode;
            try
            {
                isCode = new JavaScriptParser().Parse(outside).Body.Count > 0;
            }
            catch (ParserException)
            {
                isCode = true;
            }
            if (isCode)
            {
                AddError(results, "JS1000", "Only import directives and classes are compiled by this stand-in");
            }
        }

        private static void AddError(CompilerResults results, string number, string message)
        {
            results.Errors.Add(new CompilerError(string.Empty, 0, 0, number, message));
        }
    }
}
