/*
 * A ToolStrip whose colors and font come from ToolStripSettings and which can be moved into a
 * floating tool window. UpdateSettings picks either a CustomToolStripRenderer built on a
 * CustomColorTable or the stock professional renderer; it runs automatically from OnCreateControl,
 * and callers can run it again after settings change. OpenInForm moves the strip into a lazily
 * created form, later calls toggle that form's visibility, and CloseForm closes it. WndProc
 * changes mouse activation so that a click on an inactive window still reaches the strip.
 */
using System.Windows.Forms;
using System.Drawing;
using BrataRex.Common;

namespace BrataRex.Common
{
    public class ToolStripMenu : ToolStrip, IUpdateSettings
    {
        private const uint WM_MOUSEACTIVATE = 0x0021;
        private const uint MA_ACTIVATE = 1;
        private const uint MA_ACTIVATEANDEAT = 2;
        private const uint MA_NOACTIVATE = 3;
        private const uint MA_NOACTIVATEANDEAT = 4;

        /// <summary>
        /// Created on the first OpenInForm call and kept afterwards; before that it is null, so
        /// CloseForm does nothing.
        /// </summary>
        private Form floatForm;

        public int f = 0;
        private bool alwaysHorizontal = false;
        public ToolStripMenu()
        {
            
        }
        /// <summary>
        /// Read only by the parameterless UpdateSettings; when true, both ends of the strip
        /// gradient use GradientBegin.
        /// </summary>
        public bool AlwaysHorizontal
        {
            get { return this.alwaysHorizontal; }
            set { this.alwaysHorizontal = value; }
        }

        public void CloseForm()
        {
            if (floatForm != null)
            {
                floatForm.Close();
            }
        }

        public void OpenInForm(Control c)
        {
            // Taken before the strip is moved into the new form, because after reparenting
            // PointToScreen would measure from inside that form.
            Point location = this.PointToScreen(Point.Empty);

            if (floatForm == null)
            {
                floatForm = new Form();
                floatForm.StartPosition = FormStartPosition.Manual;
                floatForm.ControlBox = false;

                // The window opens slightly down and right of the strip: a strip at screen point
                // (100, 200) puts the form at (105, 205).
                Point point = location;
                point.Offset(5, 5);

                floatForm.Location = point;
                floatForm.Text = this.Text;
                floatForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                // Sized from the strip's current size before Dock is set to Fill, so the window
                // starts just large enough to show it.
                floatForm.ClientSize = this.Size;

                // A control has a single parent, so adding the strip here removes it from wherever
                // it was docked.
                floatForm.Controls.Add(this);
                this.Visible = true;
                this.Dock = DockStyle.Fill;
                // Passing c makes it the owner, so the floating window stays above it and is
                // minimized with it.
                floatForm.Show(c);

            }
            else if (floatForm.Visible)
            {
                floatForm.Hide();
            }
            else if (!floatForm.Visible)
            {
                floatForm.Show(c);
            }
        }


    
        protected override void WndProc(ref Message m)
        {

            base.WndProc(ref m);

            // After base handling, a reply of MA_ACTIVATEANDEAT (activate the window and discard
            // the click) is changed to MA_ACTIVATE, so the same click that activates the window
            // also reaches the strip's items.
            if (m.Msg == WM_MOUSEACTIVATE && (uint)m.Result == MA_ACTIVATEANDEAT)
            {
                m.Result = (System.IntPtr)MA_ACTIVATE;
            }

        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Applies the settings once the handle exists, so a new strip is styled without an
            // explicit call.
            this.UpdateSettings();
    
        }

        /// <summary>
        /// Uses the given gradient colors directly and ignores AlwaysHorizontal; button highlight
        /// colors still come from settings through the color table.
        /// </summary>
        public void UpdateSettings(Color gradientBegin, Color gradientEnd, Color gradientMiddle)
        {
            // Tooltips are turned off whenever Variables.ClientRunInAvalon is true, whichever
            // renderer is chosen.
            this.ShowItemToolTips = !Variables.ClientRunInAvalon;
            if (ToolStripSettings.Default.OwnColor)
            {
                this.ForeColor = ToolStripSettings.Default.FontColor;
                this.Font = ToolStripSettings.Default.Font;
                this.Renderer = new CustomToolStripRenderer(new CustomColorTable(gradientBegin, gradientEnd, gradientMiddle));

            }
            else
            {
                this.Renderer = new ToolStripProfessionalRenderer();
            }
        }

        public void UpdateSettings()
        {
            this.ShowItemToolTips = !Variables.ClientRunInAvalon;
            if (ToolStripSettings.Default.OwnColor)
            {
                this.ForeColor = ToolStripSettings.Default.FontColor;
                this.Font = ToolStripSettings.Default.Font;

                if (this.alwaysHorizontal)
                {
                    // The table's begin and end both get GradientBegin, so the strip has no
                    // gradient across that axis.
                    this.Renderer = new CustomToolStripRenderer(new CustomColorTable(ToolStripSettings.Default.GradientBegin,
                            ToolStripSettings.Default.GradientBegin, ToolStripSettings.Default.GradientMiddle));

                }
                else
                {
                    // The table's begin gets the settings' GradientEnd and its end gets
                    // GradientBegin, so the strip gradient runs from GradientEnd to GradientBegin.
                    this.Renderer = new CustomToolStripRenderer(new CustomColorTable(ToolStripSettings.Default.GradientEnd,
                            ToolStripSettings.Default.GradientBegin, ToolStripSettings.Default.GradientMiddle));
                }

            }
            else
            {
                this.Renderer = new ToolStripProfessionalRenderer();
            }
        }

        /// <summary>
        /// Draws square corners and forces arrows and item text to the settings' FontColor,
        /// whatever an item's own ForeColor is.
        /// </summary>
        class CustomToolStripRenderer : ToolStripProfessionalRenderer
        {
            public CustomToolStripRenderer(ProfessionalColorTable professionalColorTable) : base(professionalColorTable)
            {
                this.RoundedEdges = false;
            }

            protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
            {
                e.ArrowColor = ToolStripSettings.Default.FontColor;

                base.OnRenderArrow(e);
            }

            /// <summary>
            /// Keeps alpha and subtracts each channel from 255: (A 255, R 10, G 20, B 30) becomes
            /// (255, 245, 235, 225).
            /// </summary>
            public Color ColorInvert(Color colorIn)
            {
                return Color.FromArgb(colorIn.A,
                        Color.White.R - colorIn.R,
                        Color.White.G - colorIn.G,
                        Color.White.B - colorIn.B);
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                e.TextColor = ToolStripSettings.Default.FontColor;
                base.OnRenderItemText(e);
            }

        }
        /// <summary>
        /// The field initializers snapshot the settings when the table is built, so it shows the
        /// settings as they were at the last UpdateSettings; the three-color constructor then
        /// replaces only the gradient fields.
        /// </summary>
        class CustomColorTable : ProfessionalColorTable
        {
            Color gradientBegin = ToolStripSettings.Default.GradientBegin;
            Color gradientEnd = ToolStripSettings.Default.GradientEnd;
            Color gradientMiddle = ToolStripSettings.Default.GradientMiddle;

            Color buttonPressedHighlight = ToolStripSettings.Default.ButtonPressedHighlight;
            Color buttonCheckedHighlight = ToolStripSettings.Default.ButtonCheckedHighlight;
            Color buttonSelectedHighlight = ToolStripSettings.Default.ButtonSelectedHighlight;
            Color buttonSelectedBorder = ToolStripSettings.Default.ButtonSelectedBorder;

            public CustomColorTable()
                : base()
            { }
            public CustomColorTable(Color gradientBegin, Color gradientEnd, Color gradientMiddle)
                : base()
            {
                this.gradientBegin = gradientBegin;
                this.gradientEnd = gradientEnd;
                this.gradientMiddle = gradientMiddle;
            }

            /// <summary>
            /// Separators are fixed black and gray, no matter what the settings say.
            /// </summary>
            public override Color SeparatorDark
            {
                get { return Color.Black; }
            }
            
            public override Color SeparatorLight
            {
                get { return Color.Gray; }
            }

            public override Color ToolStripGradientBegin
            {
                get { return this.gradientBegin; }
            }

            public override Color ToolStripGradientMiddle
            {
                get { return this.gradientMiddle; }
            }

            public override Color ToolStripGradientEnd
            {
                get { return this.gradientEnd; }
            }

            /// <summary>
            /// Unlike the other colors, this is read from settings on every access rather than from
            /// the construction-time snapshot.
            /// </summary>
            public override Color ButtonSelectedBorder
            {
                get { return  ToolStripSettings.Default.ButtonSelectedBorder; }
            }

            /// <summary>
            /// The begin, middle and end for each button state return the same color, so pressed,
            /// checked and selected buttons get a solid fill instead of a gradient.
            /// </summary>
            public override Color ButtonPressedGradientBegin
            {
                get { return this.buttonPressedHighlight; }
            }

            public override Color ButtonPressedGradientMiddle
            {
                get { return this.buttonPressedHighlight; }
            }

            public override Color ButtonPressedGradientEnd
            {
                get { return this.buttonPressedHighlight; }
            }

            public override Color ButtonPressedHighlight
            {
                get { return this.buttonPressedHighlight; }
            }

            public override Color ButtonCheckedGradientBegin
            {
                get { return this.buttonCheckedHighlight; }
            }

            public override Color ButtonCheckedGradientMiddle
            {
                get { return this.buttonCheckedHighlight; }
            }

            public override Color ButtonCheckedGradientEnd
            {
                get { return this.buttonCheckedHighlight; }
            }

            public override Color ButtonCheckedHighlight
            {
                get { return this.buttonCheckedHighlight; }
            }

            public override Color ButtonSelectedGradientBegin
            {
                get { return this.buttonSelectedHighlight; }
            }

            public override Color ButtonSelectedGradientMiddle
            {
                get { return this.buttonSelectedHighlight; }
            }

            public override Color ButtonSelectedGradientEnd
            {
                get { return this.buttonSelectedHighlight; }
            }

            public override Color ButtonSelectedHighlight
            {
                get { return this.buttonSelectedHighlight; }
            }

            /// <summary>
            /// Pressed menu items reuse the selected-button highlight, so opening a menu looks the
            /// same as hovering a button.
            /// </summary>
            public override Color MenuItemPressedGradientBegin
            {
                get { return this.buttonSelectedHighlight; }
            }

            public override Color MenuItemPressedGradientEnd
            {
                get { return this.buttonSelectedHighlight; }
            }

            public override Color MenuItemPressedGradientMiddle
            {
                get { return this.buttonSelectedHighlight; }
            }


            /// <summary>
            /// Drop-down backgrounds and the middle and end of the image margin use the strip's
            /// middle color, so menus match the strip body.
            /// </summary>
            public override Color ToolStripDropDownBackground
            {
              get { return gradientMiddle; }
            }

            public override Color ImageMarginGradientBegin
            {
                get { return gradientBegin; }
            }

            public override Color ImageMarginGradientMiddle
            {
                get { return gradientMiddle; }
            }

            public override Color ImageMarginGradientEnd
            {
                get { return gradientMiddle; }
            }

            /// <summary>
            /// The border reuses gradientEnd; on a non-horizontal strip set up by UpdateSettings()
            /// that is the settings' GradientBegin.
            /// </summary>
            public override Color ToolStripBorder
            {
                get { return gradientEnd; }
            }

        }
    }

   
}
