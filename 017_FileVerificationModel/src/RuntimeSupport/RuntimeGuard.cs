/*
 * An internal class whose static method and both constructors are empty, each marked NoInlining so
 * calls to them remain real calls.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

#pragma warning disable 1699

namespace RuntimeSupport
{
    class RuntimeGuard
    {
        #region Methods
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }
        #endregion
        #region Constructors & Destructors
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public RuntimeGuard()
        {
        }
        /// <summary>
        /// Declaring a static constructor makes the runtime run type setup exactly at first access.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static RuntimeGuard()
        {
        }
        #endregion
        #region Fields
        private static bool enabled;
        #endregion
    }
}
