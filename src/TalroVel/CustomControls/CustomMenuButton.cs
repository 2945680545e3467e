/*
 * A CustomButton with an optional ContextMenuStrip drop-down. A left click within 20 pixels of the
 * right edge opens Menu below the button, or above it when it would run past the primary screen's
 * working area; other left clicks go to the base button. When Menu is set, OnPaint narrows
 * contentRect by 16 pixels before the base paint, then draws a divider and a small triangle in the
 * right strip. The divider's color follows ButtonState.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalroVel.CustomControls
{
    public class CustomMenuButton : CustomButton, IButtonControl
    {
        [DefaultValue(null)]
        public System.Windows.Forms.ContextMenuStrip Menu
        {
            get;
            set;
        }

        public CustomMenuButton()
        {
            // User painting, double buffering and standard click handling let OnPaint below draw
            // the whole control.
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.StandardClick
                | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.Selectable
                | ControlStyles.DoubleBuffer
               , true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // For example, with Width 100, a click at X 85 gives pos 15, which is within 20, so
            // the menu opens; a click at X 50 gives pos 50 and normal button handling.
            int dropDownArea = 20;
            int pos = this.Width - e.X;

            // Other mouse buttons return here without reaching the base handler.
            if (e.Button != MouseButtons.Left)
                return;

            if (pos > dropDownArea || Menu == null)
            {
                base.OnMouseDown(e);
                return;
            }

            if (Menu != null && e.Button == MouseButtons.Left)
            {
                int menuX = 0;
                int menuY = Height;
                // This Y, relative to the button, puts the menu's bottom edge one pixel above the
                // button's top.
                int altMenuY = -1 - Menu.Size.Height;
                // The button's bottom-right corner in screen coordinates, used to test whether the
                // menu fits below it.
                Point childBottomRight = Parent.PointToScreen(new Point(Left + Width, Bottom));

                // For example, a bottom at Y 900 with a 200-pixel menu and a working-area height
                // of 1040 gives 1100, which exceeds 1040, so the menu opens above.
                if ((childBottomRight.Y + Menu.Size.Height) > System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)
                {
                    Menu.Show(this, new Point(menuX, altMenuY));
                }
                else
                {
                    Menu.Show(this, new Point(menuX, menuY));
                }
            }
        }

        /// <summary>
        /// Overridden OnPaint
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Shrinking contentRect before the base paint keeps base content out of the arrow
            // strip. The width is cut only while more than 16 pixels remain.
            if (Menu != null && contentRect.Width > 16)
                contentRect.Width -= 16;

            //Call the base member
            base.OnPaint(e);

            //Draw the arrow manually as the control doesnt do it.

            int rightBound = ClientRectangle.Width - 14;
            // middle sits 2 pixels above centre, so the 4-pixel-tall triangle from middle to
            // middle+4 is vertically centred.
            int middle = ClientRectangle.Height / 2 - 2;
            // The divider is 21 pixels from the right edge, left of the triangle, which spans 14
            // to 7 pixels from the right.
            int pos = ClientRectangle.Width - 21;
            int top = 1;
            int bottom = Height - top * 2;

            if (Menu != null)
            {
                //Draw the line between text and arrow
                Pen p = new Pen(NormalBorderColor);
                // Hover and pressed states swap in their border colors, disposing the normal pen
                // first so that only one pen is alive.
                if (ButtonState == CustomButtonState.Hot)
                {
                    p.Dispose();
                    p = new Pen(HoverBorderColor);
                }
                else if (ButtonState == CustomButtonState.Pressed)
                {
                    p.Dispose();
                    p = new Pen(PressedBorderColor);
                }
                e.Graphics.DrawLine(
                             p,
                             new Point(pos, top),
                             new Point(pos, bottom)
                             );
                p.Dispose();
                //Draw the triangle
                Brush triangleBrush = SystemBrushes.ButtonFace;
                // A downward-pointing triangle 7 pixels wide and 4 tall, with its apex at
                // rightBound+3.
                Point[] triangle = { new Point(rightBound, middle), new Point(rightBound + 7, middle), new Point(rightBound + 3, middle + 4) };
                e.Graphics.FillPolygon(triangleBrush, triangle);
            }
        }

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
