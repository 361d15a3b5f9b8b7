/*
 * Shows two thresholds on a 0 to 100 scale as three coloured bands. The user changes them by
 * dragging two splitters or by typing into two text boxes. load takes the grading and both values
 * from a Criteria; after that, leftVal and middleVal hold the current percentages and ppp converts
 * them to panel widths. Typed values must pass leftValid or middleValid before txtColor_Validated
 * applies them, and drags are clamped so that the left value stays below the middle one. On
 * resize, ppp is recomputed and both values are applied again. Callers read the result through
 * LeftVal and MiddleVal.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using selterio.scorecard;
using selterio.gui;

namespace selterio.gui.gauge
{
    /// <summary>
    /// Three-band threshold bar. panel1 spans 0 to LeftVal, panel3 spans MiddleVal to 100, and
    /// panel2 fills the gap between them. The end bands swap green and red with the grading
    /// direction.
    /// </summary>
    public class ColorBar : UserControl
    {
        /// <summary>
        /// Indices into imgLEDs; image 1 is not used here.
        /// </summary>
        const int LED_GREEN = 0;
        const int LED_RED = 2;
        /// <summary>
        /// A pale and a full shade of each colour. Each end band is painted as a gradient from the
        /// pale shade at the top to the full shade at the bottom.
        /// </summary>
        static Color greenColor1 = Color.FromArgb(192, 255, 192);
        static Color greenColor2 = Color.Green;
        static Color redColor1 = Color.FromArgb(255, 192, 192);
        static Color redColor2 = Color.Red;

        private System.ComponentModel.IContainer components;
        private PictureBox pbRight;
        private PictureBox pbMiddle;
        private PictureBox pbLeft;
        private TextBox txtMiddle;
        private TextBox txtLeft;
        private Label lblLeft;
        private Label lblRight;
        private ImageList imgLEDs;
        private Panel panel1;
        private Splitter splitter1;
        private Splitter splitter2;
        private Panel panel3;
        private Panel panel2;
        private Panel panelExTop;

        /// <summary>
        /// Pixels per percentage point, set by InitPPP. Every conversion from value to width and
        /// from drag position to value uses it.
        /// </summary>
        float ppp;
        /// <summary>
        /// Starting values, which load replaces. With no criterion it uses 33 and 66, not 25 and
        /// 75.
        /// </summary>
        int grading = Criteria.GRADING_LOWER_IS_BETTER;
        int leftVal = 25;
        int middleVal = 75;
        /// <summary>
        /// Matches the splitters' designed width of 4, so ppp leaves exactly enough room for both
        /// of them.
        /// </summary>
        int splitterW = 4;
        /// <summary>
        /// The current end-band colours, which load swaps and the panel1 and panel3 Paint handlers
        /// read.
        /// </summary>
        Color leftColor1 = greenColor1;
        Color leftColor2 = greenColor2;
        Color rightColor1 = redColor1;
        Color rightColor2 = redColor2;

        public ColorBar()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that Width already holds the designed size.
            InitPPP();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel2 is docked Fill, so its width is whatever panel1, panel3 and the two splitters
        /// leave over. The band widths are therefore controlled only through panel1 and panel3.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorBar));
            this.panelExTop = new Panel();
            this.lblRight = new Label();
            this.lblLeft = new Label();
            this.txtMiddle = new TextBox();
            this.txtLeft = new TextBox();
            this.pbRight = new PictureBox();
            this.pbMiddle = new PictureBox();
            this.pbLeft = new PictureBox();
            this.imgLEDs = new ImageList(this.components);
            this.panel1 = new Panel();
            this.splitter1 = new Splitter();
            this.splitter2 = new Splitter();
            this.panel3 = new Panel();
            this.panel2 = new Panel();
            this.panelExTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMiddle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLeft)).BeginInit();
            this.SuspendLayout();
            // 
            // panelExTop
            // 
            this.panelExTop.Controls.Add(this.lblRight);
            this.panelExTop.Controls.Add(this.lblLeft);
            this.panelExTop.Controls.Add(this.txtMiddle);
            this.panelExTop.Controls.Add(this.txtLeft);
            this.panelExTop.Controls.Add(this.pbRight);
            this.panelExTop.Controls.Add(this.pbMiddle);
            this.panelExTop.Controls.Add(this.pbLeft);
            this.panelExTop.Dock = DockStyle.Top;
            this.panelExTop.Location = new Point(0, 0);
            this.panelExTop.Name = "panelExTop";
            this.panelExTop.Size = new Size(305, 24);
            this.panelExTop.TabIndex = 11;
            this.panelExTop.Paint += new PaintEventHandler(this.panelExTop_Paint);
            // 
            // lblRight
            // 
            this.lblRight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblRight.AutoSize = true;
            this.lblRight.Location = new Point(277, 6);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new Size(25, 13);
            this.lblRight.TabIndex = 39;
            this.lblRight.Text = "100";
            // 
            // lblLeft
            // 
            this.lblLeft.AutoSize = true;
            this.lblLeft.Location = new Point(8, 6);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new Size(13, 13);
            this.lblLeft.TabIndex = 38;
            this.lblLeft.Text = "0";
            // 
            // txtMiddle
            // 
            this.txtMiddle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.txtMiddle.Location = new Point(218, 3);
            this.txtMiddle.Margin = new Padding(1);
            this.txtMiddle.Name = "txtMiddle";
            this.txtMiddle.Size = new Size(37, 20);
            this.txtMiddle.TabIndex = 2;
            this.txtMiddle.KeyPress += new KeyPressEventHandler(this.txtColor_KeyPress);
            this.txtMiddle.Validated += new EventHandler(this.txtColor_Validated);
            this.txtMiddle.Validating += new System.ComponentModel.CancelEventHandler(this.txtMiddle_Validating);
            // 
            // txtLeft
            // 
            this.txtLeft.Location = new Point(51, 3);
            this.txtLeft.Margin = new Padding(1);
            this.txtLeft.Name = "txtLeft";
            this.txtLeft.Size = new Size(35, 20);
            this.txtLeft.TabIndex = 1;
            this.txtLeft.WordWrap = false;
            this.txtLeft.KeyPress += new KeyPressEventHandler(this.txtColor_KeyPress);
            this.txtLeft.Validated += new EventHandler(this.txtColor_Validated);
            this.txtLeft.Validating += new System.ComponentModel.CancelEventHandler(this.txtLeft_Validating);
            // 
            // pbRight
            // 
            this.pbRight.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pbRight.BackColor = Color.Transparent;
            this.pbRight.Image = ((Image)(resources.GetObject("pbRight.Image")));
            this.pbRight.Location = new Point(260, 5);
            this.pbRight.Margin = new Padding(0);
            this.pbRight.Name = "pbRight";
            this.pbRight.Size = new Size(16, 16);
            this.pbRight.TabIndex = 33;
            this.pbRight.TabStop = false;
            // 
            // pbMiddle
            // 
            this.pbMiddle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pbMiddle.BackColor = Color.Transparent;
            this.pbMiddle.Image = ((Image)(resources.GetObject("pbMiddle.Image")));
            this.pbMiddle.Location = new Point(87, 5);
            this.pbMiddle.Margin = new Padding(0);
            this.pbMiddle.Name = "pbMiddle";
            this.pbMiddle.Size = new Size(130, 15);
            this.pbMiddle.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pbMiddle.TabIndex = 32;
            this.pbMiddle.TabStop = false;
            // 
            // pbLeft
            // 
            this.pbLeft.BackColor = Color.Transparent;
            this.pbLeft.Image = ((Image)(resources.GetObject("pbLeft.Image")));
            this.pbLeft.Location = new Point(27, 4);
            this.pbLeft.Margin = new Padding(0);
            this.pbLeft.Name = "pbLeft";
            this.pbLeft.Size = new Size(16, 16);
            this.pbLeft.TabIndex = 31;
            this.pbLeft.TabStop = false;
            // 
            // imgLEDs
            // 
            this.imgLEDs.ImageStream = ((ImageListStreamer)(resources.GetObject("imgLEDs.ImageStream")));
            this.imgLEDs.TransparentColor = Color.Transparent;
            this.imgLEDs.Images.SetKeyName(0, "greenLED.gif");
            this.imgLEDs.Images.SetKeyName(1, "yellowLED.gif");
            this.imgLEDs.Images.SetKeyName(2, "redLED.gif");
            // 
            // panel1
            // 
            this.panel1.Dock = DockStyle.Left;
            this.panel1.Location = new Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(66, 28);
            this.panel1.TabIndex = 9;
            this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
            // 
            // splitter1
            // 
            this.splitter1.Location = new Point(66, 24);
            this.splitter1.MinExtra = 1;
            this.splitter1.MinSize = 0;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new Size(4, 28);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            this.splitter1.SplitterMoving += new SplitterEventHandler(this.splitter1_SplitterMoving);
            // 
            // splitter2
            // 
            this.splitter2.BackColor = SystemColors.Control;
            this.splitter2.Dock = DockStyle.Right;
            this.splitter2.Location = new Point(235, 24);
            this.splitter2.MinExtra = 1;
            this.splitter2.MinSize = 0;
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new Size(4, 28);
            this.splitter2.TabIndex = 0;
            this.splitter2.TabStop = false;
            this.splitter2.SplitterMoving += new SplitterEventHandler(this.splitter2_SplitterMoving);
            // 
            // panel3
            // 
            this.panel3.Dock = DockStyle.Right;
            this.panel3.Location = new Point(239, 24);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(66, 28);
            this.panel3.TabIndex = 1;
            this.panel3.Paint += new PaintEventHandler(this.panel3_Paint);
            // 
            // panel2
            // 
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(70, 24);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(165, 28);
            this.panel2.TabIndex = 10;
            this.panel2.Paint += new PaintEventHandler(this.panel2_Paint);
            // 
            // ColorBar
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelExTop);
            this.MinimumSize = new Size(300, 40);
            this.Name = "ColorBar";
            this.Size = new Size(305, 52);
            this.SizeChanged += new EventHandler(this.ColorBar_SizeChanged);
            this.panelExTop.ResumeLayout(false);
            this.panelExTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMiddle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLeft)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Setting this stores the value only; the text box and the splitter do not move.
        /// </summary>
        public int LeftVal
        {
            get { return leftVal; }
            set { leftVal = value; }
        }

        /// <summary>
        /// As with LeftVal, setting this only stores the number.
        /// </summary>
        public int MiddleVal
        {
            get { return middleVal; }
            set { middleVal = value; }
        }

        /// <summary>
        /// Takes the grading from the criterion, or uses lower-is-better when the criterion is
        /// null. A grading value matching neither constant leaves the previous colours and LED
        /// images in place.
        /// </summary>
        public void load(Criteria crit)
        {
            if (crit == null)
                grading = Criteria.GRADING_LOWER_IS_BETTER;
            else
                grading = crit.Grading;

            if (grading == Criteria.GRADING_LOWER_IS_BETTER)
            {
                leftColor1 = greenColor1;
                leftColor2 = greenColor2;
                rightColor1 = redColor1;
                rightColor2 = redColor2;
                pbLeft.Image = imgLEDs.Images[LED_GREEN];
                pbRight.Image = imgLEDs.Images[LED_RED];
            }
            else if (grading == Criteria.GRADING_HIGHER_IS_BETTER)
            {
                leftColor1 = redColor1;
                leftColor2 = redColor2;
                rightColor1 = greenColor1;
                rightColor2 = greenColor2;
                pbLeft.Image = imgLEDs.Images[LED_RED];
                pbRight.Image = imgLEDs.Images[LED_GREEN];
            }

            // Colours are chosen before the values are applied. With no criterion the bar shows 33
            // and 66, and the left value is set before the middle one.
            if (crit == null)
            {
                setLeftVal(33, true);
                setMiddleVal(66, true);
            }
            else
            {
                setLeftVal(crit.LeftValue, true);
                setMiddleVal(crit.MiddleValue, true);
            }
            // Widths may be unchanged after a grading switch, so the end bands are repainted to
            // show their new colours.
            panel1.Invalidate();
            panel3.Invalidate();
        }

        void InitPPP()
        {
            // Pixels per percentage point, leaving room for both splitters. At the designed width
            // of 305: (305 - 2 * 4) / 100 = 2.97.
            ppp = (Width - 2 * splitterW) / 100.0f;
        }

        void setLeftText(string text)
        {
            txtLeft.Text = text;
        }

        void setMiddleText(string text)
        {
            txtMiddle.Text = text;
        }

        void setLeftVal(int val, bool setSplitterPos)
        {
            leftVal = val;
            // The text box is rewritten on every call, including during drags, so it follows the
            // splitter as it moves.
            setLeftText(val.ToString());
            // Rounds to the nearest pixel. A left value of 25 at 2.97 gives 74.25 + 0.5, so panel1
            // is 74 wide. Drags pass false because the splitter has already sized the panel.
            if (setSplitterPos)
                panel1.Width = (int)(val * ppp + 0.5);
        }

        void setMiddleVal(int val, bool setSplitterPos)
        {
            middleVal = val;
            setMiddleText(val.ToString());
            // panel3 is docked right, so its width counts down from 100. A middle value of 75 at
            // 2.97 gives 25 * 2.97 = 74.25 + 0.5, so 74 pixels.
            if (setSplitterPos)
                panel3.Width = (int)((100 - val) * ppp + 0.5);
        }

        /// <summary>
        /// Cancelling keeps focus in the box, so Validated and the splitter update run only for
        /// accepted input.
        /// </summary>
        void txtLeft_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!leftValid())
            {
                e.Cancel = true;
                return;
            }
            e.Cancel = false;
        }

        /// <summary>
        /// Accepts a whole number from 0 to 100 that is below the middle value. On failure the box
        /// goes back to the last accepted left value.
        /// </summary>
        bool leftValid()
        {
            int n;
            try
            {
                // int.Parse throws on empty text, non-numeric text or a number too large for an
                // int, and all of these are handled as one case.
                n = int.Parse(txtLeft.Text);
            }
            catch (Exception)
            {
                // Restoring the text matters because txtColor_Validated also parses this box when
                // the middle box is validated.
                MessageBox.Show("Please enter a number between 0 and 100");
                txtLeft.Text = leftVal.ToString();
                return false;
            }
            if (n < 0 || n > 100)
            {
                MessageBox.Show("Please enter a number between 0 and 100");
                txtLeft.Text = leftVal.ToString();
                return false;
            }
            // Compares against the stored middle value, not the text in the middle box. With the
            // middle at 75, 74 passes and 75 fails.
            if (n >= MiddleVal)
            {
                MessageBox.Show("Please enter a number less than the middle value.");
                txtLeft.Text = leftVal.ToString();
                return false;
            }
            return true;
        }

        void txtMiddle_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!middleValid())
            {
                e.Cancel = true;
                return;
            }
            e.Cancel = false;
        }

        /// <summary>
        /// Same range check, but the number must be above the left value. On failure the text stays
        /// and focus returns to the box.
        /// </summary>
        bool middleValid()
        {
            int n;
            try
            {
                n = int.Parse(txtMiddle.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please enter a number between 0 and 100");
                txtMiddle.Focus();
                return false;
            }
            if (n < 0 || n > 100)
            {
                MessageBox.Show("Please enter a number between 0 and 100");
                txtMiddle.Focus();
                return false;
            }
            // With the left value at 25, 26 passes and 25 fails.
            if (n <= LeftVal)
            {
                MessageBox.Show("Please enter a number greater than the left value.");
                txtMiddle.Focus();
                return false;
            }
            return true;
        }

        private void txtColor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter moves focus out of the box so that validation runs without tabbing away.
            if (e.KeyChar == '\r')
                panelExTop.Focus();
        }

        /// <summary>
        /// Both boxes are parsed again. The box not being edited still holds the value last written
        /// by setLeftText or setMiddleText.
        /// </summary>
        private void txtColor_Validated(object sender, EventArgs e)
        {
            // The length checks skip an empty box. Passing true resizes the end panels, which is
            // how a typed value becomes a new band width.
            if (txtLeft.Text.Length > 0)
                setLeftVal(Int32.Parse(txtLeft.Text), true);
            if (txtMiddle.Text.Length > 0)
                setMiddleVal(Int32.Parse(txtMiddle.Text), true);
        }

        /// <summary>
        /// Applies the stored percentages again at the new scale, so the thresholds keep their
        /// percent position when the bar is resized.
        /// </summary>
        private void ColorBar_SizeChanged(object sender, EventArgs e)
        {
            // ppp must be recomputed before the setters run, since they convert using it.
            InitPPP();
            setLeftVal(leftVal, true);
            setMiddleVal(middleVal, true);
        }

        /// <summary>
        /// Passes the control's whole client rectangle to GradientFill with a top-to-bottom
        /// direction.
        /// </summary>
        void GradientPaint(PaintEventArgs e, Control c, Color color1, Color color2)
        {
            GradientFill.Fill(e.Graphics, c.ClientRectangle, color1, color2, GradientFill.FillDirection.TopToBottom);
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            GradientPaint(e, panel1, leftColor1, leftColor2);
        }

        /// <summary>
        /// The middle band always uses the same white-to-gold gradient, whatever the grading.
        /// </summary>
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            GradientPaint(e, panel2, Color.White, Color.Gold);
        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {
            GradientPaint(e, panel3, rightColor1, rightColor2);
        }

        private void panelExTop_Paint(object sender, PaintEventArgs e)
        {
            // The strip holding the text boxes and LEDs has a fixed white-to-light-blue
            // background.
            GradientPaint(e, panelExTop, Color.White, Color.LightBlue);
        }

        /// <summary>
        /// SplitX is the splitter's x position in client pixels, so adding 0.5 to SplitX / ppp
        /// rounds it to the nearest percent. At 2.97, a SplitX of 74 gives 24.9 + 0.5, which is
        /// stored as 25.
        /// </summary>
        private void splitter1_SplitterMoving(object sender, SplitterEventArgs e)
        {
            // Turns the drag position back into a percentage and keeps it at least one below the
            // middle value. With the middle at 75, dragging to 80 stores 74.
            int val = (int)(0.5 + e.SplitX / ppp);
            
            if (val >= middleVal)
                val = middleVal - 1;

            setLeftVal(val, false);
        }

        /// <summary>
        /// SplitX is also measured from the left edge here, so dividing it by ppp gives the middle
        /// value directly. panel3's width, by contrast, counts down from 100.
        /// </summary>
        private void splitter2_SplitterMoving(object sender, SplitterEventArgs e)
        {
            // Same conversion, but the middle value is kept at least one above the left value.
            int val = (int)(0.5 + e.SplitX / ppp);
            if (val <= leftVal)
                val = leftVal + 1;
            // The value is stored and shown, and panel3's width is left to the splitter during the
            // drag.
            setMiddleVal(val, false);
        }
    }
}
