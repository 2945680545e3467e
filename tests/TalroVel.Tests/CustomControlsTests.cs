/*
 * Checks the custom buttons on a shown form: a press gives the pressed look and a release fires
 * Click once, a press near a menu button's right edge opens its menu without a click, and
 * PerformClick passes the button's DialogResult to the form.
 */
using System.Windows.Forms;
using TalroVel.CustomControls;
using Xunit;

namespace TalroVel.Tests
{
    public class CustomControlsTests
    {
        // Opens the protected mouse handlers, as the window's messages would call them.
        private class ClickableButton : CustomButton
        {
            /// <summary>
            /// Left button, one click, y of 5, which is inside the 24-pixel height; only x varies
            /// between calls.
            /// </summary>
            public void Down(int x) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0)); }
            public void Up(int x) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0)); }
        }

        private class ClickableMenuButton : CustomMenuButton
        {
            public void Down(int x) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0)); }
        }

        [Fact]
        public void ButtonTakesPressedLookAndClicksOnRelease()
        {
            using (var form = new Form())
            {
                var button = new ClickableButton { Width = 100, Height = 24 };
                form.Controls.Add(button);
                // Showing the form creates the window handles before any mouse event arrives.
                form.Show();
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                // An x of 10 lies well inside the 100-pixel width, away from the right edge.
                button.Down(10);
                Assert.Equal(CustomButtonState.Pressed, button.ButtonState);
                button.Up(10);
                Assert.Equal(1, clicks);
                Assert.NotEqual(CustomButtonState.Pressed, button.ButtonState);
            }
        }

        [Fact]
        public void PressAtRightEdgeOpensMenuInsteadOfClicking()
        {
            using (var form = new Form())
            {
                var menu = new ContextMenuStrip();
                menu.Items.Add("one");
                var button = new ClickableMenuButton { Width = 100, Height = 24, Menu = menu };
                form.Controls.Add(button);
                form.Show();
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                // An x of 95 is in the last 5 pixels of the 100-pixel width, where the press is
                // expected to show Menu and raise no Click.
                button.Down(95);
                Assert.True(menu.Visible);
                Assert.Equal(0, clicks);
                // Closes the strip so it does not stay open after the form is disposed.
                menu.Close();
            }
        }

        [Fact]
        public void PerformClickHandsDialogResultToForm()
        {
            using (var form = new Form())
            {
                var button = new CustomButton { DialogResult = DialogResult.OK };
                form.Controls.Add(button);
                form.Show();
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                button.PerformClick();
                Assert.Equal(1, clicks);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }
    }
}
