/*
 * Builds the WPF flow documents that intellisense popups show for a script member, and styles the
 * controls that host them. Build puts everything into one paragraph: a header (member-type label,
 * prototype, an optional error line and the summary), then the parameter descriptions and a
 * "Returns" block, with sections separated by line breaks. The active parameter index is passed
 * down so that the parameter being typed can be emphasised in both the prototype and the parameter
 * list; -1 means no parameter is emphasised. WrapInScrollViewer adds scrolling and caps the height
 * of a built document at half the height of the screen under the mouse cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    internal static class DocumentationUiBuilder
    {
        /// <summary>
        /// The completion flag only selects which of the two theme backgrounds is used; every other
        /// property is the same for both kinds of popup.
        /// </summary>
        public static void ApplyDocumentationUiOptions(Control control, bool completion)
        {
            control.MaxWidth = 550;
            // A NaN width lets the control size itself to its content, while MaxWidth keeps it
            // from growing past 550.
            control.Width = double.NaN;
            control.Background = completion ? Theme.CompletionDocumentationHostBackgroud : Theme.InsightsDocumentationHostBackgroud;
            control.BorderBrush = Theme.DocumentationHostBorderBrush;
            control.BorderThickness = Theme.DocumentHostBorderThickness;
            control.FontFamily = Theme.DefaultFontFamily;
            control.Padding = new Thickness(0);
        }


        public static FlowDocumentScrollViewer WrapInScrollViewer(FlowDocument document)
        {
            // A null document gives a null viewer, so Build's null result for missing
            // documentation can be passed straight in.
            if (document == null)
            {
                return null;
            }

            var viewer = new FlowDocumentScrollViewer
                         {
                             Document = document, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Padding = new Thickness(0), BorderBrush = null, BorderThickness = new Thickness(0), FontFamily = Theme.DefaultFontFamily
                         };
            // The height cap is half the current screen's height, or 500 when the screen cannot be
            // read.
            var maxHeight = MyGetMaxHeight();
            if (maxHeight != null)
            {
                viewer.MaxHeight = maxHeight.Value;
            }

            return viewer;
        }

        /// <summary>
        /// Returns null when there is no documentation. Otherwise it joins the header, parameter
        /// and return sections into a single paragraph.
        /// </summary>
        public static FlowDocument Build(MemberDocumentation memberDocumentation, int? activeParameterIndex = null, string errorMessage = null)
        {
            if (memberDocumentation == null)
            {
                return null;
            }

            var document = new FlowDocument
                           {
                               LineHeight = 16, TextAlignment = TextAlignment.Left
                           };
            if (!activeParameterIndex.HasValue)
            {
                // -1 never equals a loop index, so leaving the index unset highlights no
                // parameter.
                activeParameterIndex = -1;
            }

            var inlines = new List<Inline>();
            inlines.AddRange(CreateFunctionHeader(memberDocumentation, activeParameterIndex.Value, errorMessage).Where(item => item != null));
            // The parameter section is added only if at least one parameter has a non-blank
            // description, and then every parameter is listed, including those with blank
            // descriptions.
            var parametersNotEmpty = memberDocumentation.Parameters.Any(p => !string.IsNullOrWhiteSpace(p.Description.Value));
            if (parametersNotEmpty)
            {
                var parameters = CreateParameters(memberDocumentation, activeParameterIndex.Value);
                if (parameters.Any())
                {
                    // Two line breaks leave an empty line between the header and the parameter
                    // section.
                    inlines.Add(new LineBreak());
                    inlines.Add(new LineBreak());
                    inlines.AddRange(parameters);
                }
            }

            // This is null when the return description is blank, so the separating line breaks are
            // skipped too.
            var functionReturnValue = MyGenerateFunctionReturnValueDescription(memberDocumentation);
            if (functionReturnValue != null)
            {
                inlines.Add(new LineBreak());
                inlines.Add(new LineBreak());
                inlines.AddRange(functionReturnValue);
            }

            var paragraph = new Paragraph();
            // All sections share one paragraph, so the inline LineBreaks are what separate them.
            paragraph.Inlines.AddRange(inlines);

            document.Blocks.Add(paragraph);
            return document;
        }

        /// <summary>
        /// Both function kinds get a parenthesised parameter list in the prototype.
        /// </summary>
        public static bool IsFunction(this MemberType type)
        {
            return type == MemberType.Function || type == MemberType.LocalFunction;
        }

        //int Test(int a, int b) / FunctionName
        public static IEnumerable<Run> CreatePrototype(MemberDocumentation memberDocumentation, int activeParameterIndex = -1)
        {
            // Only Function gets a leading result type, not LocalFunction. For example, a Function
            // with result Integer, parameters a and b of type Integer, and active index 1 gives
            // these runs: "int" plus a space, the name in bold, the opening bracket, the type of
            // a, "a" plus a comma, the type of b, "b" in bold, and the closing bracket.
            var runs = new List<Run>();
            Run run;
            if (memberDocumentation.MemberType == MemberType.Function)
            {
                run = CreateRun(StringExtensions.AppendSpace(GetTypeName(memberDocumentation.ResultType)));
                run.Foreground = Theme.ParametersTypeBrush;
                runs.Add(run);
            }

            run = CreateRun(memberDocumentation.Name);
            run.FontWeight = FontWeights.Bold;
            runs.Add(run);
            if (memberDocumentation.MemberType.IsFunction())
            {
                var bracketRun = CreateRun(GetBracket(true, true));
                runs.Add(bracketRun);
                for (var i = 0; i < memberDocumentation.Parameters.Count; i++)
                {
                    var parm = memberDocumentation.Parameters[i];
                    var name = parm.Name;
                    // Every parameter except the last gets a trailing comma.
                    if (parm != memberDocumentation.Parameters.Last())
                    {
                        name += StringExtensions.AppendComma(string.Empty, true);
                    }

                    var typeRun = CreateRun(StringExtensions.AppendSpace(GetTypeName(parm.ParameterType)));
                    typeRun.Foreground = Theme.ParametersTypeBrush;
                    runs.Add(typeRun);
                    var parmRun = CreateRun(name);
                    // Only the name of the active parameter is bolded; its type run keeps the
                    // normal weight.
                    if (i == activeParameterIndex)
                    {
                        parmRun.FontWeight = FontWeights.Bold;
                    }

                    runs.Add(parmRun);
                }

                bracketRun = CreateRun(GetBracket(true, false));
                runs.Add(bracketRun);
            }

            return runs;
        }

        #region - Private Methods

        /// <summary>
        /// Any value not listed throws ArgumentOutOfRangeException, and the exception propagates
        /// out of Build.
        /// </summary>
        private static string GetTypeName(ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Unspecified:
                    return "?";
                case ParameterType.Void:
                    return "void";
                case ParameterType.Enum:
                    return "Enum";
                case ParameterType.Integer:
                    return "int";
                case ParameterType.Float:
                    return "float";
                case ParameterType.String:
                    return "string";
                case ParameterType.Array:
                    return "Array";
                case ParameterType.Point:
                    return "Point";
                case ParameterType.BarSize:
                    return "BarSize";
                case ParameterType.Bool:
                    return "bool";
                case ParameterType.Color:
                    return "Color";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        private static System.Windows.Forms.Screen MyGetScreen()
        {
            // This uses the screen that contains the mouse cursor, not the caret; if the cursor
            // position cannot be read, it uses the primary screen.
            if (Vanara.PInvoke.User32.GetCursorPos(out var position))
            {
                return System.Windows.Forms.Screen.FromPoint(new global::System.Drawing.Point(position.X, position.Y));
            }

            return System.Windows.Forms.Screen.PrimaryScreen;
        }

        /// <summary>
        /// The result is half the screen bounds' height, so a 1080-pixel-high screen gives 540. It
        /// falls back to 500 when the bounds are empty or reading the screen throws.
        /// </summary>
        private static double? MyGetMaxHeight()
        {
            try
            {
                var currentScreen = MyGetScreen();

                if (!currentScreen.Bounds.IsEmpty)
                {
                    return currentScreen.Bounds.Height * 0.5;
                }
            }
            catch (Exception)
            {
                return 500;
            }

            return 500;
        }

        private static Run CreateError(string errorMessage)
        {
            var run = CreateRun(errorMessage);
            run.Foreground = Theme.IntellisenseErrorMessageForegroundBrush;
            return run;
        }

        private static Run CreateRun(string text)
        {
            // Every run gets a fixed size of 12 and the theme's default font family, whatever the
            // size of the document.
            return new Run(text)
                   {
                       FontSize = 12, FontFamily = Theme.DefaultFontFamily
                   };
        }

        /// <summary>
        /// Line breaks go between parameters but not after the last one, so the caller controls the
        /// spacing around the block. With no parameters the list is empty, and Build then adds
        /// nothing.
        /// </summary>
        private static IList<Inline> CreateParameters(MemberDocumentation memberDocumentation, int activeParameterIndex)
        {
            var parameterTexts = new List<Inline>();

            if (memberDocumentation.Parameters.Any())
            {
                for (int i = 0; i < memberDocumentation.Parameters.Count; i++)
                {
                    var parameterDocumentation = memberDocumentation.Parameters[i];
                    // A parameter is emphasised when its position equals the active index.
                    parameterTexts.AddRange(MyCreateParameter(parameterDocumentation, i == activeParameterIndex));
                    if (i != memberDocumentation.Parameters.Count - 1)
                    {
                        parameterTexts.Add(new LineBreak());
                    }
                }
            }

            return parameterTexts;
        }

        private static IEnumerable<Inline> MyCreateParameter(ParameterDocumentation parameterDocumentation, bool highlight)
        {
            return MyCreateKeyValueBlock2(parameterDocumentation.Name, parameterDocumentation.Description.Value, highlight);
        }

        /// <summary>
        /// Any member type not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetMemberTypeText(MemberType evalMember)
        {
            switch (evalMember)
            {
                case MemberType.Function:
                    return "Function";
                case MemberType.TemplateVariable:
                    return "Template Variable";
                case MemberType.Constant:
                    return "Constant";
                case MemberType.LocalVariable:
                    return "Local Variable";
                case MemberType.LocalFunction:
                    return "Local Function";
                default:
                    throw new ArgumentOutOfRangeException(nameof(evalMember), evalMember, null);
            }
        }

        /// <summary>
        /// Yields three runs: an opening bracket, the member-type text in light weight, and a
        /// closing bracket followed by a space, which sets the label apart from the prototype.
        /// </summary>
        private static IEnumerable<Run> GetMemberTypeDescription(MemberType evalMemberType)
        {
            var runSpacing = CreateRun(StringExtensions.AppendOpenBracket(string.Empty));
            yield return runSpacing;
            var typeRun = CreateRun($"{GetMemberTypeText(evalMemberType)}");
            typeRun.FontWeight = FontWeights.Light;
            yield return typeRun;
            var typeSeparator = CreateRun(StringExtensions.AppendSpace(StringExtensions.AppendCloseBracket(string.Empty)));
            yield return typeSeparator;
        }

        /// <summary>
        /// A key that is not blank becomes a demi-bold run with a colon, followed by the value run.
        /// For example, ("Returns", "x") gives "Returns" with a colon, then a space and "x". When
        /// highlighted, the key is dark blue and underlined and the value is italic.
        /// </summary>
        private static IEnumerable<Inline> MyCreateKeyValueBlock2(string key, string value, bool highlight = false)
        {
            if (!string.IsNullOrWhiteSpace(key))
            {
                var run = CreateRun(key + StringExtensions.AppendColon(string.Empty));
                run.FontWeight = FontWeights.DemiBold;
                if (highlight)
                {
                    run.Foreground = Brushes.DarkBlue;
                    run.TextDecorations = TextDecorations.Underline;
                }

                yield return run;
            }

            // The separating space is added only when a key run was emitted, so a keyless value
            // starts flush.
            var run2 = CreateRun(((string.IsNullOrWhiteSpace(key) ? string.Empty : StringExtensions.AppendSpace(string.Empty)) + value));
            if (highlight)
            {
                run2.FontStyle = FontStyles.Italic;
            }

            yield return run2;
        }

        private static IEnumerable<Inline> CreateFunctionSummary(MemberDocumentation memberDocumentation)
        {
            // Passing no key yields just the description run, without a label.
            return MyCreateKeyValueBlock2(null, memberDocumentation.Description.Value);
        }

        private static IEnumerable<Inline> MyGenerateFunctionReturnValueDescription(MemberDocumentation memberDocumentation)
        {
            // It returns null rather than an empty sequence, so Build can tell that there is no
            // return section.
            return string.IsNullOrWhiteSpace(memberDocumentation.ResultDescription?.Value)
                       ? null
                       : MyCreateKeyValueBlock2("Returns", memberDocumentation.ResultDescription.Value);
        }

        /// <summary>
        /// The round flag chooses parentheses or square brackets, and the start flag chooses the
        /// opening or closing one.
        /// </summary>
        private static string GetBracket(bool round, bool start)
        {
            if (round)
            {
                return start ? StringExtensions.AppendOpenParen(string.Empty) : StringExtensions.AppendCloseParen(string.Empty);
            }

            return start ? StringExtensions.AppendOpenBracket(string.Empty) : StringExtensions.AppendCloseBracket(string.Empty);
        }

        /// <summary>
        /// The order is: type label, prototype, the error on its own line if one is given, then a
        /// line break and the summary. The summary line is always added, even when its description
        /// is blank.
        /// </summary>
        private static IEnumerable<Inline> CreateFunctionHeader(MemberDocumentation memberDocumentation, int activeParameterIndex = -1, string errorMessage = null)
        {
            var stack = new List<Inline>();
            stack.AddRange(GetMemberTypeDescription(memberDocumentation.MemberType));
            stack.AddRange(CreatePrototype(memberDocumentation, activeParameterIndex));
            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                stack.Add(new LineBreak());
                stack.Add(CreateError(errorMessage));
            }

            stack.Add(new LineBreak());
            stack.AddRange(CreateFunctionSummary(memberDocumentation));

            return stack;
        }

        #endregion
    }
}
