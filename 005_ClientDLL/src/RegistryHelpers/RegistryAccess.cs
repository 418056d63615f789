/*
 * Wraps basic registry operations under a caller-supplied root key. Reads return empty results
 * instead of throwing when a path is missing, and writes create the path as needed. Lookups open
 * keys with write access even when they only read.
 */
using System.Windows.Forms;
using Microsoft.Win32;
namespace RegistryHelpers
{
    class RegistryAccess
    {
        public RegistryAccess()
        {
        }
        /// <summary>
        /// Returns an empty string when either the subkey or the value is absent. Non-string values
        /// are converted with ToString.
        /// </summary>
        public string GetValue(RegistryKey keyName, string subkey, string key)
        {
            string Value = "";
            RegistryKey aimDir = keyName.OpenSubKey(subkey, true);
            if (aimDir != null)
            {
                object keyValue = aimDir.GetValue(key);
                if (keyValue != null)
                {
                    Value = keyValue.ToString();
                }
            }
            return Value;
        }
        /// <summary>
        /// Returns null, not an empty array, when the subkey is missing, so callers must check for
        /// null.
        /// </summary>
        public string[] GetSubKeyNames(RegistryKey keyName, string subKey)
        {
            RegistryKey aimDir = keyName.OpenSubKey(subKey, true);
            if (aimDir != null)
            {
                return aimDir.GetSubKeyNames();
            }
            return null;
        }
        /// <summary>
        /// CreateSubKey opens the key if it exists or creates the whole path. A null result makes
        /// the method return silently.
        /// </summary>
        public void SetValue(RegistryKey keyName, string subkey, string key, string value)
        {
            RegistryKey subKeyName = keyName.CreateSubKey(subkey);
            if (subKeyName == null)
            {
                return;
            }
            subKeyName.SetValue(key, value);
            subKeyName.Close();
        }
        /// <summary>
        /// Deletes the named child and its entire subtree only if it appears among the children of
        /// subKey. Otherwise it does nothing.
        /// </summary>
        public void DeleteSubKey(RegistryKey keyName, string subKey, string key)
        {
            RegistryKey aimDir = keyName.OpenSubKey(subKey, true);
            if (aimDir != null)
            {
                string[] aimNames = aimDir.GetSubKeyNames();
                foreach (string s in aimNames)
                {
                    if (s == key)
                    {
                        aimDir.DeleteSubKeyTree(key);
                    }
                }
            }
        }
        /// <summary>
        /// Checks for a direct child named key. It returns false when subKey itself does not exist.
        /// </summary>
        public bool SubKeyExists(RegistryKey keyName, string subKey, string key)
        {
            RegistryKey aimDir = keyName.OpenSubKey(subKey, true);
            if (aimDir != null)
            {
                string[] aimNames = aimDir.GetSubKeyNames();
                foreach (string s in aimNames)
                {
                    if (s == key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
