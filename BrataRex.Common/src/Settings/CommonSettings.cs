/*
 * Holds one user-scoped flag, ActivateAlarmBlink, in the .NET settings store. It defaults to True
 * and is read and written through the shared, synchronized Default instance.
 */
using System.Configuration;

namespace BrataRex.Common
{
    public sealed class CommonSettings : ApplicationSettingsBase
    {
        private static CommonSettings defaultInstance = (CommonSettings)Synchronized(new CommonSettings());

        public static CommonSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ActivateAlarmBlink
        {
            get { return (bool)this["ActivateAlarmBlink"]; }
            set { this["ActivateAlarmBlink"] = value; }
        }
    }
}
