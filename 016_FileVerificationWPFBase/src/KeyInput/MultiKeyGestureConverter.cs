using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace FileVerification.WPFBase.KeyInput
{
    /// <summary>
    /// Reads a gesture from text: steps are split by ',', and within a step modifier and key names
    /// are joined by '+' ("Ctrl+Shift+V, Ctrl+C"). Names are matched case-insensitively; "Ctrl"
    /// stands for Control, and a digit stands for its main-keyboard key.
    /// </summary>
    public class MultiKeyGestureConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                // Non-string values go to the base converter, which throws for types it cannot
                // convert.
                return base.ConvertFrom(context, culture, value);
            }

            var sequences = new List<KeySequence>();
            // Empty steps are dropped, so "Ctrl+C,,Ctrl+V" gives two steps. Text made only of
            // commas gives a gesture with no steps.
            foreach (var step in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var modifiers = ModifierKeys.None;
                var keys = new List<Key>();
                foreach (var part in step.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var name = part.Trim();
                    if (string.Equals(name, "Ctrl", StringComparison.OrdinalIgnoreCase))
                    {
                        name = nameof(ModifierKeys.Control);
                    }

                    // Enum.TryParse also accepts numeric text, so "1" would parse as a modifier
                    // value. The digit check sends such names down the key path instead.
                    if (Enum.TryParse(name, true, out ModifierKeys modifier) && !char.IsDigit(name[0]))
                    {
                        modifiers |= modifier;
                    }
                    else
                    {
                        // "5" becomes "D5", the main-keyboard key. Only a single digit is
                        // prefixed.
                        if (name.Length == 1 && char.IsDigit(name[0]))
                        {
                            name = "D" + name;
                        }

                        // An unknown key name makes Enum.Parse throw, so a bad gesture string
                        // fails the whole conversion.
                        keys.Add((Key)Enum.Parse(typeof(Key), name, true));
                    }
                }

                // A step with only modifiers, such as "Ctrl+Shift", yields a sequence with no
                // keys.
                sequences.Add(new KeySequence(modifiers, keys.ToArray()));
            }

            return new MultiKeyGesture(sequences);
        }
    }
}
