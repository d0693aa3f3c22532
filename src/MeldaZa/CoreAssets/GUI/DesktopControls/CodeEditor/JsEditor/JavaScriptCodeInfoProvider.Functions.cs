namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using Documentation;
    using Esprima.Ast;
    using Helpers;
    using ICSharpCode.AvalonEdit;
    using Intellisense;

    public sealed partial class JavaScriptCodeInfoProvider
    {
        /// <summary>
        /// Hint for a call whose arguments the caret lies between: the callee's info, with the
        /// number of arguments ending before the caret as ParameterIndex. Null when the callee has
        /// no plain name.
        /// </summary>
        private LabelExpressionInfo FromExpression(CallExpression callExpression, TextViewPosition position)
        {
            var nodeInfo = this.FromIdentifier(callExpression.Callee, position);

            if (nodeInfo == null)
            {
                return null;
            }

            nodeInfo.ParameterIndex = callExpression.Arguments.Count(argument =>
                argument.Location.End.Line < position.Line ||
                (argument.Location.End.Line == position.Line && argument.Location.End.Column <= position.VisualColumn));

            return nodeInfo;
        }

        /// <summary>
        /// Refreshes the functions declared in the script: their names in localKnownFunctions, and
        /// LocalFunction entries, with their parameter names, in the local members documentation.
        /// </summary>
        private void UpdateLocalFunctions(List<Node> nodes)
        {
            if (nodes == null || !nodes.Any())
            {
                return;
            }

            var functions = nodes.OfType<FunctionDeclaration>()
                .Where(item => item.Id != null)
                .GroupBy(item => item.Id.Name)
                .ToDictionary(group => group.Key, group => group.First().Params.OfType<Identifier>().Select(parameter => parameter.Name).ToList());

            this.localKnownFunctions.Clear();
            this.localKnownFunctions.AddRange(functions.Keys);

            var oldLocalFunctions = this.localMembersDocumentation.Members.Where(item => item.MemberType == MemberType.LocalFunction).ToList();

            // Leaves the documentation untouched when names and parameters are the same, so it is
            // not rebuilt on every keystroke.
            if (oldLocalFunctions.Count == functions.Count &&
                oldLocalFunctions.All(item => functions.TryGetValue(item.Name, out var parameters) && item.Parameters.Select(parameter => parameter.Name).SequenceEqual(parameters)))
            {
                return;
            }

            this.localMembersDocumentation.Members.RemoveAll(item => item.MemberType == MemberType.LocalFunction);
            this.localMembersDocumentation.Members.AddRange(functions.OrderBy(item => item.Key).Select(item =>
                new MemberDocumentation(MemberType.LocalFunction, item.Key, null, item.Value.Select(name => new ParameterDocumentation(name, ParameterType.Unspecified, null)).ToArray())));
            this.localMembersDocumentation.MakeDirty();
        }
    }
}
