/*
 * Fills the public fields of a type, found by metadata token in this assembly's manifest module,
 * each with a delegate for a method whose token is derived from that field's own token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FileVerification.Common.Strings
{
  internal class DelegateBinder
  {
    internal static Module ownModule;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void BindDelegates(int typemdt)
    {
      Type type = DelegateBinder.ownModule.ResolveType(33554432 + typemdt);
      foreach (FieldInfo field in type.GetFields())
      {
        MethodInfo methodInfo = (MethodInfo) DelegateBinder.ownModule.ResolveMethod(field.MetadataToken + 100663296);
        // SetValue with a null target works only for static fields, and the delegate takes the
        // resolved type itself as its delegate type.
        field.SetValue((object) null, (object) (MulticastDelegate) Delegate.CreateDelegate(type, methodInfo));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static DelegateBinder()
    {
      DelegateBinder.ownModule = typeof (DelegateBinder).Assembly.ManifestModule;
    }

    internal delegate void ObjectHandler(object o);
  }
}
