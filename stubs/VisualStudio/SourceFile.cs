// Source text behind the code model of the Visual Studio stand-in (see Dte.cs): a C# or VB file on disk, read on
// every access and written on every edit, with a small parser that finds namespaces, classes (and their bases) and their
// functions, properties and fields (names, types, whole spans and bodies), the imported namespaces, and the SmartFormat
// indenter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EnvDTE;

namespace VisualStudio
{
    internal sealed class SourceNode
    {
        public vsCMElement Kind;
        public string Name;
        public string Type;
        public int Start, End, BodyStart, BodyEnd;
        public List<SourceNode> Children = new List<SourceNode>();
        public List<string> Bases = new List<string>();     // of a class, as written after its name (VB: after Inherits)
    }

    internal sealed class SourceFile
    {
        public readonly string Path;
        public readonly bool IsVB;

        public SourceFile(string path)
        {
            Path = path;
            IsVB = System.IO.Path.GetExtension(path).ToLowerInvariant() == ".vb";
        }

        public string Text
        {
            get { return File.ReadAllText(Path); }
        }

        public void Insert(int offset, string text)
        {
            File.WriteAllText(Path, Text.Insert(offset, text));
        }

        public List<SourceNode> Parse()
        {
            return IsVB ? ParseVB(Text) : ParseCS(Text);
        }

        /// <summary>The namespaces the file imports (C# using, VB Imports directives; aliases left out).</summary>
        public List<string> Imports()
        {
            return (IsVB ? vbImports : csUsing).Matches(Text).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>The full names of the classes among the parsed elements, nested ones too.</summary>
        public static IEnumerable<string> ClassNames(List<SourceNode> level, string scope)
        {
            return level.Where(n => n.Kind == vsCMElement.vsCMElementNamespace || n.Kind == vsCMElement.vsCMElementClass)
                .SelectMany(n => ClassNames(n.Children, scope + n.Name + ".").Concat(n.Kind == vsCMElement.vsCMElementClass ? new[] { scope + n.Name } : new string[0]));
        }

        /// <summary>The innermost parsed element whose span holds the offset.</summary>
        public SourceNode NodeAt(int offset)
        {
            SourceNode found = null;
            for (List<SourceNode> level = Parse(); ;)
            {
                SourceNode node = level.FirstOrDefault(n => n.Start <= offset && offset < n.End);
                if (node == null)
                    return found;
                found = node;
                level = node.Children;
            }
        }

        #region C#
        private static readonly Regex csUsing = new Regex(@"^\s*using\s+([\w.]+)\s*;", RegexOptions.Multiline);
        private static readonly Regex csNamespace = new Regex(@"\bnamespace\s+([\w.]+)");
        private static readonly Regex csClass = new Regex(@"\bclass\s+(\w+)");
        private static readonly Regex csBases = new Regex(@"^\s*(?:<[^>]*>)?\s*:(.+?)(?:\bwhere\b.*)?$", RegexOptions.Singleline);
        private static readonly Regex csOtherType = new Regex(@"\b(struct|interface|enum|delegate)\b");
        private static readonly Regex csField = new Regex(@"^(?:(?:public|private|protected|internal|static|readonly|volatile|const|new)\s+)*(?<type>.+?)\s+(?<name>@?\w+)$");

        private sealed class Frame
        {
            public SourceNode Node;      // namespace, class, function or property being read; null for other braces
            public bool IsContainer;     // namespaces and classes hold declarations
            public bool KeepStatement;   // braces inside a field initializer
        }

        private static List<SourceNode> ParseCS(string s)
        {
            SourceNode root = new SourceNode();
            Stack<Frame> stack = new Stack<Frame>();
            stack.Push(new Frame { Node = root, IsContainer = true });
            int statement = -1;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                char next = i + 1 < s.Length ? s[i + 1] : '\0';
                if (c == '/' && next == '/' || c == '#' && s.Substring(LineStart(s, i), i - LineStart(s, i)).Trim().Length == 0)
                {
                    i = LineEnd(s, i) - 1;
                    continue;
                }
                if (c == '/' && next == '*')
                {
                    i = s.IndexOf("*/", i + 2, StringComparison.Ordinal) + 1;
                    continue;
                }
                if (c == '"' || c == '\'')
                {
                    bool verbatim = c == '"' && i > 0 && s[i - 1] == '@';
                    for (i++; i < s.Length && s[i] != c; i++)
                        if (s[i] == '\\' && !verbatim)
                            i++;
                        else if (verbatim && s[i] == '"' && i + 1 < s.Length && s[i + 1] == '"')
                            i++;
                    continue;
                }
                Frame top = stack.Peek();
                if (!top.IsContainer)
                {
                    if (c == '{')
                        stack.Push(new Frame());
                    else if (c == '}')
                    {
                        stack.Pop();
                        if (top.Node != null)
                            Close(s, top.Node, i);
                        if (!top.KeepStatement)
                            statement = -1;
                    }
                    continue;
                }
                if (statement < 0 && !char.IsWhiteSpace(c))
                    statement = i;
                if (c == '{')
                {
                    string header = Header(s, statement, i);
                    SourceNode node = new SourceNode { Start = statement, BodyStart = BodyStart(s, i + 1) };
                    Match m;
                    bool inClass = top.Node.Kind == vsCMElement.vsCMElementClass;
                    if (!inClass && (m = csNamespace.Match(header)).Success)
                        node.Kind = vsCMElement.vsCMElementNamespace;
                    else if ((m = csClass.Match(header)).Success && !csOtherType.IsMatch(header.Substring(0, m.Index)))
                        node.Kind = vsCMElement.vsCMElementClass;
                    else
                        m = null;
                    if (m != null)
                    {
                        node.Name = m.Groups[1].Value;
                        Match bases = csBases.Match(header.Substring(m.Index + m.Length));
                        if (node.Kind == vsCMElement.vsCMElementClass && bases.Success)
                            node.Bases.AddRange(bases.Groups[1].Value.Split(',').Select(b => b.Trim()));
                        top.Node.Children.Add(node);
                        stack.Push(new Frame { Node = node, IsContainer = true });
                        statement = -1;
                    }
                    else if (inClass && header.Contains("=") && !header.Contains("=>") && (header.IndexOf('(') < 0 || header.IndexOf('=') < header.IndexOf('(')))
                        stack.Push(new Frame { KeepStatement = true });
                    else if (inClass && !csOtherType.IsMatch(header))
                    {
                        int paren = header.IndexOf('(');
                        node.Kind = paren >= 0 ? vsCMElement.vsCMElementFunction : vsCMElement.vsCMElementProperty;
                        string name = paren >= 0 ? Regex.Replace(header.Substring(0, paren), @"<[^<>]*>", "").TrimEnd() : header.TrimEnd();
                        node.Name = Regex.Match(name, @"(\w+)$").Groups[1].Value;
                        top.Node.Children.Add(node);
                        stack.Push(new Frame { Node = node });
                    }
                    else
                        stack.Push(new Frame());
                }
                else if (c == '}')
                {
                    stack.Pop();
                    Close(s, top.Node, i);
                    statement = -1;
                }
                else if (c == ';')
                {
                    string header = Header(s, statement, i);
                    int equals = header.IndexOf('=');
                    string declaration = (equals >= 0 ? header.Substring(0, equals) : header).Trim();
                    Match m = csField.Match(declaration);
                    if (top.Node.Kind == vsCMElement.vsCMElementClass && !declaration.Contains("(") && !Regex.IsMatch(declaration, @"\bevent\b") && m.Success)
                        top.Node.Children.Add(new SourceNode { Kind = vsCMElement.vsCMElementVariable, Name = m.Groups["name"].Value, Type = m.Groups["type"].Value, Start = statement, End = i + 1, BodyStart = statement, BodyEnd = i + 1 });
                    statement = -1;
                }
            }
            return root.Children;
        }

        /// <summary>Declaration text without comments and leading attributes.</summary>
        private static string Header(string s, int start, int end)
        {
            string text = Regex.Replace(s.Substring(start, end - start), @"//[^\n]*|/\*.*?\*/", " ", RegexOptions.Singleline);
            return Regex.Replace(text, @"^\s*(\[[^\]]*\]\s*)*", "").Trim();
        }

        private static void Close(string s, SourceNode node, int brace)
        {
            node.End = brace + 1;
            int line = LineStart(s, brace);
            node.BodyEnd = s.Substring(line, brace - line).Trim().Length == 0 ? line : brace;
        }

        /// <summary>The body starts on the line after the opening brace when nothing else follows it.</summary>
        private static int BodyStart(string s, int afterBrace)
        {
            int end = LineEnd(s, afterBrace);
            return s.Substring(afterBrace, end - afterBrace).Trim().Length == 0 ? NextLine(s, afterBrace) : afterBrace;
        }
        #endregion

        #region VB
        private const string Modifiers = @"(?:(?:public|private|protected|friend|shared|overrides|overridable|notoverridable|mustoverride|partial|shadows|overloads|readonly|writeonly|default|notinheritable|mustinherit|async|iterator|widening|narrowing)\s+)*";
        private static readonly Regex vbImports = new Regex(@"^\s*imports\s+([\w.]+)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        private static readonly Regex vbInherits = new Regex(@"(?:^|:)\s*inherits\s+([\w.]+)", RegexOptions.IgnoreCase);
        private static readonly Regex vbNamespace = new Regex(@"^namespace\s+([\w.]+)", RegexOptions.IgnoreCase);
        private static readonly Regex vbClass = new Regex("^" + Modifiers + @"class\s+(\w+)", RegexOptions.IgnoreCase);
        private static readonly Regex vbMember = new Regex("^" + Modifiers + @"(sub|function|property)\s+(\w+)", RegexOptions.IgnoreCase);
        private static readonly Regex vbOtherType = new Regex("^" + Modifiers + @"(structure|interface|enum|module)\s+\w+", RegexOptions.IgnoreCase);
        private static readonly Regex vbField = new Regex(@"^(?:(?:dim|public|private|protected|friend|shared|readonly|withevents|const|shadows)\s+)+(\w+)(?:\s+as\s+(?:new\s+)?([\w.]+(?:\(of [^)]*\))?))?", RegexOptions.IgnoreCase);
        private static readonly Regex vbEnd = new Regex(@"^end\s+(\w+)", RegexOptions.IgnoreCase);

        private static List<SourceNode> ParseVB(string s)
        {
            SourceNode root = new SourceNode();
            Stack<SourceNode> containers = new Stack<SourceNode>();
            containers.Push(root);
            SourceNode member = null;      // Sub, Function or Property being read
            string skipTo = null;          // End keyword of a Structure, Interface, Enum or Module being skipped
            List<string> lines = new List<string>();
            List<int> starts = new List<int>();
            for (int i = 0; i < s.Length; i = NextLine(s, i))
            {
                starts.Add(i);
                lines.Add(Regex.Replace(CodeOfLine(s.Substring(i, LineEnd(s, i) - i)), @"^\s*(<[^>]*>\s*)*", "").Trim());
            }
            for (int n = 0; n < lines.Count; n++)
            {
                string t = lines[n];
                int start = starts[n] + (s.Substring(starts[n]).Length - s.Substring(starts[n]).TrimStart().Length);
                int end = LineEnd(s, starts[n]);
                int bodyStart = n + 1 < starts.Count ? starts[n + 1] : s.Length;
                Match m = vbEnd.Match(t);
                if (skipTo != null)
                {
                    if (m.Success && string.Equals(m.Groups[1].Value, skipTo, StringComparison.OrdinalIgnoreCase))
                        skipTo = null;
                    continue;
                }
                if (member != null)
                {
                    if (m.Success && string.Equals(m.Groups[1].Value, member.Kind == vsCMElement.vsCMElementFunction ? member.Type : "Property", StringComparison.OrdinalIgnoreCase))
                    {
                        member.End = end;
                        member.BodyEnd = starts[n];
                        member.Type = null;
                        member = null;
                    }
                    continue;
                }
                SourceNode container = containers.Peek();
                if (m.Success && (string.Equals(m.Groups[1].Value, "Namespace", StringComparison.OrdinalIgnoreCase) || string.Equals(m.Groups[1].Value, "Class", StringComparison.OrdinalIgnoreCase)) && containers.Count > 1)
                {
                    containers.Pop();
                    container.End = end;
                    container.BodyEnd = starts[n];
                }
                else if ((m = vbNamespace.Match(t)).Success || (m = vbClass.Match(t)).Success)
                {
                    SourceNode node = new SourceNode { Kind = t.StartsWith("Namespace", StringComparison.OrdinalIgnoreCase) ? vsCMElement.vsCMElementNamespace : vsCMElement.vsCMElementClass, Name = m.Groups[1].Value, Start = start, BodyStart = bodyStart };
                    if (node.Kind == vsCMElement.vsCMElementClass && (m = vbInherits.Match(t)).Success)
                        node.Bases.Add(m.Groups[1].Value);
                    container.Children.Add(node);
                    containers.Push(node);
                }
                else if (container.Kind == vsCMElement.vsCMElementClass && (m = vbInherits.Match(t)).Success)
                    container.Bases.Add(m.Groups[1].Value);
                else if ((m = vbOtherType.Match(t)).Success)
                    skipTo = m.Groups[1].Value;
                else if (container.Kind == vsCMElement.vsCMElementClass && (m = vbMember.Match(t)).Success && !Regex.IsMatch(t, @"\bmustoverride\b", RegexOptions.IgnoreCase))
                {
                    bool property = string.Equals(m.Groups[1].Value, "Property", StringComparison.OrdinalIgnoreCase);
                    SourceNode node = new SourceNode { Kind = property ? vsCMElement.vsCMElementProperty : vsCMElement.vsCMElementFunction, Name = m.Groups[2].Value, Type = m.Groups[1].Value, Start = start, End = end, BodyStart = bodyStart, BodyEnd = bodyStart };
                    container.Children.Add(node);
                    string following = lines.Skip(n + 1).FirstOrDefault(l => l.Length > 0) ?? string.Empty;
                    if (!property || Regex.IsMatch(following, "^" + Modifiers + @"(get|set)\b", RegexOptions.IgnoreCase))
                        member = node;
                    else
                        node.Type = Regex.Match(t, @"\bas\s+(?:new\s+)?([\w.]+)", RegexOptions.IgnoreCase).Groups[1].Value;
                }
                else if (container.Kind == vsCMElement.vsCMElementClass && (m = vbField.Match(t)).Success && !Regex.IsMatch(t, @"\b(sub|function|property|event|delegate|declare|class)\b", RegexOptions.IgnoreCase))
                    container.Children.Add(new SourceNode { Kind = vsCMElement.vsCMElementVariable, Name = m.Groups[1].Value, Type = m.Groups[2].Value, Start = start, End = end, BodyStart = start, BodyEnd = end });
            }
            return root.Children;
        }

        /// <summary>A VB line without its comment.</summary>
        private static string CodeOfLine(string line)
        {
            bool inString = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    inString = !inString;
                else if (line[i] == '\'' && !inString)
                    return line.Substring(0, i);
            }
            return Regex.IsMatch(line, @"^\s*rem\b", RegexOptions.IgnoreCase) ? string.Empty : line;
        }
        #endregion

        #region text helpers
        internal static int LineStart(string s, int i)
        {
            return i == 0 ? 0 : s.LastIndexOf('\n', i - 1) + 1;
        }

        internal static int LineEnd(string s, int i)
        {
            int end = s.IndexOf('\n', i);
            if (end < 0)
                return s.Length;
            return end > i && s[end - 1] == '\r' ? end - 1 : end;
        }

        internal static int NextLine(string s, int i)
        {
            int end = s.IndexOf('\n', i);
            return end < 0 ? s.Length : end + 1;
        }

        internal static string Indentation(string s, int i)
        {
            int start = LineStart(s, i);
            return s.Substring(start, s.Substring(start).Length - s.Substring(start).TrimStart(' ', '\t').Length);
        }

        /// <summary>One indentation step of the file: a tab when most of its indented lines start with one, else four spaces.</summary>
        internal static string IndentUnit(string s)
        {
            return Regex.Matches(s, @"^\t", RegexOptions.Multiline).Count > Regex.Matches(s, @"^ ", RegexOptions.Multiline).Count ? "\t" : "    ";
        }
        #endregion

        /// <summary>
        /// Indents the lines from the one holding <paramref name="from"/> up to <paramref name="to"/> one step deeper
        /// than the declaration holding them, one more step inside C# braces and on continued lines (after a C#
        /// line ending in none of ; { } , and a VB line ending in " _").
        /// </summary>
        /// <returns>How much longer the text has become.</returns>
        public int SmartFormat(int from, int to)
        {
            if (to < from)
            {
                int swap = from; from = to; to = swap;
            }
            string s = Text;
            SourceNode node = NodeAt(from);
            string unit = IndentUnit(s);
            string indent = (node == null ? string.Empty : Indentation(s, node.Start) + unit);
            int depth = 0;
            bool continued = false;
            List<string> lines = new List<string>();
            int first = LineStart(s, from);
            for (int i = first; i < to || i == first; i = NextLine(s, i))
            {
                string line = s.Substring(i, LineEnd(s, i) - i).Trim();
                if (!IsVB && line.StartsWith("}"))
                    depth--;
                lines.Add(line.Length == 0 ? string.Empty : indent + string.Concat(Enumerable.Repeat(unit, Math.Max(depth, 0) + (continued ? 1 : 0))) + line);
                if (!IsVB)
                {
                    depth += line.Count(ch => ch == '{') - line.Count(ch => ch == '}') + (line.StartsWith("}") ? 1 : 0);
                    continued = line.Length > 0 && !line.StartsWith("#") && !line.StartsWith("//") && !";{},".Contains(line[line.Length - 1]);
                }
                else
                    continued = line.EndsWith(" _");
                if (NextLine(s, i) >= s.Length)
                    break;
            }
            int last = first;
            for (int k = 0; k < lines.Count; k++)
                last = k < lines.Count - 1 ? NextLine(s, last) : LineEnd(s, last);
            string newline = s.Contains("\r\n") ? "\r\n" : "\n";
            string formatted = string.Join(newline, lines);
            string original = s.Substring(first, last - first);
            if (formatted != original)
                File.WriteAllText(Path, s.Substring(0, first) + formatted + s.Substring(last));
            return formatted.Length - original.Length;
        }
    }
}
