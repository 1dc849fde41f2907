/*
 * Exposes one shared instance that passes Save, Reset and the ActivateAlarmBlink flag straight to
 * CommonSettings.Default, so every read and write through it lands on that single settings object.
 */
namespace BrataRex.Common
{
    public class CommonSettingsProperties
    {
        /// <summary>
        /// Built once when the class is first used, and Default returns it every time.
        /// </summary>
        private static CommonSettingsProperties defaultInstance = new CommonSettingsProperties();

        public static CommonSettingsProperties Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public void Save()
        {
            CommonSettings.Default.Save();
        }

        public void Reset()
        {
            CommonSettings.Default.Reset();
        }

        public bool ActivateAlarmBlink
        {
            get
            {
                return CommonSettings.Default.ActivateAlarmBlink;
            }
            set
            {
                CommonSettings.Default.ActivateAlarmBlink = value;
            }
        }

    }
}
