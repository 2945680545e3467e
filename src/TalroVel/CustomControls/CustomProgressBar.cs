/*
 * A ProgressBar that paints itself. It draws a vertical gradient track derived from BackColor,
 * then a bar sized by Value/Maximum and inset by InnerPadding, filled with a gradient derived from
 * ForeColor. The two percentage properties clamp to -100..100 and feed DarkenColor, which scales
 * channels toward 0 for positive values and passes negative ones to LightenColor, which moves them
 * toward 255. The brush fields are replaced on every paint, with the old ones disposed first.
 * Vertical picks the orientation, and the vertical bar grows up from the bottom.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TalroVel.CustomControls
{
    public class CustomProgressBar : ProgressBar
    {
        private int m_Padding = 1;
        private int m_GradientForeColor = 30;
        private int m_GradientBackColor = 80;

        /// <summary>
        /// Both brushes are recreated at the start of each OnPaint, so only the latest pair is
        /// alive between paints.
        /// </summary>
        private LinearGradientBrush brushForecolor;
        private LinearGradientBrush brushBackcolor;

        private bool m_Vertical;

        public CustomProgressBar()
        {

            // UserPaint hands all drawing to OnPaint, and OptimizedDoubleBuffer avoids flicker.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            this.BackColor = Color.FromArgb(50, 50, 50);
            this.ForeColor = Color.FromArgb(0, 186, 255);
            // Assigning through the properties applies their clamping and invalidation, using the
            // same values as the field initializers.
            GradientForeColor = 30;
            GradientBackColor = 80;
            InnerPadding = 1;
        }


        [Description("Padding of the inner progress bar")]
        [Category("Custom")]
        public int InnerPadding
        {
            get
            {
                return m_Padding;
            }
            set
            {
                // A negative padding is stored as 0.
                m_Padding = value >= 0 ? value : 0;
                Invalidate();
            }
        }

        [Description("Vertical progress bar")]
        [Category("Custom")]
        public bool Vertical
        {
            get
            {
                return m_Vertical;
            }
            set
            {
                m_Vertical = value;
                Invalidate();
            }
        }

        [Description("Darken Forecolor in percent")]
        [Category("Custom")]
        public int GradientForeColor
        {
            get
            {
                return m_GradientForeColor;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected: 150 becomes 100 and -120
                // becomes -100. This keeps DarkenColor's range check from throwing during paint.
                if (value >= -100 && value <= 100)
                {
                    m_GradientForeColor = value;
                }
                else if (value < -100)
                {
                    m_GradientForeColor = -100;
                }
                else if (value > 100)
                {
                    m_GradientForeColor = 100;
                }
                Invalidate();
            }
        }

        [Description("Darken backcolor in percent")]
        [Category("Custom")]
        public int GradientBackColor
        {
            get
            {
                return m_GradientBackColor;
            }
            set
            {
                // The same clamping as GradientForeColor, for the track's shading.
                if (value >= -100 && value <= 100)
                {
                    m_GradientBackColor = value;
                }
                else if (value < -100)
                {
                    m_GradientBackColor = -100;
                }
                else if (value > 100)
                {
                    m_GradientBackColor = 100;
                }
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rec = new Rectangle(0, 0, this.Width, this.Height);

            // The brushes from the previous paint are disposed before new ones replace them.
            if (brushBackcolor != null) brushBackcolor.Dispose();
            if (brushForecolor != null) brushForecolor.Dispose();

            // The track goes from a lightened BackColor at the top to BackColor at the bottom. A
            // negative GradientBackColor darkens the top instead.
            brushBackcolor = new LinearGradientBrush(rec, DarkenColor(this.BackColor, -m_GradientBackColor), this.BackColor, LinearGradientMode.Vertical);

            // The visual-style bar is drawn when supported, then the track fill is drawn over the
            // same full rectangle.
            if (ProgressBarRenderer.IsSupported)
            {
                if (m_Vertical)
                {
                    ProgressBarRenderer.DrawVerticalBar(e.Graphics, rec);
                }
                else
                {
                    ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rec);
                }
            }

            e.Graphics.FillRectangle(brushBackcolor, 0, 0, this.Width, this.Height);

            if (m_Vertical)
            {
                // For example, Height 100, Value 30, Maximum 100 and padding 1 give 30 - 2 = 28
                // pixels.
                rec.Height = (int)((double)rec.Height * ((double)Value / (double)Maximum)) - (m_Padding * 2);
                // A zero size becomes -1, because a zero-width or zero-height rectangle makes the
                // LinearGradientBrush constructor throw.
                if (rec.Height == 0) rec.Height = -1;

                // Caps the bar at the height left inside the padding.
                if (rec.Height > this.Height - (m_Padding * 2))
                {
                    rec.Height = this.Height - (m_Padding * 2);
                }

                rec.Width = rec.Width - (m_Padding * 2);
                if (rec.Width == 0) rec.Width = -1;

                // The gradient starts at ForeColor and ends at ForeColor darkened by
                // GradientForeColor percent.
                brushForecolor = new LinearGradientBrush(rec, ForeColor, DarkenColor(this.ForeColor, m_GradientForeColor), LinearGradientMode.Vertical);

                // Anchors the bar to the bottom. With the example above, 100 - 28 - 1 = 71, so
                // rows 71 to 98 are filled and row 99 is left as padding.
                int rectTop = (this.Height - rec.Height) - (m_Padding);
                if (rectTop == 0) rectTop = m_Padding;

                e.Graphics.FillRectangle(brushForecolor, m_Padding, rectTop, rec.Width, rec.Height);
            }
            else
            {
                // For example, Width 200, Value 50, Maximum 100 and padding 1 give 100 - 2 = 98
                // pixels, drawn from x 1.
                rec.Width = (int)((double)rec.Width * ((double)Value / (double)Maximum)) - (m_Padding * 2);
                if (rec.Width == 0) rec.Width = -1;
                rec.Height = rec.Height - (m_Padding * 2);
                if (rec.Height == 0) rec.Height = -1;

                // The horizontal bar runs from the darkened ForeColor on the left to ForeColor on
                // the right.
                brushForecolor = new LinearGradientBrush(rec, DarkenColor(this.ForeColor, m_GradientForeColor), this.ForeColor, LinearGradientMode.Horizontal);

                e.Graphics.FillRectangle(brushForecolor, m_Padding, m_Padding, rec.Width, rec.Height);
            }
        }

        /// <summary>
        /// Each channel loses percent of its own value, truncated toward zero: R 200 at 30% loses
        /// 60 and becomes 140. Alpha is kept.
        /// </summary>
        private Color DarkenColor(Color colorIn, int percent)
        {
            if (percent < -100 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");

            if (percent < 0)
            {
                // A negative percent is mirrored into LightenColor, so -30 lightens by 30%.
                return LightenColor(colorIn, percent * -1);
            }

            byte a = colorIn.A;
            int r = colorIn.R - (int)((float)colorIn.R / 100f * (float)percent);
            int g = colorIn.G - (int)((float)colorIn.G / 100f * (float)percent);
            int b = colorIn.B - (int)((float)colorIn.B / 100f * (float)percent);

            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Each channel moves percent of the way toward 255: R 155 at 80% gains (255-155)/100*80 =
        /// 80 and becomes 235. Alpha is kept.
        /// </summary>
        private Color LightenColor(Color colorIn, int percent)
        {
            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");

            byte a = colorIn.A;
            int r = colorIn.R + (int)(((255f - (float)colorIn.R) / 100f) * (float)percent);
            int g = colorIn.G + (int)(((255f - (float)colorIn.G) / 100f) * (float)percent);
            int b = colorIn.B + (int)(((255f - (float)colorIn.B) / 100f) * (float)percent);

            return Color.FromArgb(a, r, g, b);
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Releases the components container only when disposing is true, then always hands off to
        /// ProgressBar's disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {

        }
    }
}
