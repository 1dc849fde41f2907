namespace BrataRex.Common.DebugInformation {
    public class DebugSettingProperties {
        
        private static DebugSettingProperties defaultInstance = new DebugSettingProperties();

        public static DebugSettingProperties Default {
            get {
                return defaultInstance;
            }
        }

        public void Save()
        {
            DebugSettings.Default.Save();
        }

        public void Reset()
        {
            DebugSettings.Default.Reset();
        }

        public bool Debug {
            get {
                return DebugSettings.Default.Debug;
            }
            set {
                DebugSettings.Default.Debug = value;
            }
        }
    }
}
