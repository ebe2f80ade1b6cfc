// Stand-in for NVelocity, written for this project: a small parser and renderer for the
// Velocity template language. It supports $name, ${name}, $!name, property/key access and
// method calls ($Now.Year, $x.ToUpper()), #if/#elseif/#else/#end, #foreach (with
// $velocityCount), #set, #parse, ## and #* *# comments. Conditions take ==, !=, &&, ||, !,
// parentheses, "strings" (merged), 'strings', numbers, true, false and null.
// A directive alone on its line takes the whole line with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using NVelocity.App;
using NVelocity.Context;

namespace NVelocity.Runtime {
	internal delegate void Node(Run run, TextWriter writer);
	internal delegate object Expr(Run run);

	internal class Run {
		public IContext Context;
		public VelocityEngine Engine;
		public string Encoding;
	}

	internal class Parser {
		private readonly string _s;
		private readonly string _name;
		private int _p;

		public Parser(string text, string name) {
			_s = text;
			_name = name;
		}

		public List<Node> ParseAll() {
			string stop;
			Expr cond;
			var nodes = ParseBlock(out stop, out cond);
			if (stop != null)
				throw Error("#" + stop + " without a block to close");
			return nodes;
		}

		public static void Render(List<Node> nodes, Run run, TextWriter writer) {
			foreach (var node in nodes)
				node(run, writer);
		}

		// Parses text up to the end or up to #else, #elseif (with its condition) or #end, named in stop.
		private List<Node> ParseBlock(out string stop, out Expr stopCond) {
			var nodes = new List<Node>();
			var text = new StringBuilder();
			stop = null;
			stopCond = null;
			while (_p < _s.Length) {
				var c = _s[_p];
				if (c == '$') {
					bool quiet;
					string literal;
					var start = _p;
					var reference = ParseReference(out quiet, out literal);
					if (reference == null) {
						text.Append(c);
						_p = start + 1;
						continue;
					}
					Flush(text, nodes);
					nodes.Add((r, w) => {
						var value = reference(r);
						w.Write(value != null ? Convert.ToString(value, CultureInfo.CurrentCulture) : quiet ? "" : literal);
					});
					continue;
				}
				if (c != '#') {
					text.Append(c);
					_p++;
					continue;
				}
				var lineStart = OnlyBlanksBefore(_p);
				if (At("##")) {
					var eol = _s.IndexOf('\n', _p);
					_p = eol < 0 ? _s.Length : eol + 1;
					if (lineStart)
						TrimBlanks(text);
					continue;
				}
				if (At("#*")) {
					var end = _s.IndexOf("*#", _p + 2, StringComparison.Ordinal);
					if (end < 0)
						throw Error("missing *#");
					_p = end + 2;
					Gobble(lineStart, text, nodes);
					continue;
				}
				var name = ReadDirectiveName();
				if (name == null) {
					text.Append(c);
					_p++;
					continue;
				}
				if (name == "end" || name == "else" || name == "elseif") {
					stop = name;
					if (name == "elseif")
						stopCond = ParenExpr();
					Gobble(lineStart, text, nodes);
					return nodes;
				}
				if (name == "if") {
					var branches = new List<KeyValuePair<Expr, List<Node>>>();
					var cond = ParenExpr();
					Gobble(lineStart, text, nodes);
					string s;
					Expr next;
					branches.Add(new KeyValuePair<Expr, List<Node>>(cond, ParseBlock(out s, out next)));
					while (s == "elseif")
						branches.Add(new KeyValuePair<Expr, List<Node>>(next, ParseBlock(out s, out next)));
					var elseBody = s == "else" ? ParseBlock(out s, out next) : null;
					if (s != "end")
						throw Error("#if without #end");
					nodes.Add((r, w) => {
						foreach (var branch in branches)
							if (IsTrue(branch.Key(r))) {
								Render(branch.Value, r, w);
								return;
							}
						if (elseBody != null)
							Render(elseBody, r, w);
					});
				} else if (name == "foreach") {
					Expect('(');
					var variable = ReadTarget();
					if (!Word("in"))
						throw Error("'in' expected in #foreach");
					var list = Or();
					Expect(')');
					Gobble(lineStart, text, nodes);
					string s;
					Expr next;
					var body = ParseBlock(out s, out next);
					if (s != "end")
						throw Error("#foreach without #end");
					nodes.Add((r, w) => Foreach(variable, list(r), body, r, w));
				} else if (name == "set") {
					Expect('(');
					var variable = ReadTarget();
					Expect('=');
					var value = Or();
					Expect(')');
					Gobble(lineStart, text, nodes);
					nodes.Add((r, w) => r.Context.Put(variable, value(r)));
				} else {
					var file = ParenExpr();
					Gobble(lineStart, text, nodes);
					nodes.Add((r, w) => r.Engine.GetTemplate(Convert.ToString(file(r)), r.Encoding).Merge(r.Context, w));
				}
			}
			Flush(text, nodes);
			return nodes;
		}

		private static void Foreach(string variable, object source, List<Node> body, Run r, TextWriter w) {
			var items = source is string ? null : source is IDictionary ? ((IDictionary)source).Values : source as IEnumerable;
			if (items == null)
				return;
			var oldValue = r.Context.Get(variable);
			var oldCount = r.Context.Get("velocityCount");
			var count = 0;
			foreach (var item in items) {
				r.Context.Put(variable, item);
				r.Context.Put("velocityCount", ++count);
				Render(body, r, w);
			}
			r.Context.Put(variable, oldValue);
			r.Context.Put("velocityCount", oldCount);
		}

		private static void Flush(StringBuilder text, List<Node> nodes) {
			if (text.Length == 0)
				return;
			var s = text.ToString();
			nodes.Add((r, w) => w.Write(s));
			text.Clear();
		}

		private bool OnlyBlanksBefore(int pos) {
			var i = pos - 1;
			while (i >= 0 && (_s[i] == ' ' || _s[i] == '\t'))
				i--;
			return i < 0 || _s[i] == '\n';
		}

		private static void TrimBlanks(StringBuilder text) {
			var n = text.Length;
			while (n > 0 && (text[n - 1] == ' ' || text[n - 1] == '\t'))
				n--;
			text.Length = n;
		}

		// Ends the text before a directive. A directive alone on its line drops the blanks before it
		// and the rest of the line after it.
		private void Gobble(bool lineStart, StringBuilder text, List<Node> nodes) {
			var i = _p;
			while (lineStart && i < _s.Length && (_s[i] == ' ' || _s[i] == '\t' || _s[i] == '\r'))
				i++;
			if (lineStart && (i == _s.Length || _s[i] == '\n')) {
				_p = Math.Min(i + 1, _s.Length);
				TrimBlanks(text);
			}
			Flush(text, nodes);
		}

		// Reads #name or #{name} of a known directive; null (nothing read) for any other '#'.
		private string ReadDirectiveName() {
			var i = _p + 1;
			var braced = i < _s.Length && _s[i] == '{';
			if (braced)
				i++;
			var j = i;
			while (j < _s.Length && char.IsLetter(_s[j]))
				j++;
			var name = _s.Substring(i, j - i);
			if (braced && (j >= _s.Length || _s[j++] != '}'))
				return null;
			if (!new[] { "if", "elseif", "else", "end", "foreach", "set", "parse" }.Contains(name))
				return null;
			_p = j;
			return name;
		}

		// $name, $!name, ${name}, $!{name} followed by .Member, .Method(args); null when there is none.
		private Expr ParseReference(out bool quiet, out string literal) {
			var start = _p++;
			quiet = At("!");
			if (quiet)
				_p++;
			var braced = At("{");
			if (braced)
				_p++;
			literal = null;
			if (!IsIdStart(_p))
				return null;
			var id = ReadId(braced);
			Expr expr = r => r.Context.Get(id);
			while (At(".") && IsIdStart(_p + 1)) {
				_p++;
				var member = ReadId(braced);
				var target = expr;
				if (At("(")) {
					var args = Args();
					expr = r => Invoke(target(r), member, args.Select(a => a(r)).ToArray());
				} else
					expr = r => GetMember(target(r), member);
			}
			if (braced) {
				if (!At("}"))
					return null;
				_p++;
			}
			literal = _s.Substring(start, _p - start);
			return expr;
		}

		private List<Expr> Args() {
			_p++;
			var args = new List<Expr>();
			if (Op(")"))
				return args;
			do
				args.Add(Or());
			while (Op(","));
			Expect(')');
			return args;
		}

		// The variable named in #set or #foreach: $name, $!name or ${name}.
		private string ReadTarget() {
			SkipSpace();
			bool quiet;
			string literal;
			if (!At("$") || ParseReference(out quiet, out literal) == null || literal.Contains('.'))
				throw Error("variable expected");
			return literal.Trim('$', '!', '{', '}');
		}

		private bool IsIdStart(int i) {
			return i < _s.Length && (char.IsLetter(_s[i]) || _s[i] == '_');
		}

		private string ReadId(bool braced) {
			var start = _p;
			while (_p < _s.Length && (char.IsLetterOrDigit(_s[_p]) || _s[_p] == '_' || braced && _s[_p] == '-'))
				_p++;
			return _s.Substring(start, _p - start);
		}

		private Expr ParenExpr() {
			Expect('(');
			var expr = Or();
			Expect(')');
			return expr;
		}

		private Expr Or() {
			var left = And();
			while (Op("||")) {
				Expr a = left, b = And();
				left = r => IsTrue(a(r)) || IsTrue(b(r));
			}
			return left;
		}

		private Expr And() {
			var left = Equality();
			while (Op("&&")) {
				Expr a = left, b = Equality();
				left = r => IsTrue(a(r)) && IsTrue(b(r));
			}
			return left;
		}

		private Expr Equality() {
			var left = Unary();
			while (true) {
				var equal = Op("==");
				if (!equal && !Op("!="))
					return left;
				Expr a = left, b = Unary();
				left = r => AreEqual(a(r), b(r)) == equal;
			}
		}

		private Expr Unary() {
			if (Op("!")) {
				var operand = Unary();
				return r => !IsTrue(operand(r));
			}
			return Primary();
		}

		private Expr Primary() {
			SkipSpace();
			if (_p >= _s.Length)
				throw Error("unexpected end of text in an expression");
			var c = _s[_p];
			if (c == '(')
				return ParenExpr();
			if (c == '"' || c == '\'')
				return StringLiteral(c);
			if (char.IsDigit(c)) {
				var start = _p;
				while (_p < _s.Length && char.IsDigit(_s[_p]))
					_p++;
				object value = int.Parse(_s.Substring(start, _p - start));
				return r => value;
			}
			if (c == '$') {
				bool quiet;
				string literal;
				var reference = ParseReference(out quiet, out literal);
				if (reference == null)
					throw Error("reference expected");
				return reference;
			}
			if (Word("true"))
				return r => true;
			if (Word("false"))
				return r => false;
			if (Word("null"))
				return r => null;
			throw Error("unexpected '" + c + "' in an expression");
		}

		// "..." is itself a template merged with the context; '...' is taken as it stands. A doubled quote stands for one.
		private Expr StringLiteral(char quote) {
			var sb = new StringBuilder();
			for (_p++; ; _p++) {
				if (_p >= _s.Length)
					throw Error("unterminated string");
				if (_s[_p] == quote) {
					if (_p + 1 >= _s.Length || _s[_p + 1] != quote)
						break;
					_p++;
				}
				sb.Append(_s[_p]);
			}
			_p++;
			var text = sb.ToString();
			if (quote == '\'' || text.IndexOfAny(new[] { '$', '#' }) < 0)
				return r => text;
			var nodes = new Parser(text, _name).ParseAll();
			return r => {
				var w = new StringWriter();
				Render(nodes, r, w);
				return w.ToString();
			};
		}

		// Null, false, an empty string and an empty collection are false; anything else is true.
		private static bool IsTrue(object value) {
			return value is bool ? (bool)value : value is string ? ((string)value).Length > 0 : value is ICollection ? ((ICollection)value).Count > 0 : value != null;
		}

		private static bool IsNumber(object value) {
			var code = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}

		private static bool AreEqual(object a, object b) {
			if (a == null || b == null)
				return a == b;
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDecimal(a) == Convert.ToDecimal(b);
			return a.GetType() == b.GetType() ? a.Equals(b) : a.ToString() == b.ToString();
		}

		// A dictionary key, else a public property (names are not case-sensitive).
		private static object GetMember(object target, string name) {
			var dictionary = target as IDictionary;
			if (target == null || dictionary != null)
				return dictionary != null && dictionary.Contains(name) ? dictionary[name] : null;
			var property = target.GetType().GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length == 0 && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
			return property != null ? property.GetValue(target, null) : null;
		}

		// The first public method of that name whose parameters take the arguments (converted where they must be).
		private static object Invoke(object target, string name, object[] args) {
			foreach (var method in target == null ? new MethodInfo[0] : target.GetType().GetMethods()) {
				var parameters = method.GetParameters();
				if (method.IsStatic || !string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase) || parameters.Length != args.Length)
					continue;
				object[] converted;
				try {
					converted = args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
				} catch (SystemException) {
					continue;
				}
				return method.Invoke(target, converted);
			}
			return null;
		}

		private bool At(string s) {
			return string.CompareOrdinal(_s, _p, s, 0, s.Length) == 0;
		}

		private void SkipSpace() {
			while (_p < _s.Length && char.IsWhiteSpace(_s[_p]))
				_p++;
		}

		private bool Op(string s) {
			SkipSpace();
			if (!At(s))
				return false;
			_p += s.Length;
			return true;
		}

		private bool Word(string word) {
			SkipSpace();
			if (!At(word) || _p + word.Length < _s.Length && char.IsLetterOrDigit(_s[_p + word.Length]))
				return false;
			_p += word.Length;
			return true;
		}

		private void Expect(char c) {
			if (!Op(c.ToString()))
				throw Error("'" + c + "' expected");
		}

		private System.Exception Error(string message) {
			var line = _s.Take(Math.Min(_p, _s.Length)).Count(ch => ch == '\n') + 1;
			return new FormatException(_name + " line " + line + ": " + message);
		}
	}
}
