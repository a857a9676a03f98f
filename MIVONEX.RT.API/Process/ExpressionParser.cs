/*
 * Rewrites a filter condition written in a small keyword language into an expression string built
 * from CSC.* calls. There are two entry points: one builds a form for evaluation and the other
 * builds a form for printing. Both run the same chain of left-to-right scans: lowercase the text,
 * turn spaced and/or into padded &&/||, replace bracketed function words such as fieldexists[...],
 * then rewrite each comparison together with its two operands. Each scan uses
 * checkArgumentsAndLiterals to skip characters inside double-quoted literals and [...] arguments.
 * After each splice a scan resumes just past the inserted text, so that text is not scanned again.
 */
using System;
using Microsoft.JScript;

namespace MIVONEX.RT.API.Process
{
    /// <summary>
    /// Every member is static and the constructor is private, so the class is used only through its
    /// static methods.
    /// </summary>
    internal sealed class ExpressionParser
    {
        /// <summary>
        /// The word operators carry a space on each side so they match only as separate words: "a
        /// contains b" matches, "mycontainsfield" does not. The _TRIM forms are what
        /// createReplacement compares against after trimming.
        /// </summary>
        private const string MATCHES_OPERATOR = " matches ";
        private const string STARTS_WITH_OPERATOR = " startswith ";
        private const string ENDS_WITH_OPERATOR = " endswith ";
        private const string CONTAINS_OPERATOR = " contains ";
        private const string MATCHES_OPERATOR_TRIM = "matches";
        private const string STARTS_WITH_OPERATOR_TRIM = "startswith";
        private const string ENDS_WITH_OPERATOR_TRIM = "endswith";
        private const string CONTAINS_OPERATOR_TRIM = "contains";

        private const string EQUALS_OPERATOR = "==";
        private const string NOT_EQUALS_OPERATOR = "!=";
        private const string HIGHER_EQUALS_OPERATOR = ">=";
        private const string LESSER_EQUALS_OPERATOR = "<=";
        private const string LESSER_OPERATOR = "<";
        private const string HIGHER_OPERATOR = ">";

        /// <summary>
        /// Each function word includes its opening '['. Its argument runs to the next "] " or "])",
        /// or to the end of the text.
        /// </summary>
        private const string FIELD_EXIST_EXPRESSION = "fieldexist[";
        private const string FIELD_EXISTS_EXPRESSION = "fieldexists[";
        private const string CUSTOM_VALUE_EXIST_EXPRESSION = "customvalueexist[";
        private const string CUSTOM_VALUE_EXISTS_EXPRESSION = "customvalueexists[";
        private const string PROBABILITY_EXPRESSION = "probability[";
        private const string IS_BOOL_FIELD_TRUE_EXPRESSION = "isboolfieldtrue[";
        private const string IS_BOOL_FIELD_FALSE_EXPRESSION = "isboolfieldfalse[";

        /// <summary>
        /// The padding around &amp;&amp; and || matters because the operand searches look for
        /// exactly " &amp;&amp; " and " || " as boundaries.
        /// </summary>
        private const string LOGICAL_END = " && ";
        private const string LOGICAL_OR = " || ";

        private const string OPPENING_BRACKET = "(";
        private const string CLOSING_BRACKET = ")";

        private const string BRACKET_SPACE = "] ";
        private const string BRACKET_BRACKET = "])";
        private const string BRACKET_ONLY = "]";

        private const string FIELD_PATTERN = "field[";
        private const string FIELD_TEXT_PATTERN = "fieldtextvalue[";
        private const string FIELD_TYPED_PATTERN = "fieldtypedvalue[";
        private const string FIELD_CAPTURED_PATTERN = "fieldcapturedvalue[";
        private const string CUSTOM_VALUE_PATTERN = "customvalue[";
        private const string DOCUMENT_CLASS_PATTERN = "classname";
        private const string DOCUMENT_TYPE_PATTERN = "documenttypename";
        private const string CHILD_COUNT_PATTERN = "childcount";
        
        private const string AND_OPERATOR = " and ";
        private const string OR_OPERATOR = " or ";
        private const string AND_OPERATOR_TRIM = "and";
        private const string OR_OPERATOR_TRIM = "or";

        private ExpressionParser()
        {
        }

        /// <summary>
        /// "&gt;=" and "&lt;=" must stay ahead of "&gt;" and "&lt;", because matchList returns the
        /// first entry that fits at a position. Otherwise "a &gt;= 5" would be cut at "&gt;" and
        /// leave "=" in the right operand.
        /// </summary>
        private static string[] _operators = new string[] {MATCHES_OPERATOR, STARTS_WITH_OPERATOR, ENDS_WITH_OPERATOR,
            CONTAINS_OPERATOR, EQUALS_OPERATOR, NOT_EQUALS_OPERATOR, HIGHER_EQUALS_OPERATOR, LESSER_EQUALS_OPERATOR,
            LESSER_OPERATOR, HIGHER_OPERATOR};

        private static string[] _expressions = new string[] {FIELD_EXIST_EXPRESSION, FIELD_EXISTS_EXPRESSION,
            CUSTOM_VALUE_EXIST_EXPRESSION, CUSTOM_VALUE_EXISTS_EXPRESSION, PROBABILITY_EXPRESSION,
            IS_BOOL_FIELD_TRUE_EXPRESSION, IS_BOOL_FIELD_FALSE_EXPRESSION};

        /// <summary>
        /// The backward list ends a left operand and the forward list ends a right operand, so an
        /// operand never crosses a logical operator or its enclosing parenthesis.
        /// </summary>
        private static string[] _backDelimiter = new string[] {LOGICAL_END, LOGICAL_OR, OPPENING_BRACKET};
        private static string[] _fwdDelimiters = new string[] {LOGICAL_END, LOGICAL_OR, CLOSING_BRACKET};
        /// <summary>
        /// A bare "]" at the very end is not listed. findExpressionEndPos then runs to the end of
        /// the text and the caller strips the "]".
        /// </summary>
        private static string[] _expressionEndDelimiters = new string[] {BRACKET_SPACE, BRACKET_BRACKET};
        
        private static string[] _functionPattern = new string[] {FIELD_PATTERN, FIELD_TEXT_PATTERN, FIELD_TYPED_PATTERN, FIELD_CAPTURED_PATTERN, CUSTOM_VALUE_PATTERN,
            DOCUMENT_CLASS_PATTERN, DOCUMENT_TYPE_PATTERN, CHILD_COUNT_PATTERN};

        private static string[] _logicalOperators = new string[] { AND_OPERATOR, OR_OPERATOR};
        private static string[] _replacedLogicalOperators = new string[] { LOGICAL_END, LOGICAL_OR };

        /// <summary>
        /// Lowercases every character except those inside a double-quoted literal that directly
        /// follows "matches", so regex patterns keep their case. Field names, keywords and other
        /// literals are lowercased. Example: Field[Name] MATCHES "^A.*" becomes field[name] matches
        /// "^A.*".
        /// </summary>
        private static string lowerOutsidePatterns(string expression)
        {
            char[] chars = expression.ToCharArray();
            bool isLiteral = false;
            bool isPattern = false;
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '"')
                {
                    isLiteral = !isLiteral;
                    // This is set only when a quote opens a literal and the text before it,
                    // trimmed, ends in " matches". Earlier characters are already lowered, so
                    // MATCHES in upper case qualifies too. The closing quote clears both flags.
                    isPattern = isLiteral && new string(chars, 0, i).TrimEnd().EndsWith(MATCHES_OPERATOR.TrimEnd());
                }
                else if (!isPattern)
                    chars[i] = char.ToLowerInvariant(chars[i]);
            }
            return new string(chars);
        }

        /// <summary>
        /// Lowercasing comes first so that keywords match in any case, and padded &amp;&amp;/||
        /// must exist before the operand searches run. Example, spacing aside: Field[Age] &gt;= 18
        /// AND FieldExists[Name] becomes CSC.getField(rootDocument, "age") &gt;= 18 &amp;&amp;
        /// CSC.containsField(rootDocument, "name"). An empty input throws IndexOutOfRangeException
        /// at the first scan, because each scan reads expression[0] before checking the length.
        /// </summary>
        public static string CreateEvaluationExpression(string filterExpression)
        {
            filterExpression = lowerOutsidePatterns(filterExpression);
            string err = string.Empty;
            filterExpression = fixLogicalOperators(filterExpression, ref err);
            filterExpression = fixExpressions(filterExpression, ref err);
            filterExpression = parseExpression(filterExpression, ref err);
            
            return filterExpression;
        }

        /// <summary>
        /// Unlike the evaluation path, this lowercases the whole text, regex patterns included.
        /// Example, spacing aside: fieldexists[name] and field[age] &gt; 18 becomes
        /// "+eval("CSC.containsField(rootDocument, 'name')")+" and
        /// "+eval("CSC.getField(rootDocument, 'age')")+" &gt; 18.
        /// </summary>
        public static string CreatePrintExpression(string filterExpression)
        {
            filterExpression = filterExpression.ToLowerInvariant();
            string err = string.Empty;
            filterExpression = fixLogicalOperators(filterExpression, ref err);
            filterExpression = fixExpressionsLiteral(filterExpression, ref err);
            filterExpression = parseExpressionLiteral(filterExpression, ref err);
            filterExpression = revertLogicalOperators(filterExpression, ref err);

            return filterExpression;
        }

        /// <summary>
        /// Replaces each function word from _expressions with its CSC call, but only outside
        /// literals and arguments and only where checkValidPreviousChar allows it.
        /// </summary>
        private static string fixExpressions(string expression, ref string err)
        {
            int pos = 0;
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                err = checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                // Characters inside a quoted literal or a [...] argument are passed over, so
                // function words and operators inside them stay as written.
                if (isArgument || isLiteral) 
                {
                    pos++;
                    continue;
                }

                string match = matchList(expression, pos, _expressions);
                if (match != null)
                {
                    if (checkValidPreviousChar(expression, pos))
                    {
                        // The search starts at the argument's first character, past the '[' that
                        // the match already consumed.
                        int endExpr = findExpressionEndPos(expression, pos + match.Length);
                        string expr = createExpressionReplacement(match, expression.Substring(pos + match.Length, endExpr - (pos + match.Length)));

                        string before = expression.Substring(0, pos);
                        string after = expression.Substring(endExpr);

                        expression = String.Format("{0} {1} {2}", before, expr, after);
                        // The new position is the space after the inserted call. That call
                        // contains quotes and brackets which must not toggle the literal or
                        // argument state again.
                        pos = before.Length + expr.Length + 1;
                    }
                    else
                        pos++;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression;
        }

        /// <summary>
        /// Same walk as fixExpressions, but it builds the printable form through
        /// createLiteralExpressionReplacement.
        /// </summary>
        private static string fixExpressionsLiteral(string expression, ref string err)
        {
            int pos = 0;
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                err = checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral) 
                {
                    pos++;
                    continue;
                }

                string match = matchList(expression, pos, _expressions);
                if (match != null)
                {
                    if (checkValidPreviousChar(expression, pos))
                    {
                        int endExpr = findExpressionEndPos(expression, pos + match.Length);
                        string expr = createLiteralExpressionReplacement(match, expression.Substring(pos + match.Length, endExpr - (pos + match.Length)));

                        string before = expression.Substring(0, pos);
                        string after = expression.Substring(endExpr);

                        expression = String.Format("{0} {1} {2}", before, expr, after);
                        pos = before.Length + expr.Length + 1;
                    }
                    else
                        pos++;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression;
        }

        /// <summary>
        /// Stops a function word from matching at the tail of a longer word. For example,
        /// xfieldexists[a] is left alone because 'x' comes before it.
        /// </summary>
        private static bool checkValidPreviousChar(string expression, int pos)
        {
            if (pos == 0)
                return true;

            char before = expression[pos - 1];
            if (before == ' ' || before == '(')
                return true;

            return false;
        }

        /// <summary>
        /// Because " and " and " or " include their spaces, words such as "brand" or "order" are
        /// untouched, and so is text inside quotes or brackets. The format adds one more space on
        /// each side, so "a and b" becomes "a  &amp;&amp;  b".
        /// </summary>
        private static string fixLogicalOperators(string expression, ref string error)
        {
            int pos = 0;
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                error = checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral)
                {
                    pos++;
                    continue;
                }

                string match = matchList(expression, pos, _logicalOperators);
                if (match != null)
                {
                    string oper = convertLogicalOperators(match);
                    string before = expression.Substring(0, pos);
                    string after = expression.Substring(pos + match.Length);

                    expression = String.Format("{0} {1} {2}", before, oper, after);
                    pos = before.Length + oper.Length + 1;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression;
        }

        /// <summary>
        /// Inverse of fixLogicalOperators for printing. The padded " &amp;&amp; " and " || " become
        /// bare "and" and "or", with a single space on each side supplied by the format.
        /// </summary>
        private static string revertLogicalOperators(string expression, ref string error)
        {
            int pos = 0;
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                error = checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral)
                {
                    pos++;
                    continue;
                }

                string match = matchList(expression, pos, _replacedLogicalOperators);
                if (match != null)
                {
                    string oper = convertLogicalOperatorsBack(match);
                    string before = expression.Substring(0, pos);
                    string after = expression.Substring(pos + match.Length);

                    expression = String.Format("{0} {1} {2}", before, oper, after);
                    pos = before.Length + oper.Length + 1;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression;
        }
        
        /// <summary>
        /// Any input other than " and " yields " || ". It is only called with entries of
        /// _logicalOperators.
        /// </summary>
        private static string convertLogicalOperators(string oper)
        {
            if (oper == ExpressionParser.AND_OPERATOR)
                return ExpressionParser.LOGICAL_END;

            return ExpressionParser.LOGICAL_OR;
        }

        private static string convertLogicalOperatorsBack(string oper)
        {
            if (oper == ExpressionParser.LOGICAL_END)
                return ExpressionParser.AND_OPERATOR_TRIM;

            return ExpressionParser.OR_OPERATOR_TRIM;
        }

        /// <summary>
        /// For each comparison operator outside literals and arguments, the left operand runs back
        /// to the previous " &amp;&amp; ", " || " or "(" (or the start). The right operand runs
        /// forward to the next " &amp;&amp; ", " || " or ")" (or the end). The whole span is then
        /// replaced by createReplacement output. Parentheses stay outside the span, so "(a == 1)"
        /// keeps its brackets.
        /// </summary>
        private static string parseExpression(string expression, ref string error)
        {
            int pos = 0;
            bool isLiteral = false;
            bool isArgument = false;
            
            do
            {
                error = checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral)
                {
                    pos++;
                    continue;
                }

                string match = matchList(expression, pos, _operators);
                if (match != null)
                {
                    // The operator's own start index serves as the left operand's end, so p1 is
                    // the text between the boundary and the operator.
                    int beginExpr = findLeftArgStartPos(expression, pos);
                    int endExpr = findRightArgStartPos(expression, pos + match.Length);
                    string p1 = expression.Substring(beginExpr, pos - beginExpr);
                    string p2 = expression.Substring(pos + match.Length, endExpr - (pos + match.Length));

                    string repl = createReplacement(match, p1, p2);
                    string before = expression.Substring(0, beginExpr);
                    string after = expression.Substring(endExpr);

                    expression = String.Format("{0} {1} {2}", before, repl, after);
                    pos = before.Length + repl.Length + 1;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression;
        }

        /// <summary>
        /// Same operand cutting as parseExpression, but createLiteralReplacement builds printable
        /// text instead of CSC calls for the word operators.
        /// </summary>
        private static string parseExpressionLiteral(string expression, ref string error)
        {
            int pos = 0;
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                error = checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral)
                {
                    pos++;
                    continue;
                }

                string match = matchList(expression, pos, _operators);
                if (match != null)
                {
                    int beginExpr = findLeftArgStartPos(expression, pos);
                    int endExpr = findRightArgStartPos(expression, pos + match.Length);
                    string p1 = expression.Substring(beginExpr, pos - beginExpr);
                    string p2 = expression.Substring(pos + match.Length, endExpr - (pos + match.Length));

                    string repl = createLiteralReplacement(match, p1, p2);
                    string before = expression.Substring(0, beginExpr);
                    string after = expression.Substring(endExpr);

                    expression = String.Format("{0} {1} {2}", before, repl, after);
                    pos = before.Length + repl.Length + 1;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression;
        }

        /// <summary>
        /// The argument may still end in the "]" that closed the function word, so that is stripped
        /// first. Example: "name] " becomes "name", then fieldexists[ gives
        /// CSC.containsField(rootDocument, "name"). probability[30] becomes CSC.probability(30)
        /// with the argument left unquoted.
        /// </summary>
        private static string createExpressionReplacement(string expr, string param)
        {
            param = param.Trim();
            if (param.EndsWith(ExpressionParser.BRACKET_ONLY))
                param = param.Substring(0, param.Length - 1);
            if (param.EndsWith(ExpressionParser.BRACKET_BRACKET))
                param = param.Substring(0, param.Length - 2);

            param = fixMethod(param);

            string expression = expr.Trim();
            switch (expression)
            {
                case FIELD_EXIST_EXPRESSION:
                case FIELD_EXISTS_EXPRESSION:
                    return string.Format("CSC.containsField(rootDocument, \"{0}\")", param);

                case CUSTOM_VALUE_EXIST_EXPRESSION:
                case CUSTOM_VALUE_EXISTS_EXPRESSION:
                    return string.Format("CSC.containsCustomValue(rootDocument, \"{0}\")", param);

                case PROBABILITY_EXPRESSION:
                    return string.Format("CSC.probability({0})", param);

                case IS_BOOL_FIELD_TRUE_EXPRESSION:
                    return string.Format("CSC.isBoolFieldTrue(rootDocument, \"{0}\")", param);

                case IS_BOOL_FIELD_FALSE_EXPRESSION:
                    return string.Format("CSC.isBoolFieldFalse(rootDocument, \"{0}\")", param);
            }

            return string.Format("{0} {1}", expr, param);
        }

        /// <summary>
        /// The "+eval("...")+" form closes a surrounding double-quoted string, appends what eval
        /// returns, and reopens the string. The call's own argument therefore uses single quotes so
        /// it does not end the eval string. Probability prints CSC.lastRnd next to the threshold
        /// text.
        /// </summary>
        private static string createLiteralExpressionReplacement(string expr, string param)
        {
            param = param.Trim();

            string expression = string.Format("{0}{1}", expr, param);
            if (expression.EndsWith(ExpressionParser.CLOSING_BRACKET))
                expression = expression.Substring(0, expression.Length - 1);

            if (param.EndsWith(ExpressionParser.BRACKET_ONLY))
                param = param.Substring(0, param.Length - 1);
            if (param.EndsWith(ExpressionParser.BRACKET_BRACKET))
                param = param.Substring(0, param.Length - 2);

            param = fixMethod(param);

            expression = expr.Trim();
            switch (expression)
            {
                case FIELD_EXIST_EXPRESSION:
                case FIELD_EXISTS_EXPRESSION:
                    return string.Format("\"+eval(\"CSC.containsField(rootDocument, '{0}')\")+\"", param);

                case CUSTOM_VALUE_EXIST_EXPRESSION:
                case CUSTOM_VALUE_EXISTS_EXPRESSION:
                    return string.Format("\"+eval(\"CSC.containsCustomValue(rootDocument, '{0}')\")+\"", param);

                case PROBABILITY_EXPRESSION:
                    return string.Format("\"+eval(\"CSC.lastRnd\")+\"  >= '{0}'", param);

                case IS_BOOL_FIELD_TRUE_EXPRESSION:
                    return string.Format("\"+eval(\"CSC.isBoolFieldTrue(rootDocument, '{0}')\")+\"", param);

                case IS_BOOL_FIELD_FALSE_EXPRESSION:
                    return string.Format("\"+eval(\"CSC.isBoolFieldFalse(rootDocument, '{0}')\")+\"", param);
            }

            return string.Format("{0} {1}", expr, param);
        }

        /// <summary>
        /// Word operators become two-argument CSC calls in left, right order. For example,
        /// field[name] startswith "ab" becomes CSC.checkStartsWith(CSC.getField(rootDocument,
        /// "name"), "ab"). Symbolic operators stay infix with their original spacing.
        /// </summary>
        private static string createReplacement(string oper, string p1, string p2)
        {
            p1 = fixMethod(p1);
            p2 = fixMethod(p2);

            switch (oper.Trim())
            {
                case MATCHES_OPERATOR_TRIM:
                    return string.Format("CSC.regexMatch({0}, {1})", p1, p2);

                case STARTS_WITH_OPERATOR_TRIM:
                    return string.Format("CSC.checkStartsWith({0}, {1})", p1, p2);

                case ENDS_WITH_OPERATOR_TRIM:
                    return string.Format("CSC.checkEndsWith({0}, {1})", p1, p2);

                case CONTAINS_OPERATOR_TRIM:
                    return string.Format("CSC.checkContains({0}, {1})", p1, p2);
            }

            return string.Format("{0} {1} {2}", p1, oper, p2);
        }

        /// <summary>
        /// Only the outer pair of double quotes is swapped, so "abc" becomes 'abc'. Unquoted text
        /// is returned trimmed and inner quotes are left as they are.
        /// </summary>
        internal static string fixQuotes(string toFix)
        {
            toFix = toFix.Trim();
            if (toFix.StartsWith("\"", StringComparison.InvariantCultureIgnoreCase) &&
                toFix.EndsWith("\"", StringComparison.InvariantCultureIgnoreCase))
            {
                string temp = toFix.Substring(1, toFix.Length - 2);
                toFix = string.Format("'{0}'", temp);
            }

            return toFix;
        }

        private static string createLiteralReplacement(string oper, string p1, string p2)
        {
            string p1Check = p1;
            p1 = fixMethod(p1, true);
            string p2Check = p2;
            p2 = fixMethod(p2, true);

            // When neither operand holds a function pattern, the comparison is returned as plain
            // text with its double quotes kept, e.g. a == "b".
            if (p1Check.Trim().Equals(p1, StringComparison.InvariantCultureIgnoreCase) &&
                p2Check.Trim().Equals(p2, StringComparison.InvariantCultureIgnoreCase))
                return string.Format("{0} {1} {2}", p1, oper, p2);

            if (p1Check.Trim().Equals(p1, StringComparison.InvariantCultureIgnoreCase))
                p1 = string.Format("{0}", fixQuotes(p1));
            else 
                p1 = string.Format("\"+eval(\"{0}\")+\"", p1);

            if (p2Check.Trim().Equals(p2, StringComparison.InvariantCultureIgnoreCase))
                p2 = string.Format("{0}", fixQuotes(p2));
            else 
                p2 = string.Format("\"+eval(\"{0}\")+\"", p2);

            return string.Format("{0} {1} {2}", p1, oper, p2);
        }

        /// <summary>
        /// If the operand starts with a function pattern, it becomes the matching CSC call on
        /// rootDocument with the bracket text as a quoted argument. Single quotes are used in
        /// literal mode and double quotes otherwise. Example: field[amount] becomes
        /// CSC.getField(rootDocument, "amount"), and childcount becomes
        /// CSC.getChildCount(rootDocument). Operands without a pattern are only trimmed.
        /// </summary>
        private static string fixMethod(string param, bool isLiteral = false)
        {
            param = param.Trim();

            string method = matchingExpression(param);
            if (method != null)
            {
                string arg = param.Substring(method.Length);
                // The argument is cut at its last ']' when one exists past the first character, so
                // for field[a]b the argument is "a". Without any ']' the whole rest is kept.
                arg = arg.Substring(0, arg.LastIndexOf(ExpressionParser.BRACKET_ONLY[0]) > 0 ?
                    arg.LastIndexOf(ExpressionParser.BRACKET_ONLY[0]) : arg.Length);

                arg = arg.Trim();

                if (String.IsNullOrWhiteSpace(arg))
                    param = string.Format("{0}(rootDocument)", convertExpression(method));
                else if (isLiteral)
                    param = string.Format("{0}(rootDocument, '{1}')", convertExpression(method), arg);
                else
                    param = string.Format("{0}(rootDocument, \"{1}\")", convertExpression(method), arg);
            }

            return param;
        }

        /// <summary>
        /// classname and documenttypename both map to the same call. Text outside the pattern list
        /// yields CSC.failExpression.
        /// </summary>
        private static string convertExpression(string expression)
        {
            switch (expression)
            {
                case FIELD_PATTERN:
                    return "CSC.getField";

                case FIELD_TEXT_PATTERN:
                    return "CSC.GetFieldTextValue";

                case FIELD_TYPED_PATTERN:
                    return "CSC.GetFieldTypedValue";

                case FIELD_CAPTURED_PATTERN:
                    return "CSC.GetFieldCapturedValue";

                case CUSTOM_VALUE_PATTERN:
                    return "CSC.getCustomValue";

                case DOCUMENT_CLASS_PATTERN:
                case DOCUMENT_TYPE_PATTERN:
                    return "CSC.getDocumentTypeName";

                case CHILD_COUNT_PATTERN:
                    return "CSC.getChildCount";
            }

            return "CSC.failExpression";
        }

        /// <summary>
        /// Patterns are tried in array order against the start of the operand, and nothing is
        /// required after the three bracketless names.
        /// </summary>
        private static string matchingExpression(string param)
        {
            foreach (string expr in _functionPattern)
                if (param.StartsWith(expr))
                    return expr;
       
            return null;
        }

        /// <summary>
        /// Scans right to left from the operator. In backward mode ']' opens an argument and '['
        /// closes it, so delimiters inside brackets are ignored. It returns the index just after
        /// the delimiter found. Example: in "a &amp;&amp; b == 1" with the operator at 7, the
        /// window ending before index 5 is " &amp;&amp; ", so 5 is returned.
        /// </summary>
        private static int findLeftArgStartPos(string expression, int pos)
        {
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument, true);
                if (isArgument || isLiteral)
                {
                    pos--;
                    continue;
                }
                if (matchList(expression, pos, _backDelimiter, true) != null)
                        return pos;
                else
                    pos--;

            } while (pos > 0);

            // With no delimiter before the operator, the left operand starts at the beginning of
            // the text.
            return 0;
        }

        /// <summary>
        /// Returns the index where the next delimiter begins, which is the end of the right
        /// operand, or the text length. Example: in "b == 1 &amp;&amp; c", starting at 4 it returns
        /// 6, giving the operand " 1".
        /// </summary>
        private static int findRightArgStartPos(string expression, int pos)
        {
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral)
                {
                    pos++;
                    continue;
                }

                if (matchList(expression, pos, _fwdDelimiters) != null)
                    return pos;
                else
                    pos++;

            } while (pos < expression.Length);

            return expression.Length;
        }

        /// <summary>
        /// The bracket state starts fresh at the argument's first character, so the ']' that closes
        /// the function word is read outside an argument and tested as a delimiter.
        /// </summary>
        private static int findExpressionEndPos(string expression, int pos)
        {
            bool isLiteral = false;
            bool isArgument = false;

            do
            {
                checkArgumentsAndLiterals(expression[pos], ref isLiteral, ref isArgument);
                if (isArgument || isLiteral)
                {
                    pos++;
                    continue;
                }
                string match = matchList(expression, pos, _expressionEndDelimiters);

                if (match != null)
                {
                    // For "])" the index of ')' is returned, so the parenthesis stays in the text
                    // after the replacement and the group remains balanced. For "] " the index
                    // past the space is returned.
                    if (match.EndsWith(ExpressionParser.CLOSING_BRACKET))
                        return pos + (match.Length - 1);

                    return pos + match.Length;
                }
                else
                    pos++;
            } while (pos < expression.Length);

            return expression.Length;
        }
        
        /// <summary>
        /// Returns the first entry of the list that sits at the position, so list order decides
        /// ties.
        /// </summary>
        private static string matchList(string expression, int position, string[] matchingList, bool matchBackward = false)
        {
            foreach (string match in matchingList)
            {
                int pos = position;
                if (matchBackward)
                {
                    // Backward mode compares the text ending just before position, with its start
                    // clamped to 0.
                    pos = position - match.Length;
                    if (pos < 0) pos = 0;
                }
                int len = match.Length;
                // Near the end the window is shortened so Substring stays in range. A shortened
                // window is shorter than the entry and never equals it.
                if (position + len > expression.Length)
                    len = expression.Length - position;
                if (expression.Substring(pos, len) == match)
                    return match;
            }
            return null;
        }

        /// <summary>
        /// Quotes toggle the literal flag only outside arguments, and brackets toggle the argument
        /// flag only outside literals. An unbalanced bracket leaves the state unchanged and returns
        /// error text instead. Example, forward: in [a] the '[' sets isArgument and the ']' clears
        /// it.
        /// </summary>
        private static string checkArgumentsAndLiterals(char currentCharacter, ref bool isLiteral, ref bool isArgument, bool matchBackward = false )
        {
            string errorString = String.Empty;
            if (currentCharacter == '"')
            {
                if (!isArgument)
                    isLiteral = !isLiteral;
            }
            else if (currentCharacter == '[')
            {
                if (!isLiteral)
                {
                    if (isArgument)
                    {
                        // Scanning backward, '[' is where an argument began, so it ends the
                        // skipped span.
                        if (matchBackward)
                            isArgument = false;
                        else
                            errorString += "invalid opening argument";
                    }
                    else if (matchBackward)
                        errorString += "invalid opening argument";
                    else
                        isArgument = true;
                }
            }
            else if (currentCharacter == ']')
            {
                if (!isLiteral)
                {
                    if (isArgument)
                    {
                        if (matchBackward)
                            errorString += "invalid closing argument";
                        else
                            isArgument = false;
                    }
                    else if (matchBackward)
                        isArgument = true;
                    else
                        errorString += "invalid closing argument";
                }
            }
            return errorString;
        }


    }
}
