/*
 * A key gesture that fires on a sequence of keys rather than on a single key. Matches keeps its
 * progress in the instance: each expected key advances the index and is marked handled, and the
 * gesture reports a match only when the final key arrives. A wrong key or a pause of more than one
 * second resets the sequence. The base gesture receives Key.None, and the display string joins the
 * modifiers and keys with '+'.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;

    public sealed class KeyGestureExt : KeyGesture
    {
        private const char ConstModifiersDelimiter = '+';

        private static readonly TimeSpan MaximumDelayBetweenKeyPresses = TimeSpan.FromSeconds(1);
        private static readonly KeyConverter KeyConverter = new();
        private static readonly ModifierKeysConverter ModifierKeysConverter = new();
        /// <summary>
        /// The keys to press in order, copied at construction.
        /// </summary>
        private readonly IList<Key> keys;

        /// <summary>
        /// Position of the next expected key; 0 means no sequence is in progress.
        /// </summary>
        private int currentKeyIndex;
        private DateTime lastKeyPress;

        #region Constructors and Destructors

        public KeyGestureExt(ModifierKeys modifiers, params Key[] keys)
            : this(keys, modifiers, MyCreateDisplayString(keys, modifiers))
        {
        }

        public KeyGestureExt(IEnumerable<Key> keys, ModifierKeys modifiers, string displayString)
            : base(Key.None, modifiers, displayString)
        {
            this.keys = new List<Key>(keys);
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
        {
            if (inputEventArgs is KeyEventArgs keyEventArgs && IsDefinedKey(keyEventArgs.Key))
            {
                // A late key is rejected and only resets the index; it is not retried as the first
                // key of a new sequence.
                if (currentKeyIndex != 0 && DateTime.Now - lastKeyPress > MaximumDelayBetweenKeyPresses)
                {
                    currentKeyIndex = 0;
                    return false;
                }

                // Modifiers are compared only on the first key, so later keys may be pressed with
                // or without them.
                if (currentKeyIndex == 0 && Modifiers != Keyboard.Modifiers)
                {
                    currentKeyIndex = 0;
                    return false;
                }

                // A wrong key resets the sequence and is likewise not retried as a first key.
                if (keys[currentKeyIndex] != keyEventArgs.Key)
                {
                    currentKeyIndex = 0;
                    return false;
                }

                currentKeyIndex++;

                // A partial match marks the key handled so it does not reach other handlers, and
                // starts the delay timer.
                if (currentKeyIndex != keys.Count)
                {
                    lastKeyPress = DateTime.Now;
                    keyEventArgs.Handled = true;
                    return false;
                }

                // Resetting after a full match lets the same sequence fire again.
                currentKeyIndex = 0;

                return true;
            }

            return false;
        }

        #endregion Public Methods and Operators

        // A..Z or F1..F12, etc
        private static bool IsDefinedKey(Key key) => key >= 0 && key <= Key.OemClear;

        /// <summary>
        /// Modifiers Control with keys K and D give "Ctrl+K+D"; the keys Oem1, Add and Subtract get
        /// their own text instead of the converter's.
        /// </summary>
        private static string MyCreateDisplayString(Key[] keys, ModifierKeys modifiers)
        {
            var sb = new StringBuilder();

            if (modifiers != ModifierKeys.None)
            {
                sb.Append(
                    ModifierKeysConverter.ConvertTo(
                        null,
                        System.Globalization.CultureInfo.InvariantCulture,
                        modifiers,
                        typeof(string)));

                sb.Append(ConstModifiersDelimiter);
            }

            for (int i = 0; i < keys.Length; ++i)
            {
                var key = keys[i];

                string key2;

                switch (key)
                {
                    case Key.Oem1:
                        key2 = ";";
                        break;
                    case Key.Add:
                        key2 = "Num +";
                        break;
                    case Key.Subtract:
                        key2 = "Num -";
                        break;
                    default:
                        key2 = KeyConverter.ConvertTo(null, System.Globalization.CultureInfo.InvariantCulture, key, typeof(string)) as string;
                        break;
                }

                sb.Append(key2);

                if (i != keys.Length - 1)
                {
                    sb.Append(ConstModifiersDelimiter);
                }
            }

            return sb.ToString();
        }
    }
}
