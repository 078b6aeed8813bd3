/*
 * Reply to the update check; URL is opened when the user accepts.
 */
using System;

namespace ModConflictDetector.Web
{
    public class UpdateResult : BaseResult
    {
        public bool IsNewVersion { get; set; }

        public string Version { get; set; }

        public string URL { get; set; }
    }
}
