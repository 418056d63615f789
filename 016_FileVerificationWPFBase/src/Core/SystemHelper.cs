using System.Security.Principal;
using System.Windows;

namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// Facts about the running system: the user's rights and the screen's scaling.
    /// </summary>
    public static class SystemHelper
    {
        /// <summary>
        /// Screen scaling as the factor of device pixels to logical (96 dpi) units.
        /// </summary>
        public static double ScaleRate
        {
            get
            {
                using (var g = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
                {
                    return g.DpiX / 96d;
                }
            }
        }

        /// <summary>
        /// Whether the current user runs with the Administrators role.
        /// </summary>
        public static bool IsAdministrator()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Converts a rectangle in device pixels to logical units.
        /// </summary>
        public static Rect DeviceToLogicalUnits(Rect rect)
        {
            var rate = ScaleRate;
            return new Rect(rect.X / rate, rect.Y / rate, rect.Width / rate, rect.Height / rate);
        }
    }
}
