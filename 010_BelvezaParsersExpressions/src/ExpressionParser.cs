/*
 * Parses and evaluates expressions in the manner of Visual Basic against an ExpressionDictionary.
 *
 * Terms: numbers (decimal, "." as separator), strings in double or single quotes (a doubled quote
 * inside stands for one), True, False, Nothing/Null, variables "{name}" (looked up in the
 * dictionary under "{name}", braces included), fields "[NAME]" (looked up under "[NAME]", else
 * "{NAME}"), function calls Name(a, b, ...) and parentheses. Functions are IIf(condition, a, b)
 * and the public static functions of ExpressionUtils, found by name in any case and by their
 * parameters.
 * Operators from the highest precedence to the lowest: ^, unary - and +, * and /, \ (integer
 * division), Mod, + and -, & (concatenation), comparisons (= <> < > <= >= Like), Not, And/AndAlso,
 * Or/OrElse, Xor, and last the inline if "condition ? a : b".
 * Numbers are calculated as decimal. "+" joins two strings and adds otherwise; a comparison is
 * numeric when one side is a number, by date for two dates and else by ordinal text.
 *
 * Text that is no expression (see IsExpression) is taken as a template: Eval then replaces the
 * variables in it (see ReplaceVariables).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Belveza.Parsers.Expressions
{
    public class ExpressionParser
    {
        private static readonly Regex VARIABLE_REGEX = new Regex(@"\{[^{}]+\}");
        private static readonly Dictionary<string, MethodInfo[]> s_functions = typeof(ExpressionUtils)
            .GetMethods(BindingFlags.Public | BindingFlags.Static)
            .GroupBy(m => m.Name, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.ToArray(), StringComparer.OrdinalIgnoreCase);

        public ExpressionParser()
        {
        }

        /// <summary>
        /// True when the whole text parses as an expression that does more than state one
        /// constant: it holds a variable, field, operator or function call. "42" or "Invoice 42"
        /// are no expressions, "{name}", "[INVOICE_ID] = 42" or "Left({name}, 3)" are.
        /// </summary>
        public static bool IsExpression(string expression)
        {
            ExpressionElement root = TryParse(expression);
            return root != null && !(root is ExpressionNumericElement) && root.GetType() != typeof(ExpressionElement);
        }

        /// <summary>
        /// Replaces every "{name}" in the text by the value of that dictionary entry; a missing
        /// entry gives an empty text (and is listed in the dictionary's MissingItems). Text that is
        /// exactly one variable gives the entry's value itself, not its text.
        /// </summary>
        public static object ReplaceVariables(string expression, ExpressionDictionary dictionary)
        {
            if (string.IsNullOrEmpty(expression))
                return expression;

            string trimmed = expression.Trim();
            Match single = VARIABLE_REGEX.Match(trimmed);
            if (single.Success && single.Length == trimmed.Length)
                return Lookup(dictionary, trimmed);

            return VARIABLE_REGEX.Replace(expression, m => ToText(Lookup(dictionary, m.Value)));
        }

        /// <summary>
        /// Evaluates an expression; text that is no expression is returned with its variables
        /// replaced, and so is an expression whose values are no numbers where numbers are needed
        /// ("{zip}-{city}"). Other errors while calculating, such as a division by zero, are
        /// thrown.
        /// </summary>
        public object Eval(string expression, ExpressionDictionary dictionary)
        {
            ExpressionElement root = TryParse(expression);
            if (root == null || root is ExpressionNumericElement || root.GetType() == typeof(ExpressionElement))
                return ReplaceVariables(expression, dictionary);
            try
            {
                return Evaluate(root, dictionary);
            }
            catch (InvalidCastException)
            {
                // a text that only looks like a calculation, e.g. "{zip}-{city}"
                return ReplaceVariables(expression, dictionary);
            }
        }

        private static ExpressionElement TryParse(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
                return null;
            try
            {
                return new Parser(expression).ParseAll();
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static object Lookup(ExpressionDictionary dictionary, string key)
        {
            return dictionary == null ? null : dictionary[key];
        }

        #region Parser

        private enum TokenKind { Number, String, Variable, Field, Name, Operator, End }

        private class Token
        {
            public TokenKind Kind;
            public string Text;
            public int Position;
        }

        private class Parser
        {
            private static readonly string[] OPERATORS = { "<=", ">=", "<>", "=", "<", ">", "+", "-", "*", "/", "\\", "^", "&", "(", ")", ",", "?", ":" };
            private static readonly string[] WORD_OPERATORS = { "And", "AndAlso", "Or", "OrElse", "Xor", "Not", "Mod", "Like" };

            private readonly string m_text;
            private readonly List<Token> m_tokens = new List<Token>();
            private int m_index = 0;

            public Parser(string text)
            {
                m_text = text;
                Tokenize();
            }

            private Token Current
            {
                get { return m_tokens[m_index]; }
            }

            public ExpressionElement ParseAll()
            {
                ExpressionElement e = ParseTernary();
                if (Current.Kind != TokenKind.End)
                    throw Error("Unexpected '" + Current.Text + "'");
                return e;
            }

            private FormatException Error(string message)
            {
                return new FormatException(message + " at position " + (Current.Position + 1) + " of: " + m_text);
            }

            private void Tokenize()
            {
                int i = 0;
                while (i < m_text.Length)
                {
                    char c = m_text[i];
                    if (char.IsWhiteSpace(c))
                    {
                        i++;
                        continue;
                    }

                    Token t = new Token { Position = i };
                    if (char.IsDigit(c) || (c == '.' && i + 1 < m_text.Length && char.IsDigit(m_text[i + 1])))
                    {
                        int start = i;
                        while (i < m_text.Length && (char.IsDigit(m_text[i]) || m_text[i] == '.'))
                            i++;
                        if (i < m_text.Length && (m_text[i] == 'e' || m_text[i] == 'E'))
                        {
                            int exp = i + 1;
                            if (exp < m_text.Length && (m_text[exp] == '+' || m_text[exp] == '-'))
                                exp++;
                            if (exp < m_text.Length && char.IsDigit(m_text[exp]))
                            {
                                i = exp;
                                while (i < m_text.Length && char.IsDigit(m_text[i]))
                                    i++;
                            }
                        }
                        t.Kind = TokenKind.Number;
                        t.Text = m_text.Substring(start, i - start);
                    }
                    else if (c == '"' || c == '\'')
                    {
                        StringBuilder sb = new StringBuilder();
                        i++;
                        while (true)
                        {
                            if (i >= m_text.Length)
                                throw new FormatException("Unterminated string at position " + (t.Position + 1) + " of: " + m_text);
                            if (m_text[i] == c)
                            {
                                if (i + 1 < m_text.Length && m_text[i + 1] == c)
                                {
                                    sb.Append(c);
                                    i += 2;
                                    continue;
                                }
                                i++;
                                break;
                            }
                            sb.Append(m_text[i++]);
                        }
                        t.Kind = TokenKind.String;
                        t.Text = sb.ToString();
                    }
                    else if (c == '{' || c == '[')
                    {
                        char close = c == '{' ? '}' : ']';
                        int end = m_text.IndexOf(close, i + 1);
                        if (end < 0 || end == i + 1)
                            throw new FormatException("Unterminated name at position " + (i + 1) + " of: " + m_text);
                        t.Kind = c == '{' ? TokenKind.Variable : TokenKind.Field;
                        t.Text = c == '{' ? m_text.Substring(i, end - i + 1) : m_text.Substring(i + 1, end - i - 1);
                        i = end + 1;
                    }
                    else if (char.IsLetter(c) || c == '_')
                    {
                        int start = i;
                        while (i < m_text.Length && (char.IsLetterOrDigit(m_text[i]) || m_text[i] == '_'))
                            i++;
                        t.Text = m_text.Substring(start, i - start);
                        string op = WORD_OPERATORS.FirstOrDefault(w => string.Equals(w, t.Text, StringComparison.OrdinalIgnoreCase));
                        t.Kind = op != null ? TokenKind.Operator : TokenKind.Name;
                        if (op != null)
                            t.Text = op;
                    }
                    else
                    {
                        string op = OPERATORS.FirstOrDefault(o => string.CompareOrdinal(m_text, i, o, 0, o.Length) == 0);
                        if (op == null)
                            throw new FormatException("Unexpected character '" + c + "' at position " + (i + 1) + " of: " + m_text);
                        t.Kind = TokenKind.Operator;
                        t.Text = op;
                        i += op.Length;
                    }
                    m_tokens.Add(t);
                }
                m_tokens.Add(new Token { Kind = TokenKind.End, Text = "end", Position = m_text.Length });
            }

            private bool IsOperator(params string[] ops)
            {
                return Current.Kind == TokenKind.Operator && ops.Contains(Current.Text);
            }

            private void Expect(string op)
            {
                if (!IsOperator(op))
                    throw Error("Expected '" + op + "'");
                m_index++;
            }

            private static ExpressionOperatorElement Operator(string op, params ExpressionElement[] operands)
            {
                ExpressionOperatorElement e = new ExpressionOperatorElement { Operator = op, BaseExpression = op };
                e.ChildElements.AddRange(operands);
                return e;
            }

            private ExpressionElement ParseTernary()
            {
                ExpressionElement condition = ParseBinary(0);
                if (!IsOperator("?"))
                    return condition;
                m_index++;
                ExpressionElement whenTrue = ParseTernary();
                Expect(":");
                ExpressionElement whenFalse = ParseTernary();
                return Operator("?:", condition, whenTrue, whenFalse);
            }

            // binary operator levels, lowest precedence first; level LEVEL_NOT is the unary Not
            private static readonly string[][] LEVELS = {
                new[] { "Xor" },
                new[] { "Or", "OrElse" },
                new[] { "And", "AndAlso" },
                null,
                new[] { "=", "<>", "<", ">", "<=", ">=", "Like" },
                new[] { "&" },
                new[] { "+", "-" },
                new[] { "Mod" },
                new[] { "\\" },
                new[] { "*", "/" }
            };
            private const int LEVEL_NOT = 3;

            private ExpressionElement ParseBinary(int level)
            {
                if (level == LEVELS.Length)
                    return ParseUnary();
                if (level == LEVEL_NOT)
                {
                    if (IsOperator("Not"))
                    {
                        m_index++;
                        return Operator("Not", ParseBinary(level));
                    }
                    return ParseBinary(level + 1);
                }

                ExpressionElement left = ParseBinary(level + 1);
                while (IsOperator(LEVELS[level]))
                {
                    string op = Current.Text;
                    m_index++;
                    left = Operator(op, left, ParseBinary(level + 1));
                }
                return left;
            }

            private ExpressionElement ParseUnary()
            {
                if (IsOperator("-", "+"))
                {
                    string op = Current.Text;
                    m_index++;
                    return Operator(op, ParseUnary());
                }
                return ParsePower();
            }

            private ExpressionElement ParsePower()
            {
                ExpressionElement left = ParsePrimary();
                while (IsOperator("^"))
                {
                    m_index++;
                    ExpressionElement right;
                    if (IsOperator("-", "+"))
                    {
                        string op = Current.Text;
                        m_index++;
                        right = Operator(op, ParsePrimary());
                    }
                    else
                        right = ParsePrimary();
                    left = Operator("^", left, right);
                }
                return left;
            }

            private ExpressionElement ParsePrimary()
            {
                Token t = Current;
                switch (t.Kind)
                {
                    case TokenKind.Number:
                        decimal number;
                        if (!decimal.TryParse(t.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            throw Error("Invalid number '" + t.Text + "'");
                        m_index++;
                        return new ExpressionNumericElement { StringValue = t.Text, Value = number, BaseExpression = t.Text };
                    case TokenKind.String:
                        m_index++;
                        return new ExpressionElement { Value = t.Text, BaseExpression = t.Text };
                    case TokenKind.Variable:
                        m_index++;
                        return new ExpressionVariableElement { FieldName = t.Text, BaseExpression = t.Text };
                    case TokenKind.Field:
                        m_index++;
                        return new ExpressionFieldElement { FieldName = t.Text, BaseExpression = "[" + t.Text + "]" };
                    case TokenKind.Name:
                        m_index++;
                        if (IsOperator("("))
                            return ParseFunction(t);
                        if (string.Equals(t.Text, "True", StringComparison.OrdinalIgnoreCase))
                            return new ExpressionElement { Value = true, BaseExpression = t.Text };
                        if (string.Equals(t.Text, "False", StringComparison.OrdinalIgnoreCase))
                            return new ExpressionElement { Value = false, BaseExpression = t.Text };
                        if (string.Equals(t.Text, "Nothing", StringComparison.OrdinalIgnoreCase) || string.Equals(t.Text, "Null", StringComparison.OrdinalIgnoreCase))
                            return new ExpressionElement { Value = null, BaseExpression = t.Text };
                        m_index--;
                        throw Error("Unknown name '" + t.Text + "'");
                    default:
                        if (IsOperator("("))
                        {
                            m_index++;
                            ExpressionElement inner = ParseTernary();
                            Expect(")");
                            return inner;
                        }
                        throw Error("Unexpected '" + t.Text + "'");
                }
            }

            private ExpressionElement ParseFunction(Token name)
            {
                if (!string.Equals(name.Text, "IIf", StringComparison.OrdinalIgnoreCase) && !s_functions.ContainsKey(name.Text))
                {
                    m_index--;
                    throw Error("Unknown function '" + name.Text + "'");
                }

                ExpressionFunctionElement f = new ExpressionFunctionElement { FunctionName = name.Text, BaseExpression = name.Text };
                Expect("(");
                if (!IsOperator(")"))
                {
                    f.Parameters.Add(ParseTernary());
                    while (IsOperator(","))
                    {
                        m_index++;
                        f.Parameters.Add(ParseTernary());
                    }
                }
                Expect(")");
                return f;
            }
        }

        #endregion

        #region Evaluation

        private static object Evaluate(ExpressionElement e, ExpressionDictionary dictionary)
        {
            if (e is ExpressionVariableElement)
                return Lookup(dictionary, ((ExpressionVariableElement)e).FieldName);

            if (e is ExpressionFieldElement)
            {
                string name = ((ExpressionFieldElement)e).FieldName;
                if (dictionary != null && ((Dictionary<string, object>)dictionary).ContainsKey("[" + name + "]"))
                    return dictionary["[" + name + "]"];
                return Lookup(dictionary, "{" + name + "}");
            }

            if (e is ExpressionFunctionElement)
                return EvaluateFunction((ExpressionFunctionElement)e, dictionary);

            if (e is ExpressionOperatorElement)
                return EvaluateOperator((ExpressionOperatorElement)e, dictionary);

            return e.Value;
        }

        private static object EvaluateOperator(ExpressionOperatorElement e, ExpressionDictionary dictionary)
        {
            ExpressionElementCollection c = e.ChildElements;
            switch (e.Operator)
            {
                case "?:":
                    return ToBool(Evaluate(c[0], dictionary)) ? Evaluate(c[1], dictionary) : Evaluate(c[2], dictionary);
                case "AndAlso":
                    return ToBool(Evaluate(c[0], dictionary)) && ToBool(Evaluate(c[1], dictionary));
                case "OrElse":
                    return ToBool(Evaluate(c[0], dictionary)) || ToBool(Evaluate(c[1], dictionary));
                case "Not":
                    return !ToBool(Evaluate(c[0], dictionary));
            }

            if (c.Count == 1)
            {
                decimal v = ToNumber(Evaluate(c[0], dictionary));
                return e.Operator == "-" ? -v : v;
            }

            object a = Evaluate(c[0], dictionary);
            object b = Evaluate(c[1], dictionary);
            switch (e.Operator)
            {
                case "And": return ToBool(a) & ToBool(b);
                case "Or": return ToBool(a) | ToBool(b);
                case "Xor": return ToBool(a) ^ ToBool(b);
                case "&": return ToText(a) + ToText(b);
                case "+":
                    if ((a is string || a == null) && (b is string || b == null) && (a != null || b != null))
                        return ToText(a) + ToText(b);
                    return ToNumber(a) + ToNumber(b);
                case "-": return ToNumber(a) - ToNumber(b);
                case "*": return ToNumber(a) * ToNumber(b);
                case "/": return ToNumber(a) / ToNumber(b);
                case "\\": return decimal.Truncate(decimal.Round(ToNumber(a)) / decimal.Round(ToNumber(b)));
                case "Mod": return ToNumber(a) % ToNumber(b);
                case "^": return (decimal)Math.Pow((double)ToNumber(a), (double)ToNumber(b));
                case "Like": return ExpressionUtils.Like(ToText(a), ToText(b), false);
                case "=": return Compare(a, b) == 0;
                case "<>": return Compare(a, b) != 0;
                case "<": return Compare(a, b) < 0;
                case ">": return Compare(a, b) > 0;
                case "<=": return Compare(a, b) <= 0;
                case ">=": return Compare(a, b) >= 0;
            }
            throw new InvalidOperationException("Unknown operator " + e.Operator);
        }

        private static int Compare(object a, object b)
        {
            if (a == null && b == null)
                return 0;
            if (IsNumber(a) || IsNumber(b))
                return ToNumber(a).CompareTo(ToNumber(b));
            if (a is DateTime || b is DateTime)
                return ToDate(a).CompareTo(ToDate(b));
            return string.CompareOrdinal(ToText(a), ToText(b));
        }

        private static object EvaluateFunction(ExpressionFunctionElement f, ExpressionDictionary dictionary)
        {
            if (string.Equals(f.FunctionName, "IIf", StringComparison.OrdinalIgnoreCase))
            {
                if (f.Parameters.Count != 3)
                    throw new ArgumentException("IIf needs 3 parameters: IIf(condition, whenTrue, whenFalse)");
                return ToBool(Evaluate(f.Parameters[0], dictionary)) ? Evaluate(f.Parameters[1], dictionary) : Evaluate(f.Parameters[2], dictionary);
            }

            object[] args = f.Parameters.Select(p => Evaluate(p, dictionary)).ToArray();

            MethodInfo best = null;
            object[] bestArgs = null;
            int bestScore = -1;
            foreach (MethodInfo m in s_functions[f.FunctionName])
            {
                ParameterInfo[] ps = m.GetParameters();
                if (args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.IsOptional))
                    continue;

                object[] converted = new object[ps.Length];
                int score = 0;
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    if (i >= args.Length)
                    {
                        converted[i] = ps[i].DefaultValue;
                        continue;
                    }
                    int s;
                    ok = TryConvert(args[i], ps[i].ParameterType, out converted[i], out s);
                    score += s;
                }
                if (ok && score > bestScore)
                {
                    best = m;
                    bestArgs = converted;
                    bestScore = score;
                }
            }

            if (best == null)
                throw new ArgumentException("No function " + f.FunctionName + " takes the parameters (" + string.Join(", ", args.Select(a => a == null ? "Nothing" : a.GetType().Name)) + ")");

            try
            {
                return best.Invoke(null, bestArgs);
            }
            catch (TargetInvocationException ex)
            {
                f.Exception = ex.InnerException;
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Converts a value for a function parameter; score 3 for a value of the type, 2 for an
        /// object parameter and 1 for a converted value.
        /// </summary>
        private static bool TryConvert(object value, Type type, out object result, out int score)
        {
            result = value;
            score = 1;
            Type nullable = Nullable.GetUnderlyingType(type);
            if (type == typeof(object))
            {
                score = 2;
                return true;
            }
            if (value == null)
                return !type.IsValueType || nullable != null;
            if (type.IsInstanceOfType(value))
            {
                score = 3;
                return true;
            }
            if (nullable != null)
                return TryConvert(value, nullable, out result, out score);

            try
            {
                if (type == typeof(string))
                    result = ToText(value);
                else if (type == typeof(bool))
                    result = ToBool(value);
                else if (type == typeof(DateTime))
                    result = ToDate(value);
                else if (type == typeof(char[]) && value is string)
                    result = ((string)value).ToCharArray();
                else if (type == typeof(char) && value is string && ((string)value).Length == 1)
                    result = ((string)value)[0];
                else if (type.IsArray && value is IEnumerable && !(value is string))
                {
                    Type elementType = type.GetElementType();
                    List<object> items = new List<object>();
                    foreach (object item in (IEnumerable)value)
                    {
                        object conv;
                        int s;
                        if (!TryConvert(item, elementType, out conv, out s))
                            return false;
                        items.Add(conv);
                    }
                    Array arr = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        arr.SetValue(items[i], i);
                    result = arr;
                }
                else if (type.IsPrimitive || type == typeof(decimal))
                {
                    if (!(IsNumber(value) || value is bool || (value is string && IsNumericText((string)value))))
                        return false;
                    result = Convert.ChangeType(ToNumber(value), type, CultureInfo.InvariantCulture);
                }
                else
                    return false;
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return false;
            }
        }

        private static bool IsNumber(object v)
        {
            return v is decimal || v is int || v is long || v is double || v is float || v is short || v is byte || v is uint || v is ulong || v is ushort || v is sbyte;
        }

        private static bool IsNumericText(string s)
        {
            decimal d;
            return decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        private static decimal ToNumber(object v)
        {
            if (v == null)
                return 0m;
            if (v is bool)
                return (bool)v ? -1m : 0m;
            if (v is string)
            {
                decimal d;
                if (!decimal.TryParse(((string)v).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    throw new InvalidCastException("'" + v + "' is no number");
                return d;
            }
            return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
        }

        private static bool ToBool(object v)
        {
            if (v == null)
                return false;
            if (v is bool)
                return (bool)v;
            if (v is string)
            {
                bool b;
                if (bool.TryParse(((string)v).Trim(), out b))
                    return b;
                return ToNumber(v) != 0m;
            }
            return Convert.ToDecimal(v, CultureInfo.InvariantCulture) != 0m;
        }

        private static DateTime ToDate(object v)
        {
            if (v is DateTime)
                return (DateTime)v;
            return Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        }

        private static string ToText(object v)
        {
            if (v == null)
                return string.Empty;
            if (v is bool)
                return (bool)v ? "True" : "False";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
