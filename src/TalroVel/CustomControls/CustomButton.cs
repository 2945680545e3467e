using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TalroVel.CustomControls
{
    /// <summary>
    /// Button drawn entirely by the control: a rounded outline filled with a two-colour gradient,
    /// with separate colour sets for the normal, hover and pressed states, and centred text.
    /// It behaves like a Button towards its form: a click hands DialogResult to the form, and the
    /// form can use it as AcceptButton or CancelButton. Every appearance property calls Invalidate
    /// so a change is repainted at once.
    /// </summary>
    [DefaultEvent("Click")]
    [DefaultProperty("Text")]
    public class CustomButton : Control, IButtonControl
    {
        private Color _normalColorA = Color.DimGray;
        private Color _normalColorB = Color.Black;
        private Color _normalBorderColor = Color.DimGray;
        private Color _hoverColorA = Color.FromArgb(0, 186, 255);
        private Color _hoverColorB = Color.Black;
        private Color _hoverBorderColor = Color.Silver;
        private Color _pressedColorA = Color.Black;
        private Color _pressedColorB = Color.FromArgb(0, 186, 255);
        private Color _pressedBorderColor = Color.FromArgb(0, 186, 255);

        private GradientStyles _gradientStyle = GradientStyles.Vertical;
        private int _cornerRadius = 6;
        private Corners _roundCorners = Corners.All;
        private SmoothingQualities _smoothingQuality = SmoothingQualities.AntiAlias;
        private ContentAlignment _textAlign = ContentAlignment.MiddleCenter;

        private ImageList _imageList;
        private int _imageIndex = -1;

        private DialogResult _dialogResult = DialogResult.None;
        private bool _isDefault;

        // Set while the mouse is over the control.
        private bool _hovering;
        // Set by a left press that this control accepted (see OnMouseDown); cleared on release.
        private bool _mousePressed;
        // Set while the space bar is held down with the focus on the control.
        private bool _keyPressed;

        /// <summary>
        /// Area inside the border and Padding in which the image and text are laid out. A derived
        /// control may shrink it in its OnPaint before calling the base OnPaint, e.g. to keep the
        /// text clear of something it draws itself. It is worked out again after every paint and
        /// whenever the size or Padding changes, so such a change lasts for one paint only.
        /// </summary>
        protected Rectangle contentRect;

        public CustomButton()
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.Selectable
                | ControlStyles.DoubleBuffer
               , true);
            // Like a Button, the control raises Click itself on release (OnMouseUp), so every click
            // counts and none turns into a DoubleClick. A derived control that turns StandardClick
            // back on gets its mouse clicks from the framework instead; see OnClick.
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);

            // The area outside the rounded corners shows whatever is behind the button, e.g. a
            // skin image on the form.
            BackColor = Color.Transparent;
            ForeColor = Color.White;

            contentRect = GetContentRectangle();
        }

        #region Colours

        [Description("Gradient start colour in the normal state")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "DimGray")]
        public Color NormalColorA
        {
            get
            {
                return _normalColorA;
            }
            set
            {
                _normalColorA = value;
                this.Invalidate();
            }
        }

        [Description("Gradient end colour in the normal state")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "Black")]
        public Color NormalColorB
        {
            get
            {
                return _normalColorB;
            }
            set
            {
                _normalColorB = value;
                this.Invalidate();
            }
        }

        [Description("Border colour in the normal state")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "DimGray")]
        public Color NormalBorderColor
        {
            get
            {
                return _normalBorderColor;
            }
            set
            {
                _normalBorderColor = value;
                this.Invalidate();
            }
        }

        [Description("Gradient start colour while the mouse is over the button")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "0, 186, 255")]
        public Color HoverColorA
        {
            get
            {
                return _hoverColorA;
            }
            set
            {
                _hoverColorA = value;
                this.Invalidate();
            }
        }

        [Description("Gradient end colour while the mouse is over the button")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "Black")]
        public Color HoverColorB
        {
            get
            {
                return _hoverColorB;
            }
            set
            {
                _hoverColorB = value;
                this.Invalidate();
            }
        }

        [Description("Border colour while the mouse is over the button")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "Silver")]
        public Color HoverBorderColor
        {
            get
            {
                return _hoverBorderColor;
            }
            set
            {
                _hoverBorderColor = value;
                this.Invalidate();
            }
        }

        [Description("Gradient start colour while the button is pressed")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "Black")]
        public Color PressedColorA
        {
            get
            {
                return _pressedColorA;
            }
            set
            {
                _pressedColorA = value;
                this.Invalidate();
            }
        }

        [Description("Gradient end colour while the button is pressed")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "0, 186, 255")]
        public Color PressedColorB
        {
            get
            {
                return _pressedColorB;
            }
            set
            {
                _pressedColorB = value;
                this.Invalidate();
            }
        }

        [Description("Border colour while the button is pressed")]
        [Category("CustomButton")]
        [DefaultValue(typeof(Color), "0, 186, 255")]
        public Color PressedBorderColor
        {
            get
            {
                return _pressedBorderColor;
            }
            set
            {
                _pressedBorderColor = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Shape and drawing

        /// <summary>
        /// Direction of the fill. Colour A is at the start (top for Vertical, left for Horizontal)
        /// and colour B at the end.
        /// </summary>
        [Description("Direction of the gradient fill")]
        [Category("CustomButton")]
        [DefaultValue(GradientStyles.Vertical)]
        public GradientStyles GradientStyle
        {
            get
            {
                return _gradientStyle;
            }
            set
            {
                _gradientStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Radius in pixels of the rounded corners. When drawn it is limited to half the shorter
        /// side, so a large value on a square button gives a circle. Negative values are stored as
        /// 0, which gives square corners.
        /// </summary>
        [Description("Radius of the rounded corners in pixels")]
        [Category("CustomButton")]
        [DefaultValue(6)]
        public int CornerRadius
        {
            get
            {
                return _cornerRadius;
            }
            set
            {
                _cornerRadius = value >= 0 ? value : 0;
                this.Invalidate();
            }
        }

        [Description("Corners that are rounded")]
        [Category("CustomButton")]
        [DefaultValue(Corners.All)]
        public Corners RoundCorners
        {
            get
            {
                return _roundCorners;
            }
            set
            {
                _roundCorners = value;
                this.Invalidate();
            }
        }

        [Description("Smoothing of the outline")]
        [Category("CustomButton")]
        [DefaultValue(SmoothingQualities.AntiAlias)]
        public SmoothingQualities SmoothingQuality
        {
            get
            {
                return _smoothingQuality;
            }
            set
            {
                _smoothingQuality = value;
                this.Invalidate();
            }
        }

        [Description("Alignment of the text inside the button")]
        [Category("CustomButton")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment TextAlign
        {
            get
            {
                return _textAlign;
            }
            set
            {
                _textAlign = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Images for the button; ImageIndex picks the one drawn. The image sits at the left of the
        /// content area, or in its centre when the button has no text.
        /// </summary>
        [Description("Images for the button")]
        [Category("CustomButton")]
        [DefaultValue(null)]
        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
            set
            {
                _imageList = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Index into ImageList of the image drawn; -1 draws none. An index past the end of the
        /// list draws nothing either.
        /// </summary>
        [Description("Index of the image in ImageList, -1 for none")]
        [Category("CustomButton")]
        [DefaultValue(-1)]
        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
            set
            {
                if (value < -1)
                    throw new ArgumentOutOfRangeException("value", value, "ImageIndex must be -1 or greater.");
                _imageIndex = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// State the button is painted in. Pressed needs the mouse pressed on the button and still
        /// over it, or the space bar held down; Hot means the mouse is over it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomButtonState ButtonState
        {
            get
            {
                if (!Enabled)
                    return CustomButtonState.Disabled;
                if ((_mousePressed && _hovering) || _keyPressed)
                    return CustomButtonState.Pressed;
                if (_hovering)
                    return CustomButtonState.Hot;
                if (Focused)
                    return CustomButtonState.Focused;
                return CustomButtonState.Normal;
            }
        }

        protected override Size DefaultSize
        {
            get
            {
                return new Size(75, 23);
            }
        }

        #endregion

        #region IButtonControl

        /// <summary>
        /// Value handed to the parent form's DialogResult when the button is clicked, which closes
        /// a modal form unless it is None.
        /// </summary>
        [Description("Result handed to the parent form when the button is clicked")]
        [Category("Behavior")]
        [DefaultValue(DialogResult.None)]
        public DialogResult DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                if (!Enum.IsDefined(typeof(DialogResult), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DialogResult));
                _dialogResult = value;
            }
        }

        /// <summary>
        /// Called by the form when the button becomes or stops being its default button. The
        /// default button gets a second, fainter border inside the first.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            if (_isDefault != value)
            {
                _isDefault = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Raises Click as if the button had been clicked. Like a Button it does nothing while the
        /// button cannot be selected, i.e. when it or a parent is disabled or hidden.
        /// </summary>
        public void PerformClick()
        {
            if (CanSelect)
            {
                OnClick(EventArgs.Empty);
            }
        }

        #endregion

        #region Click handling

        /// <summary>
        /// Hands DialogResult to the parent form, as a Button does, and then raises Click.
        /// A mouse click the framework raises (when a derived control turns StandardClick on) is
        /// dropped unless this control accepted the press in OnMouseDown; a derived OnMouseDown
        /// that does not call the base for some presses thereby keeps them from clicking.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (e is MouseEventArgs && !_mousePressed)
                return;

            // The button is drawn released before the handlers run, so it does not stay pressed
            // behind a dialog that a handler opens.
            ResetPressed();

            Form form = FindForm();
            if (form != null)
                form.DialogResult = _dialogResult;

            base.OnClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (CanFocus && !Focused)
                    Focus();
                _mousePressed = true;
                _hovering = ClientRectangle.Contains(e.Location);
                this.Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _mousePressed)
            {
                // A release outside the button cancels the click, as it does on a Button.
                if (ClientRectangle.Contains(e.Location) && !GetStyle(ControlStyles.StandardClick))
                {
                    OnClick(EventArgs.Empty);
                    OnMouseClick(e);
                }
                ResetPressed();
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // While the button is held the mouse is captured, so leaving and re-entering is
            // followed here: the button shows pressed only while the mouse is over it.
            bool inside = ClientRectangle.Contains(e.Location);
            if (inside != _hovering)
            {
                _hovering = inside;
                this.Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hovering = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hovering = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && !e.Alt && !e.Control)
            {
                if (!_keyPressed)
                {
                    _keyPressed = true;
                    this.Invalidate();
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && _keyPressed)
            {
                e.Handled = true;
                OnClick(EventArgs.Empty);
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Alt plus the underlined letter of the text (the one after an ampersand) clicks the
        /// button, as on a Button.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            if (CanSelect && IsMnemonic(charCode, Text))
            {
                PerformClick();
                return true;
            }
            return base.ProcessMnemonic(charCode);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            _keyPressed = false;
            this.Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            this.Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            ResetPressed();
            if (!Enabled)
                _hovering = false;
            base.OnEnabledChanged(e);
        }

        private void ResetPressed()
        {
            _mousePressed = false;
            _keyPressed = false;
            this.Invalidate();
        }

        #endregion

        #region Layout

        protected override void OnTextChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnFontChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            contentRect = GetContentRectangle();
            base.OnSizeChanged(e);
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            contentRect = GetContentRectangle();
            this.Invalidate();
            base.OnPaddingChanged(e);
        }

        /// <summary>
        /// Client area less a 2-pixel band for the border and less Padding, e.g. 75x23 with no
        /// padding gives 2,2,71,19.
        /// </summary>
        private Rectangle GetContentRectangle()
        {
            int width = Math.Max(0, Width - Padding.Horizontal - 4);
            int height = Math.Max(0, Height - Padding.Vertical - 4);
            return new Rectangle(Padding.Left + 2, Padding.Top + 2, width, height);
        }

        #endregion

        #region Painting

        /// <summary>
        /// Paint order: gradient fill, border, image, text, focus cue; then the Paint event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            CustomButtonState state = ButtonState;

            Color colorA = _normalColorA;
            Color colorB = _normalColorB;
            Color borderColor = _normalBorderColor;
            if (state == CustomButtonState.Hot)
            {
                colorA = _hoverColorA;
                colorB = _hoverColorB;
                borderColor = _hoverBorderColor;
            }
            else if (state == CustomButtonState.Pressed)
            {
                colorA = _pressedColorA;
                colorB = _pressedColorB;
                borderColor = _pressedBorderColor;
            }

            // The outline runs through the outermost pixels, so the last row and column are at
            // Width - 1 and Height - 1.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                SmoothingMode oldSmoothing = g.SmoothingMode;
                g.SmoothingMode = GetSmoothingMode(_smoothingQuality);

                using (GraphicsPath path = CreateRoundedPath(bounds, _cornerRadius, _roundCorners))
                {
                    // The brush rectangle is one pixel larger on each side than the fill, so GDI+
                    // does not wrap the start colour into the last row or column.
                    Rectangle brushRect = Rectangle.Inflate(new Rectangle(0, 0, Width, Height), 1, 1);
                    using (LinearGradientBrush brush = new LinearGradientBrush(brushRect, colorA, colorB, GetGradientMode(_gradientStyle)))
                    {
                        g.FillPath(brush, path);
                    }
                    using (Pen pen = new Pen(borderColor))
                    {
                        g.DrawPath(pen, path);
                    }
                }

                // The form's default button gets a half-transparent inner ring in the border colour.
                Rectangle inner = Rectangle.Inflate(bounds, -1, -1);
                if (_isDefault && state != CustomButtonState.Disabled && inner.Width > 0 && inner.Height > 0)
                {
                    using (GraphicsPath innerPath = CreateRoundedPath(inner, _cornerRadius - 1, _roundCorners))
                    using (Pen pen = new Pen(Color.FromArgb(128, borderColor)))
                    {
                        g.DrawPath(pen, innerPath);
                    }
                }

                g.SmoothingMode = oldSmoothing;
            }

            Rectangle textRect = contentRect;
            Image image = GetImage();
            if (image != null)
            {
                textRect = DrawImage(g, image, state == CustomButtonState.Disabled);
            }

            if (!string.IsNullOrEmpty(Text) && textRect.Width > 0 && textRect.Height > 0)
            {
                // A disabled button draws its text half transparent, so it fades into the fill.
                Color textColor = state == CustomButtonState.Disabled ? Color.FromArgb(110, ForeColor) : ForeColor;
                using (StringFormat format = GetStringFormat(_textAlign))
                using (SolidBrush textBrush = new SolidBrush(textColor))
                {
                    g.DrawString(Text, Font, textBrush, textRect, format);
                }
            }

            if (Focused && ShowFocusCues && state != CustomButtonState.Disabled && contentRect.Width > 2 && contentRect.Height > 2)
            {
                ControlPaint.DrawFocusRectangle(g, contentRect, ForeColor, colorB);
            }

            // A derived control's change to the content area lasts for this paint only.
            contentRect = GetContentRectangle();

            // Raises the Paint event.
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws the image and returns the part of the content area left for the text. With no text
        /// the image is centred; otherwise it sits at the left, centred vertically, and the text
        /// gets the rest less a 2-pixel gap.
        /// </summary>
        private Rectangle DrawImage(Graphics g, Image image, bool disabled)
        {
            Rectangle area = contentRect;
            int x;
            int y = area.Top + (area.Height - image.Height) / 2;
            Rectangle rest;
            if (string.IsNullOrEmpty(Text))
            {
                x = area.Left + (area.Width - image.Width) / 2;
                rest = Rectangle.Empty;
            }
            else
            {
                x = area.Left;
                int used = image.Width + 2;
                rest = new Rectangle(area.Left + used, area.Top, Math.Max(0, area.Width - used), area.Height);
            }

            if (disabled)
                ControlPaint.DrawImageDisabled(g, image, x, y, Color.Transparent);
            else
                g.DrawImage(image, x, y, image.Width, image.Height);
            return rest;
        }

        /// <summary>
        /// The image ImageList holds at ImageIndex, or null when there is none.
        /// </summary>
        private Image GetImage()
        {
            if (_imageList == null || _imageIndex < 0 || _imageIndex >= _imageList.Images.Count)
                return null;
            return _imageList.Images[_imageIndex];
        }

        /// <summary>
        /// Outline of rect with the corners named in corners rounded by radius, which is limited
        /// to half the shorter side. Corners not named are square.
        /// </summary>
        private static GraphicsPath CreateRoundedPath(Rectangle rect, int radius, Corners corners)
        {
            GraphicsPath path = new GraphicsPath();
            int r = Math.Min(Math.Max(radius, 0), Math.Min(rect.Width, rect.Height) / 2);
            if (r <= 0 || corners == Corners.None)
            {
                path.AddRectangle(rect);
                return path;
            }

            int d = r * 2;
            // Clockwise from the top-left corner.
            if ((corners & Corners.TopLeft) != 0)
                path.AddArc(rect.Left, rect.Top, d, d, 180, 90);
            else
                path.AddLine(rect.Left, rect.Top, rect.Left, rect.Top);

            if ((corners & Corners.TopRight) != 0)
                path.AddArc(rect.Right - d, rect.Top, d, d, 270, 90);
            else
                path.AddLine(rect.Right, rect.Top, rect.Right, rect.Top);

            if ((corners & Corners.BottomRight) != 0)
                path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
            else
                path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);

            if ((corners & Corners.BottomLeft) != 0)
                path.AddArc(rect.Left, rect.Bottom - d, d, d, 90, 90);
            else
                path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Bottom);

            path.CloseFigure();
            return path;
        }

        private static SmoothingMode GetSmoothingMode(SmoothingQualities quality)
        {
            switch (quality)
            {
                case SmoothingQualities.HighSpeed:
                    return SmoothingMode.HighSpeed;
                case SmoothingQualities.AntiAlias:
                    return SmoothingMode.AntiAlias;
                case SmoothingQualities.HighQuality:
                    return SmoothingMode.HighQuality;
                default:
                    return SmoothingMode.None;
            }
        }

        private static LinearGradientMode GetGradientMode(GradientStyles style)
        {
            switch (style)
            {
                case GradientStyles.Horizontal:
                    return LinearGradientMode.Horizontal;
                case GradientStyles.ForwardDiagonal:
                    return LinearGradientMode.ForwardDiagonal;
                case GradientStyles.BackwardDiagonal:
                    return LinearGradientMode.BackwardDiagonal;
                default:
                    return LinearGradientMode.Vertical;
            }
        }

        /// <summary>
        /// Maps a ContentAlignment to the string format's two alignments. The text may wrap, is
        /// cut with an ellipsis when it does not fit, is not clipped to the content area (glyphs
        /// of a large font on a small button stay whole), and shows an ampersand's letter
        /// underlined.
        /// </summary>
        private static StringFormat GetStringFormat(ContentAlignment align)
        {
            StringFormat format = new StringFormat();
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.FormatFlags |= StringFormatFlags.NoClip;

            switch (align)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    format.Alignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    format.Alignment = StringAlignment.Far;
                    break;
                default:
                    format.Alignment = StringAlignment.Center;
                    break;
            }

            switch (align)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    format.LineAlignment = StringAlignment.Far;
                    break;
                default:
                    format.LineAlignment = StringAlignment.Center;
                    break;
            }
            return format;
        }

        #endregion

        private System.ComponentModel.IContainer components;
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
