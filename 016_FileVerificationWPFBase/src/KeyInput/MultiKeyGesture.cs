using System.Collections.Generic;
using System.Windows.Input;

namespace FileVerification.WPFBase.KeyInput
{
    /// <summary>
    /// One step of a key gesture: the modifiers held and the keys pressed with them.
    /// </summary>
    public class KeySequence
    {
        public KeySequence(ModifierKeys modifiers, params Key[] keys)
        {
            Modifiers = modifiers;
            Keys = new List<Key>(keys);
        }

        public ModifierKeys Modifiers { get; }

        public IList<Key> Keys { get; }
    }

    /// <summary>
    /// A key gesture of one or more steps, such as "Ctrl+V" or "Ctrl+K, Ctrl+C".
    /// </summary>
    public class MultiKeyGesture
    {
        public MultiKeyGesture(IEnumerable<KeySequence> keySequences)
        {
            KeySequences = new List<KeySequence>(keySequences);
        }

        public IList<KeySequence> KeySequences { get; }
    }
}
