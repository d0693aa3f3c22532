/*
 * Works out which documented function, and which of its arguments, sits under the caret in a
 * JavaScript editor. Each query reparses the whole document with a tolerant Esprima parser that
 * keeps every node it creates, passes those nodes to the local member updates, and then looks for
 * a call or identifier that covers the caret. When the script does not parse and an aggressive
 * search is asked for, it walks backwards over the nodes on the caret line, skipping nested
 * expressions, and estimates the argument index from the nodes left over and the characters before
 * the caret.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Documentation;
    using Esprima;
    using Esprima.Ast;
    using Helpers;
    using ICSharpCode.AvalonEdit;
    using ICSharpCode.AvalonEdit.Document;
    using Intellisense;

    public sealed partial class JavaScriptCodeInfoProvider : ICodeInfoProvider
    {
        private readonly TextDocument document;
        private readonly CodeTextEditor editor;
        private readonly LocalVariablesDocumentation localMembersDocumentation;
        /// <summary>
        /// Names of documented members whose type is a function; only the fallback walk consults
        /// them.
        /// </summary>
        private readonly HashSet<string> knownFunctions = new HashSet<string>();

        // Full names - e.g. 'db.stories'
        private readonly HashSet<string> allKnownMembers = new HashSet<string>();
        /// <summary>
        /// Checked alongside knownFunctions when the fallback walk decides whether a node names
        /// something callable.
        /// </summary>
        private readonly HashSet<string> localKnownFunctions = new HashSet<string>();
        

        public JavaScriptCodeInfoProvider(
            TextDocument document, 
            CodeTextEditor editor, 
            IList<MemberDocumentation> membersDocumentation, 
            LocalVariablesDocumentation localMembersDocumentation)
        {
            this.document = document;
            this.editor = editor;
            this.localMembersDocumentation = localMembersDocumentation;

            // Both targets are sets, so duplicate documented names collapse into one entry.
            this.knownFunctions.AddRange(membersDocumentation.Where(item => item.MemberType.IsFunction()).Select(item => item.Name));
            this.allKnownMembers.AddRange(membersDocumentation.Select(item => item.Name));
        }

        public void UpdateLocalMembers()
        {
            // Validity is ignored here; a failed parse still yields the nodes created before the
            // error.
            ParseScript(out var nodes, out var _);
            UpdateLocalMembers(nodes);
        }

        public LabelExpressionInfo GetAndUpdateCurrentContextInfo(TextViewPosition position, bool aggressiveSearch)
        {
            ParseScript(out var nodes, out var isValidScript);

            UpdateLocalMembers(nodes);

            // Nodes are sorted by start position so that FirstOrDefault picks the
            // earliest-starting match, which for nested calls like f(g(x)) with the caret on x is
            // the outer call f(...).
            nodes = nodes
                .OrderBy(item => item.Location.Start.Line)
                .ThenBy(item => item.Location.Start.Column)
                .ToList();
            var callExpression = nodes.OfType<CallExpression>().FirstOrDefault(n => IsMatch(n, position));
            var node = callExpression?.ChildNodes.FirstOrDefault(n => IsMatch(n, position));

            // Descends through nested calls until the child under the caret is not itself a call,
            // leaving callExpression as the innermost enclosing call.
            while (node is CallExpression nestedCallExpression)
            {
                callExpression = nestedCallExpression;
                node = nestedCallExpression.ChildNodes.FirstOrDefault(n => IsMatch(n, position));
            }

            if (node != null)
            {
                var callee = callExpression.Callee as Identifier;

                // An argument that is itself a known member, such as db.stories in f(db.stories),
                // is described in preference to the call around it.
                if (GetName(node, out var nodeName) && !ReferenceEquals(callee, node) && allKnownMembers.Contains(nodeName))
                {
                    return this.FromIdentifier(node, position);
                }

                // A callee that is not a plain Identifier (for example a.b(...)) gives null here,
                // because the cast yields null and FromIdentifier rejects it.
                var nodeInfo = this.FromIdentifier(callee, position);

                // A call's child nodes start with the callee and are followed by the arguments, so
                // for f(a, b) with the caret on b the index is 2 and the argument index becomes 1.
                var parameterIndex = callExpression.ChildNodes.ToList().IndexOf(node);

                // Index 0 means the caret is on the callee itself, so no argument index is set.
                if (parameterIndex > 0 && nodeInfo != null)
                {
                    nodeInfo.ParameterIndex = parameterIndex - 1;
                }

                return nodeInfo;
            }

            if (callExpression != null && isValidScript)
            {
                return this.FromExpression(callExpression, position);
            }

            var identifier = nodes.OfType<Identifier>().FirstOrDefault(item => IsMatch(item, position));

            if (identifier != null && allKnownMembers.Contains(identifier.Name))
            {
                return this.FromIdentifier(identifier, position);
            }

            // Without aggressive search, a call around the caret is still used even when the
            // script did not parse.
            if (!aggressiveSearch)
            {
                if (callExpression != null)
                {
                    return this.FromExpression(callExpression, position);
                }

                return null;
            }

            // The backward walk only runs for scripts that failed to parse, such as while typing
            // f(a, with the call not yet closed.
            if (isValidScript)
            {
                return null;
            }

            // Starts from the first node covering the caret; failing that, it starts from the last
            // node that touches the caret line.
            var lastNode = nodes.FirstOrDefault(item => IsMatch(item, position)) ?? nodes.LastOrDefault(item => IsLineMatch(item, position));

            if (lastNode != null)
            {
                var nodeIndex = nodes.IndexOf(lastNode);

                // nodesToSkip holds enclosing nodes and the descendants of nested expressions so
                // that they are not counted as arguments, and skipCount adds each skipped
                // expression back as a single argument.
                var nodesToSkip = new HashSet<Node>();
                var skipCount = 0;

                while (nodeIndex >= 0)
                {
                    lastNode = nodes[nodeIndex];
                    nodeIndex--;

                    if (nodesToSkip.Contains(lastNode))
                    {
                        continue;
                    }

                    var isMatch = this.IsMatch(lastNode, position);

                    // A nested call, binary, array, new or unary expression that does not cover
                    // the caret is marked, together with its descendants, and counted once.
                    if (!isMatch && this.Skip(nodesToSkip, lastNode))
                    {
                        skipCount++;

                        continue;
                    }

                    if (isMatch)
                    {
                        // Nodes covering the caret are enclosing nodes, so they are excluded from
                        // the argument count but can still be the callee.
                        nodesToSkip.Add(lastNode);
                    }

                    if (!IsLineMatch(lastNode, position))
                    {
                        continue;
                    }

                    // The first node going backwards whose name is a known or local function is
                    // treated as the callee.
                    if (this.GetName(lastNode, out var nodeName) && (this.knownFunctions.Contains(nodeName) || this.localKnownFunctions.Contains(nodeName)))
                    {
                        var parameterIndex = this.TryFindParameterIndex(nodes, lastNode, nodesToSkip, position, skipCount);
                        return this.FromIdentifier(lastNode, position, parameterIndex);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Produces a name only for an Identifier, or for a member expression whose object and
        /// property are both identifiers; db.stories gives "db.stories", while a.b.c and a[0] give
        /// false.
        /// </summary>
        private bool GetName(Node node, out string name)
        {
            name = null;

            if (node is Identifier identifier)
            {
                name = identifier.Name;
                return true;
            }

            if (node is MemberExpression memberExpression)
            {
                var objectName = (memberExpression.Object as Identifier)?.Name;
                var propertyName = (memberExpression.Property as Identifier)?.Name;

                if (!string.IsNullOrWhiteSpace(objectName) && !string.IsNullOrWhiteSpace(propertyName))
                {
                    name = $"{objectName}.{propertyName}";
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// isValidScript becomes true only if ParseScript finishes without throwing; tolerant mode,
        /// regex adaptation, comments and tokens are all enabled.
        /// </summary>
        private void ParseScript(out List<Node> nodes, out bool isValidScript)
        {
            nodes = new List<Node>();
            isValidScript = false;

            var parserOptions = new ParserOptions
            {
                Tolerant = true,
                RegExpParseMode = RegExpParseMode.AdaptToInterpreted,
                Comments = true,
                Tokens = true,
            };

            try
            {
                // Out parameters cannot be captured by a lambda, so a local reference to the same
                // list is captured instead.
                var temp = nodes;
                
                new JavaScriptParser(parserOptions with { OnNodeCreated = n => temp.Add(n) }).ParseScript(document.Text);
                isValidScript = true;
            }
            catch (Exception)
            {
            }
        }

        private void UpdateLocalMembers(List<Node> nodes)
        {
            this.UpdateLocalVariables(nodes);
            this.UpdateLocalFunctions(nodes);
        }

        private void UpdateLocalVariables(List<Node> nodes)
        {
            // An empty parse leaves the current variable list untouched.
            if (nodes == null || !nodes.Any())
            {
                return;
            }

            // After the next two steps the set is exactly the names of the declared variables with
            // identifier ids; destructuring patterns are left out.
            var existedLocalVariables = this.localMembersDocumentation.Members.Where(item => item.MemberType == MemberType.LocalVariable).Select(item => item.Name).ToHashSet();
            var identifiers = nodes.OfType<VariableDeclarator>().Select(node => node.Id).OfType<Identifier>().Select(item => item.Name);
            
            existedLocalVariables.RemoveWhere(variable => !identifiers.Contains(variable));
            existedLocalVariables.AddRange(identifiers);

            var code = document.Text;

            // Drops any name that no longer appears anywhere in the document text, using an
            // ordinal substring search.
            existedLocalVariables.RemoveWhere(item => code.IndexOf(item, StringComparison.Ordinal) < 0);

            var oldLocalMemberNames = this.localMembersDocumentation.Members.Where(item => item.MemberType == MemberType.LocalVariable).Select(item => item.Name).ToHashSet();

            // When nothing changed, the list is neither rebuilt nor marked dirty.
            if (existedLocalVariables.SetEquals(oldLocalMemberNames))
            {
                return;
            }

            this.localMembersDocumentation.Members.RemoveAll(item => item.MemberType == MemberType.LocalVariable);

            // Entries are rebuilt in alphabetical order and carry null as their third argument.
            this.localMembersDocumentation.Members.AddRange(existedLocalVariables.OrderBy(item => item).Select(item => new MemberDocumentation(MemberType.LocalVariable, item, null)));
            this.localMembersDocumentation.MakeDirty();
        }

        private int TryFindParameterIndex(List<Node> nodes, Node node, HashSet<Node> nodesToSkip, TextViewPosition position, int skipCount)
        {
            // Counts the callee and every later node on the caret line that is not skipped, adds
            // the skipped expressions, and subtracts one for the callee; the callee plus two nodes
            // with skipCount 1 gives 3 + 1 - 1 = 3.
            var parameterIndex = nodes.SkipWhile(n => !ReferenceEquals(n, node))
                .Where(item => IsLineMatch(item, position))
                .Where(n => !nodesToSkip.Contains(n))
                .Count() + skipCount - 1;

            // With the caret at the start of the document there is no previous character to
            // inspect.
            if (this.editor.CaretOffset <= 0)
            {
                return parameterIndex;
            }

            var lastChar = this.document.GetCharAt(editor.CaretOffset - 1);
            var currentCaretOffset = this.editor.TextArea.Caret.Offset;
            var line = this.editor.Document.GetLineByOffset(currentCaretOffset);
            var text = this.editor.Document.GetText(line);

            var numCharsToRead = currentCaretOffset - line.Offset;

            text = text.Substring(0, numCharsToRead);

            // An odd count of double or single quotes in the line before the caret is taken to
            // mean the caret is inside a string literal.
            var quotationMarks = text.Count(a => a == '"');
            var apostrophes = text.Count(a => a == '\'');

            var insideStringOrChar = quotationMarks % 2 == 1 || apostrophes % 2 == 1;

            // Right after an operator, the index is lowered by one when the last node in the list
            // is a logical or binary expression or a variable declaration.
            if (lastChar is '+' or '-' or '*' or '/')
            {
                if (nodes[nodes.Count - 1].Type is Nodes.LogicalExpression or Nodes.BinaryExpression or Nodes.VariableDeclaration)
                {
                    parameterIndex--;
                }
            }

            // For a space before the caret outside a string, scans back to the first non-space
            // character; a comma or an opening parenthesis keeps the index, and anything else
            // lowers it by one.
            if (!char.IsLetterOrDigit(lastChar) && lastChar == ' ' && !(lastChar == ' ' && insideStringOrChar))
            {
                var iter = 1;

                while (lastChar == ' ')
                {
                    var pos = this.editor.CaretOffset - iter;

                    if (pos < 0)
                    {
                        break;
                    }

                    lastChar = this.document.GetCharAt(pos);
                    iter++;
                }

                if ((lastChar == ','))
                {
                    return parameterIndex;
                }

                if ((lastChar == '('))
                {
                    return parameterIndex;
                }

                if (!(lastChar == ','))
                {
                    parameterIndex--;
                }

                return parameterIndex;
            }

            return parameterIndex;
        }

        /// <summary>
        /// Every direct child is marked; deeper levels are marked only under children that are
        /// themselves one of the skipped expression kinds.
        /// </summary>
        private void DoSkip(HashSet<Node> nodesToSkip, Node node)
        {
            nodesToSkip.Add(node);

            node.ChildNodes.ForEach(item =>
            {
                nodesToSkip.Add(item);
                this.Skip(nodesToSkip, item);
            });
        }

        private bool Skip(HashSet<Node> nodesToSkip, Node node)
        {
            if (node is CallExpression or BinaryExpression or ArrayExpression or NewExpression or UnaryExpression)
            {
                this.DoSkip(nodesToSkip, node);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the node has no name that GetName accepts; offsets come from the
        /// node's own location, and the line start from the caret line.
        /// </summary>
        private LabelExpressionInfo FromIdentifier(Node identifier, TextViewPosition position, int? parameterIndex = null)
        {
            if (!this.GetName(identifier, out var name))
            {
                return null;
            }

            return new LabelExpressionInfo
            {
                FullName = name,
                FullNameStartOffset = document.GetOffset(identifier.Location.Start.Line, identifier.Location.Start.Column),
                FullNameEndOffset = document.GetOffset(identifier.Location.End.Line, identifier.Location.End.Column),
                LineStartOffset = document.GetOffset(position.Location.Line, 0),
                DocumentLineNumber = position.Line,
                ParameterIndex = parameterIndex
            };
        }

        private bool IsLineMatch(Node node, TextViewPosition position)
        {
            var startLine = node.Location.Start.Line;
            var endLine = node.Location.End.Line;

            if (position.Line >= startLine && position.Line <= endLine)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A node that spans several lines matches anywhere on those lines; on one line, a call
        /// uses an exclusive end so a caret just after ')' is outside it, while other nodes include
        /// their end so a caret right after foo still matches foo.
        /// </summary>
        private bool IsMatch(Node node, TextViewPosition position)
        {
            var startLine = node.Location.Start.Line;
            var endLine = node.Location.End.Line;

            if (position.Line >= startLine && position.Line <= endLine)
            {
                if (startLine == endLine)
                {
                    if (node is CallExpression)
                    {
                        return position.VisualColumn >= node.Location.Start.Column && position.VisualColumn < node.Location.End.Column;
                    }

                    return position.VisualColumn >= node.Location.Start.Column && position.VisualColumn <= node.Location.End.Column;
                }

                return true;
            }

            return false;
        }
    }
}
