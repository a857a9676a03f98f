using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.JScript;
using MIVONEX.RT.API.Document;


namespace MIVONEX.RT.API.Process
{
	/// <summary>
	/// Class to manage the JScriptEngine instance.
	/// </summary>
	internal class ExpressionExecutor
	{
		#region Singleton Backing Field, Lock.

		/// <summary>
		/// The instance is created lazily under _lock, so the JScript compile in the constructor
		/// runs once per process even when several callers arrive first at the same time. It is
		/// cached even when compilation failed, so a failed compile is never retried.
		/// </summary>
		private static ExpressionExecutor _instance = null;
		private static readonly object _lock = new object();
		#endregion

		#region Singleton Instance

		internal static ExpressionExecutor Instance {
			get {
				lock (_lock) {
					if (_instance == null) {
						_instance = new ExpressionExecutor();
					}
					return _instance;
				}
			}
		}

		#endregion

		#region JScript Engine Integration Functions

		private static string JSFunction {
			get {
				return @"
					import System;
					class program
					{
					   var CSC;
					   
					   function setCSharpClass(CSharpClass)
					   {
						  CSC = CSharpClass;
					   }

					   function Evaluate(rootDocument, expression)
					   {
						  return eval(expression);
					   }
                      
					}";
			}
		}

		#endregion

		#region Methods

		private readonly ExpressionMethods _methodsClass;

		private dynamic _jsProg;

		#endregion

		#region Constructor
		/// <summary>
		/// Private constructor used for singlton instance creation.
		/// </summary>
		private ExpressionExecutor() 
		{
			_methodsClass = new ExpressionMethods();

			
			// do the actual compilation
			using (JScriptCodeProvider cp = new JScriptCodeProvider()) {
				CompilerParameters cpar = new CompilerParameters()
				{
					ReferencedAssemblies = { "System.dll" },
					GenerateExecutable = false, // create a library
					GenerateInMemory = true // create the file in memory (recommended)
				};
				var results = cp.CompileAssemblyFromSource(cpar, JSFunction);

				// On any compile error the constructor returns early and _jsProg stays null. Every
				// later Evaluate call then throws inside the try blocks: EvaluateExpression
				// returns false and PrintExpression returns the lowercased expression.
				if (results.Errors.Count > 0) {
					return;
				}
				// load the compiled assembly, and the program class.
				Assembly asm = results.CompiledAssembly;
				// This name must match the class declared in JSFunction.
				_jsProg = asm.CreateInstance("program");
				// tell the JScript program that any calls to CSC are to actually go to our ExpressionMethods instance.
				_jsProg.setCSharpClass(_methodsClass);
			}
		}

		#endregion

		#region Evaluation and Print

		/// <summary>
		/// Evaluates the expression against the supplied document.
		/// </summary>
		/// <param name="rootDocument">The document containing the metadata used in the expression.</param>
		/// <param name="expression">The original expression to evaluate.</param>
		/// <returns>True if the expression evaluates to true, otherwise false.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "any failure within jsEngine should fail the expression")]
		public bool EvaluateExpression(MIVONEXDocument rootDocument, string expression)
		{
			// The dynamic result is converted to bool. A non-boolean result, or any exception,
			// gives false.
			try {
				// Backslashes are doubled before parsing, so a\b reaches the parser as a\\b.
				var s = ExpressionParser.CreateEvaluationExpression(expression.Replace("\\", "\\\\"));
				// call the jscript eval function.
				return _jsProg.Evaluate(rootDocument, s);
			}
			catch {
			}
			return false;
		}

		/// <summary>
		/// Prints the result of the supplied expression applied to the given document.
		/// </summary>
		/// <param name="rootDocument">The document containing the metadata used in the expression.</param>
		/// <param name="expression">The original expression to evaluate.</param>
		/// <returns>The result of the eval if return a string, else the original expression.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "any failure within jsEngine should fail the expression")]
		public string PrintExpression(MIVONEXDocument rootDocument, string expression)
		{
			// The expression is lowercased before parsing. On failure this lowercased text, not
			// the caller's casing, is returned.
			expression = expression.ToLowerInvariant();
			try {
				var s = ExpressionParser.CreatePrintExpression(expression);
				//Add the ""s around the message.
				s = "\"" + s + "\"";

				// call the jscript eval function.
				var result = (_jsProg.Evaluate(rootDocument, s));
				// A null result throws here and falls to the catch.
				return (result.ToString());
			}
			catch {
				return expression;
			}
		}


		#endregion
	}
}
