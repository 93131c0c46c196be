/*
 * Plain data holder for an update check: availability, download and changelog URLs, and a
 * mandatory flag.
 */
using System;

namespace UnifyAutoUpdateLib
{
    public class UpdateInfoEventArgs : EventArgs
    {
        public bool IsUpdateAvailable { get; set; }

        public string DownloadURL { get; set; }

        public string ChangelogURL { get; set; }

        public bool Mandatory { get; set; }
    }
}
