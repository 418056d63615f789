// Stand-in for HandyControl's localized strings: the two the parts read.
namespace HandyControl.Properties.Langs
{
    public static class Lang
    {
        public static string UnknownSize => "Unknown size";

        public static string TooLarge => "Too large";
    }
}
