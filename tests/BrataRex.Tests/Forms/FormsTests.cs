/*
 * Drives the WinForms parts of BrataRex.Common on a real display. It covers a ToolStripMenu that
 * floats in its own tool window and takes its colours from ToolStripSettings, the debug console
 * and info forms that MelneniaDebug opens only while the Debug setting is on, and the save and
 * reset of the settings wrappers. The tests change process-wide singletons and open forms, so each
 * one restores the settings or closes its forms in a finally block before the next test runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrataRex.Common;
using BrataRex.Common.DebugInformation;
using Xunit;

namespace BrataRex.Tests.Forms
{
    // The forms share the settings singletons and MelneniaDebug's console: one class, so the tests
    // run one after another. Run under a display (xvfb-run).
    public class FormsTests
    {
        /// <summary>
        /// The static constructor runs before any test touches the settings, so every Save and
        /// Reload in this class goes to a folder named by a new Guid and starts from defaults.
        /// </summary>
        static FormsTests()
        {
            // Mono keeps user settings under XDG_DATA_HOME: a fresh folder, so no settings file exists yet.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME",
                Path.Combine(Path.GetTempPath(), "BrataRexForms" + Guid.NewGuid().ToString("N")));
        }

        static T Open<T>() where T : Form
        {
            // SingleOrDefault gives null when no form of that type is open and throws when two
            // are, so a test also fails if a stale console or info form was left behind.
            return Application.OpenForms.OfType<T>().SingleOrDefault();
        }

        [Fact]
        public void ToolbarFloatsInItsOwnFormAndClosesWithIt()
        {
            Form owner = new Form();
            ToolStripMenu bar = new ToolStripMenu { Text = "Bar" };
            owner.Controls.Add(bar);
            owner.Show();
            // Taken before OpenInForm moves the bar; the tool form is expected 5 pixels to the
            // right of this corner and 5 pixels below it.
            Point corner = bar.PointToScreen(Point.Empty);

            // The first call makes a separate form owned by owner, titles it with the bar's Text
            // and fills it with the bar.
            bar.OpenInForm(owner);
            Form tool = (Form)bar.Parent;
            Assert.NotSame(owner, tool);
            Assert.Same(owner, tool.Owner);
            Assert.True(tool.Visible);
            Assert.Equal("Bar", tool.Text);
            Assert.Equal(FormBorderStyle.FixedToolWindow, tool.FormBorderStyle);
            Assert.Equal(new Point(corner.X + 5, corner.Y + 5), tool.Location);
            Assert.Equal(DockStyle.Fill, bar.Dock);

            // Later calls toggle the visibility of the same form rather than making a new one.
            bar.OpenInForm(owner);
            Assert.False(tool.Visible);
            bar.OpenInForm(owner);
            Assert.True(tool.Visible);
            Assert.Same(tool, bar.Parent);

            // Closing the floating form disposes the bar along with it.
            bar.CloseForm();
            Assert.True(tool.IsDisposed);
            Assert.True(bar.IsDisposed);
            owner.Close();
        }

        [Fact]
        public void ToolbarTakesItsColoursFromSettingsAndFromGivenColours()
        {
            ToolStripSettings s = ToolStripSettings.Default;
            // Reset comes first, so the asserted colours are the defaults whatever an earlier run
            // saved.
            s.Reset();
            Form owner = new Form();
            ToolStripMenu bar = new ToolStripMenu();
            owner.Controls.Add(bar);
            owner.Show();
            try
            {
                // Applied when the toolbar is created; the setting GradientEnd begins the gradient.
                ProfessionalColorTable table = ((ToolStripProfessionalRenderer)bar.Renderer).ColorTable;
                // Without AlwaysHorizontal, the begin and end settings are swapped in the colour
                // table.
                Assert.Equal(s.GradientEnd, table.ToolStripGradientBegin);
                Assert.Equal(s.GradientBegin, table.ToolStripGradientEnd);
                Assert.Equal(s.GradientMiddle, table.ToolStripGradientMiddle);
                Assert.Equal(s.ButtonPressedHighlight, table.ButtonPressedGradientBegin);
                Assert.Equal(s.ButtonCheckedHighlight, table.ButtonCheckedHighlight);
                Assert.Equal(s.ButtonSelectedBorder, table.ButtonSelectedBorder);
                Assert.Equal(s.FontColor, bar.ForeColor);
                Assert.Equal(s.Font, bar.Font);

                // With AlwaysHorizontal, both gradient ends take GradientBegin once UpdateSettings
                // applies the settings again.
                bar.AlwaysHorizontal = true;
                bar.UpdateSettings();
                table = ((ToolStripProfessionalRenderer)bar.Renderer).ColorTable;
                Assert.Equal(s.GradientBegin, table.ToolStripGradientBegin);
                Assert.Equal(s.GradientBegin, table.ToolStripGradientEnd);

                // Given colours go to gradient begin, end and middle in that order, while the
                // button colours still come from the settings.
                bar.UpdateSettings(Color.Red, Color.Green, Color.Blue);
                table = ((ToolStripProfessionalRenderer)bar.Renderer).ColorTable;
                Assert.Equal(Color.Red, table.ToolStripGradientBegin);
                Assert.Equal(Color.Green, table.ToolStripGradientEnd);
                Assert.Equal(Color.Blue, table.ToolStripGradientMiddle);
                Assert.Equal(s.ButtonSelectedHighlight, table.ButtonSelectedHighlight);

                // With OwnColor off, the renderer is exactly the stock
                // ToolStripProfessionalRenderer, not a type derived from it.
                s.OwnColor = false;
                bar.UpdateSettings();
                Assert.Equal(typeof(ToolStripProfessionalRenderer), bar.Renderer.GetType());
            }
            finally
            {
                s.Reset();
                owner.Close();
            }
        }

        [Fact]
        public void DebugConsoleAndInfoFormShowOnlyWhenDebugIsOn()
        {
            try
            {
                // With Debug off, neither WriteLine nor Show may open a form.
                DebugSettingProperties.Default.Debug = false;
                MelneniaDebug.WriteLine("off");
                MelneniaDebug.Show("Info", "off");
                Assert.Null(Open<ConsoleForm>());
                Assert.Null(Open<InfoForm>());

                DebugSettingProperties.Default.Debug = true;
                MelneniaDebug.WriteLine("one");
                ConsoleForm console = Open<ConsoleForm>();
                Assert.True(console.TopMost);
                // The console's first control holds the written text, and each line ends in
                // Environment.NewLine.
                Assert.Equal("one" + Environment.NewLine, console.Controls[0].Text);

                // Closed by the user, the console is disposed; the next line opens a new one.
                console.Close();
                MelneniaDebug.WriteLine("two");
                Assert.NotSame(console, Open<ConsoleForm>());
                Assert.Equal("two" + Environment.NewLine, Open<ConsoleForm>().Controls[0].Text);

                MelneniaDebug.Show("Info", "details");
                InfoForm info = Open<InfoForm>();
                Assert.True(info.TopMost);
                Assert.Equal("Info", info.Text);
                Assert.Equal("details", info.Controls[0].Text);
            }
            finally
            {
                DebugSettingProperties.Default.Debug = false;
                // ToArray copies the list because closing a form removes it from
                // Application.OpenForms while the list is being walked.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f is ConsoleForm || f is InfoForm)
                        f.Close();
            }
        }

        [Fact]
        public void SettingsWrappersSaveAndReset()
        {
            CommonSettingsProperties common = CommonSettingsProperties.Default;
            common.ActivateAlarmBlink = false;
            // Save followed by Reload reads the stored value back, which shows it reached the
            // settings file and not just memory.
            common.Save();
            CommonSettings.Default.Reload();
            Assert.False(common.ActivateAlarmBlink);
            // Reset restores the default, and Reload afterwards still reads the default, so the
            // default is what is stored.
            common.Reset();
            Assert.True(common.ActivateAlarmBlink);
            CommonSettings.Default.Reload();
            Assert.True(common.ActivateAlarmBlink);

            DebugSettingProperties debug = DebugSettingProperties.Default;
            debug.Debug = true;
            debug.Save();
            DebugSettings.Default.Reload();
            Assert.True(debug.Debug);
            debug.Reset();
            Assert.False(debug.Debug);
            DebugSettings.Default.Reload();
            Assert.False(debug.Debug);
        }
    }
}
