/*
 * Shows debug output only while the Debug setting is on: Show opens a new info window per call,
 * WriteLine appends text to one console window held in a static field, and Beep sounds the console
 * speaker.
 */
using System;
using BrataRex.Common.DebugInformation;

namespace BrataRex.Common.DebugInformation
{
    public static class MelneniaDebug
    {
        // static storage
        static ConsoleForm consoleForm = new ConsoleForm();

        /// <summary>
        /// Read on every call, so changing the setting takes effect at once.
        /// </summary>
        public static bool Activate
        {
            get { return DebugSettingProperties.Default.Debug; }
        }

        public static void Show(string caption, string info)
        {
            if (Activate)
            {
                InfoForm infoForm = new InfoForm(caption, info);

                infoForm.Show();
                infoForm.TopMost = true;
            }
        }

        public static void WriteLine(string value)
        {
            if (Activate)
            {
                // If showing the stored window throws, it is replaced by a new one before the text
                // is added.
                try
                {
                    consoleForm.Show();
                    consoleForm.TopMost = true;
                }
                catch (Exception)
                {
                    consoleForm = new ConsoleForm();
                    consoleForm.Show();
                    consoleForm.TopMost = true;
                }
                consoleForm.AddInfoText(value);
            }
        }

        public static void Beep(int frequency, int duration)
        {
            if (Activate)
            {
                Console.Beep(frequency, duration);
            }
        }
    }
}
