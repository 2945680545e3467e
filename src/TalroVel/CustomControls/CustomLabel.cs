/*
 * A Label that paints its own text over an optional linear-gradient fill and an optional offset
 * shadow copy of the text. Every designer property stores its value and calls Invalidate, so a
 * change shows on the next paint. OnPaint runs the base Label paint first and then draws the
 * gradient, the shadow and the text in that order, each layer over the one before.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TalroVel.CustomControls
{
    public class CustomLabel : Label
    {
        private bool _drawGradient;
        private Color _startColor = Color.White;
        private Color _endColor = Color.LightSkyBlue;
        private float _angle;
        /// <summary>
        /// The shadow is on by default and, with _xOffset 0 and _yOffset 2, sits 2 pixels straight
        /// below the text in white.
        /// </summary>
        private bool _drawShadow = true;
        private float _xOffset;
        private float _yOffset = 2;
        private Color _shadowColor = Color.White;

        public CustomLabel()
        {
            InitializeComponent();
        }

        [Description("Draw gradient background")]
        [Category("CustomLabel")]
        public bool GradientDraw
        {
            get
            {
                return _drawGradient;
            }
            set
            {
                _drawGradient = value;
                // Invalidate queues a repaint, so OnPaint picks up the new setting without further
                // calls.
                this.Invalidate();
            }
        }

        [Description("Gradient Startcolor")]
        [Category("CustomLabel")]
        public Color GradientStartColor
        {
            get
            {
                return _startColor;
            }
            set
            {
                _startColor = value;
                this.Invalidate();
            }
        }

        [Description("Gradient EndColor")]
        [Category("CustomLabel")]
        public Color GradientEndColor
        {
            get
            {
                return _endColor;
            }
            set
            {
                _endColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// This angle goes to LinearGradientBrush in degrees, measured clockwise from the x-axis.
        /// Because isAngleScaleable is true, the angle follows the control's aspect ratio.
        /// </summary>
        [Description("Gradient angle")]
        [Category("CustomLabel")]
        public float GradientAngle
        {
            get
            {
                return _angle;
            }
            set
            {
                _angle = value;
                this.Invalidate();
            }
        }

        [Description("Draw text shadow")]
        [Category("CustomLabel")]
        public bool ShadowDraw
        {
            get
            {
                return _drawShadow;
            }
            set
            {
                _drawShadow = value;
                this.Invalidate();
            }
        }

        [Description("ShadowColor")]
        [Category("CustomLabel")]
        public Color ShadowColor
        {
            get
            {
                return _shadowColor;
            }
            set
            {
                _shadowColor = value;
                this.Invalidate();
            }
        }

        [Description("X Offset")]
        [Category("CustomLabel")]
        public float ShadowXOffset
        {
            get
            {
                return _xOffset;
            }
            set
            {
                _xOffset = value;
                this.Invalidate();
            }
        }

        [Description("Y Offset")]
        [Category("CustomLabel")]
        public float ShadowYOffset
        {
            get
            {
                return _yOffset;
            }
            set
            {
                _yOffset = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Set before the fills below so that they use it.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Text is placed at the padding's top-left corner rather than by TextAlign. For
            // example, Padding 3,5 draws the text at (3,5) and the default shadow at (3,7).
            int Left = Padding.Left;
            int Top = Padding.Top;

            // The gradient covers the whole client area and is drawn after base.OnPaint, so it
            // paints over whatever the base drew.
            if (_drawGradient)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, Width, Height), _startColor, _endColor, _angle, true))
                    e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);
            }

            // The shadow is drawn before the text so that the text lands on top of it.
            if (_drawShadow)
            {
                using (SolidBrush shadowBrush = new SolidBrush(_shadowColor))
                    e.Graphics.DrawString(Text, Font, shadowBrush, Left + _xOffset, Top + _yOffset, StringFormat.GenericDefault);
            }

            // Each brush lives only for its single draw and is disposed by its using block.
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Text, Font, textBrush, Left, Top, StringFormat.GenericDefault);
        }

        /// <summary>
        /// Releases the components container only when disposing is true, then always hands off to
        /// Label's disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {

        }
    }
}
