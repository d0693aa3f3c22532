/*
 * Holds small predicates that the script editor's intellisense uses to decide when to open or hold
 * back completion. They classify keys and read the current WPF keyboard modifiers. They also look
 * at the caret's line in the editor document to detect a "//" comment or a var/let declaration in
 * progress.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ICSharpCode.AvalonEdit;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    internal static class EditorHelper
    {
        /// <summary>
        /// These keys move the caret or delete text, not type it.
        /// </summary>
        static readonly HashSet<Key> NavigationKeys = new HashSet<Key>
                                                      {
                                                          Key.Left,
                                                          Key.Right,
                                                          Key.Home,
                                                          Key.End,
                                                          Key.PageDown,
                                                          Key.PageUp,
                                                          Key.Back,
                                                          Key.Delete,
                                                          Key.Up,
                                                          Key.Down,
                                                      };

        static readonly HashSet<char> SpecialCharacters = new HashSet<char>
                                                          {
                                                              '^', '&'
                                                          };

        /// <summary>
        /// Returns true if any character of the expression is in the set; blank or null input
        /// returns false.
        /// </summary>
        public static bool ContainsSpecialCharacters(string expression)
        {
            return !string.IsNullOrWhiteSpace(expression) && expression.Any(character => SpecialCharacters.Contains(character));
        }

        public static bool IsNavigationKey(Key key)
        {
            return NavigationKeys.Contains(key);
        }

        public static bool IsIntellisenseTriggerKeyPressed(char key)
        {
            // char.IsLetter accepts any Unicode letter, so non-Latin letters also trigger
            // intellisense, while digits do not.
            return char.IsLetter(key) || key == '_';
        }

        public static bool IsControlKeyPressed()
        {
            var modifiers = Keyboard.Modifiers;
            return modifiers.HasFlag(ModifierKeys.Control);
        }

        public static bool IsSelectionKeyPressed()
        {
            var modifiers = Keyboard.Modifiers;
            // Either Shift or Alt counts as a selection modifier.
            return modifiers.HasFlag(ModifierKeys.Shift) || modifiers.HasFlag(ModifierKeys.Alt);
        }

        /// <summary>
        /// The offset is a 1-based caret column on the untrimmed line. For "  x = 1; // c", the
        /// leading length is 2 and "//" is at index 7 of the trimmed text. Column 14 gives 7 &lt;
        /// 11, which is inside the comment, while column 10, just before the slashes, gives 7 &lt;
        /// 7, which is false.
        /// </summary>
        public static bool IsInComment(string currentLineText, int offset)
        {
            if (string.IsNullOrWhiteSpace(currentLineText))
            {
                return false;
            }

            var leadingLength = currentLineText.Length - currentLineText.TrimStart().Length;
            currentLineText = currentLineText.Trim();

            string[] comments =
            {
                "//"
            };
            if (comments.Any(comment => currentLineText.StartsWith(comment, System.StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            try
            {
                foreach (var comment in comments)
                {
                    var commentIndex = currentLineText.IndexOf(comment, System.StringComparison.OrdinalIgnoreCase);
                    if (commentIndex >= 0 && commentIndex < offset - 1 - leadingLength)
                    {
                        return true;
                    }
                }

                // Blank lines returned earlier, so the trimmed text is not empty here and this
                // returns false.
                return string.IsNullOrWhiteSpace(currentLineText);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool IsCaretInComment(this CodeTextEditor textEditor)
        {
            var currentOffset = textEditor.TextArea.Caret.Offset;
            var currentLine = textEditor.Document.GetLineByOffset(currentOffset);
            // The caret's Column is passed as the offset that IsInComment expects.
            return IsInComment(textEditor.Document.GetText(currentLine), textEditor.TextArea.Caret.Column);
        }

        /// <summary>
        /// It looks only at the text from the line start up to the caret. A last word of 1 to 3
        /// characters starting with "v" or "l" returns true, for example "x = v" or "len". So does
        /// an exact previous word "var" or "let", for example "let fo".
        /// </summary>
        public static bool IsVariableDeclaration(this CodeTextEditor textEditor)
        {
            var currentOffset = textEditor.TextArea.Caret.Offset;
            var currentLine = textEditor.Document.GetLineByOffset(currentOffset);
            var lineText = textEditor.Document.GetText(currentLine.Offset, currentOffset - currentLine.Offset);
            var lastWord = GetLastWord(lineText);
            var previousWord = GetPreviousWord(lineText);

            if (!string.IsNullOrWhiteSpace(lastWord))
            {
                if (lastWord.Length <= 3)
                {
                    if (!lastWord.StartsWith("v") && !lastWord.StartsWith("va") && !lastWord.Equals("var"))
                    {
                        if (lastWord.StartsWith("l") || lastWord.StartsWith("le") || lastWord.Equals("let"))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            if (!string.Equals(previousWord, "var") && !string.Equals(previousWord, "let"))
            {
                return false;
            }

            return true;
        }

        static string GetPreviousWord(string text)
        {
            // It splits on single spaces, so "var " has an empty last word and "var" as the
            // previous word. One-word text returns that word itself.
            string[] allWords = text.Split(' ');
            if (allWords.Length > 1)
            {
                return allWords[allWords.Length - 2];
            }

            return allWords.LastOrDefault();
        }

        static string GetLastWord(string text)
        {
            // Text ending in a space yields an empty last word, which the caller treats as blank.
            string[] lastWord = text.Split(' ');
            return lastWord.LastOrDefault();
        }
    }
}
