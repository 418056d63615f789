// Hidden-string stand-in: the obfuscator's table of property-changed arguments (hidden
// property names) that ProjectInfoTableViewModel and OutputFilePreviewViewModel raise as
// DHOeoJovsKrtSglJZN.K7cnHpJMlGNrlu6bQ9.X. The names are not decoded; every member is null.
using System.ComponentModel;

namespace DHOeoJovsKrtSglJZN
{
    public static class K7cnHpJMlGNrlu6bQ9
    {
        public static PropertyChangedEventArgs UZRBSjJj26 => null;
        public static PropertyChangedEventArgs hw1B9olbjC => null;
        public static PropertyChangedEventArgs aRHBhPPG8P => null;
        public static PropertyChangedEventArgs MVWBKriwoo => null;
        public static PropertyChangedEventArgs SZ1Bf1J079 => null;
        public static PropertyChangedEventArgs X0IyzKPPUw => null;
        public static PropertyChangedEventArgs atBBDO3jce => null;
    }
}
