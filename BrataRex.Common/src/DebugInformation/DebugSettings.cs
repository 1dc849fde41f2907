/*
 * Keeps one user-scoped Debug flag in the .NET settings store. All callers share the synchronized
 * Default instance, and the flag reads False until a user value is saved.
 */
using System.Configuration;

namespace BrataRex.Common.DebugInformation
{
    public sealed class DebugSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that threads can share it.
        /// </summary>
        private static DebugSettings defaultInstance = (DebugSettings)Synchronized(new DebugSettings());

        public static DebugSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Debug
        {
            get { return (bool)this["Debug"]; }
            set { this["Debug"] = value; }
        }
    }
}
