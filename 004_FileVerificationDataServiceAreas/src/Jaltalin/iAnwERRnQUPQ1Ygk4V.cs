// Hidden-string stand-in: the obfuscator's string table that DataGenerateService_Jaltalin.Readers.cs
// and DataGenerateService_Jaltalin.CreateTbxxNode.cs call. No string is decoded here; every call returns null.
namespace iAnwERRnQUPQ1Ygk4V
{
    public class kmsEaUhWlbjJUTPVq2
    {
        /// <summary>Returns null: the hidden string is not available.</summary>
        public static string CcsbAkmFs7(int id) => null;
    }

    public class B4RyNyZkmmWIMukw : kmsEaUhWlbjJUTPVq2 { }
    public class H2zXB7PC2D4ogqOY : kmsEaUhWlbjJUTPVq2 { }
    public class fTmgtiZ5PTSCXje6f : kmsEaUhWlbjJUTPVq2 { }
    public class iGxvQxk3xAQyltNE : kmsEaUhWlbjJUTPVq2 { }
}
