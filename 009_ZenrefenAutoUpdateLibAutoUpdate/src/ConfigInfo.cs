namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    /// <summary>
    /// What the update manifest on the server says, as UpdateHelper.GetServerVersion reads it.
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>Version of the updater program on the server.</summary>
        public string UpdateAppVersion { get; set; }

        /// <summary>Where the updater program itself is downloaded from.</summary>
        public string UpdateAppUrl { get; set; }

        public string MainVersion { get; set; }

        /// <summary>A mandatory update: it cannot be declined.</summary>
        public bool IsHaveTo { get; set; }

        public int ViceVersion { get; set; }

        /// <summary>Release notes shown to the user.</summary>
        public string UpdateInfo { get; set; }

        public string UpdateLibHash { get; set; }
    }
}
