/*
 * Builds and shows a modal prompt dialog in code, then hands the user's choices back to the
 * caller. Show creates a new form on each call. The form holds a wrapping label, an optional text
 * field, an optional checkbox, two or three buttons and a customer band docked at the bottom. Show
 * lays these out right-aligned, applies the current customer's styling and blocks in ShowDialog.
 * The text and checkbox values go in and come out through ref parameters, written back after the
 * dialog closes. ShowWithCheckbox and ShowWithTextbox call Show and turn off the part they do not
 * need.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalroVel.CustomControls;

namespace TalroVel.Sync.Utils
{
    internal class DialogBox
    {
        /// <summary>
        /// Buttons 1, 2 and 3 close the dialog with Yes, No and Cancel. A null textBoxValue keeps
        /// the text field off the form, and an empty checkBoxText does the same for the checkbox.
        /// </summary>
        public static DialogResult Show(string title, string promptText, ref string textBoxValue, ref bool checkBoxValue, string button1 = "OK", string button2 = "Cancel", string button3 = null, string checkBoxText = null)
        {
            Form form = new Form();
            Label label = new Label();
            CustomLabel customerNameBc = new CustomLabel();
            TextBox textBox = new TextBox();
            CheckBox checkBox = new CheckBox();
            CustomButton button_1 = new CustomButton();
            CustomButton button_2 = new CustomButton();
            CustomButton button_3 = new CustomButton();
            ToolTip toolTip = new ToolTip();

            // With 90 px buttons spaced 96 apart, the base width is 60 + 3*96 + 10 = 358, and the
            // label cap becomes (int)(1.5*358 - 20) = 517.
            int btnWidth = 90;
            int btnMove = btnWidth + 6;
            int buttonsStartPos = 60;
            int windowWidth = buttonsStartPos + 3 * btnMove + 10;
            int maxLabelWidth = (int)(1.5 * windowWidth - 20);

            // Without a third button, the start moves one step right, from 60 to 156, so the two
            // buttons stay on the right.
            if (string.IsNullOrEmpty(button3))
            {
                buttonsStartPos += btnMove;
                button_3.Visible = false;
                button_3.Enabled = false;
            }

            label.Text = promptText;
            label.TextAlign = ContentAlignment.TopLeft;
            Font labelFont = new Font(label.Font.FontFamily, 9);
            label.Font = labelFont;
            label.Left = label.Top = 10;
            // Height 0 leaves the height free, so AutoSize wraps a long prompt at 477 px and grows
            // downward.
            label.MaximumSize = new Size(maxLabelWidth - 40, 0);
            label.AutoSize = true;
            label.AutoEllipsis = false;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            label.BackColor = Color.Transparent;

            // The band docks to the bottom at 43 px high, with a vertical gradient from the
            // customer's back colour to that colour passed through Helper.LightenColor with 15.
            customerNameBc.Text = Variables.CURRENT_CUSTOMER;
            customerNameBc.GradientDraw = true;
            customerNameBc.GradientAngle = 90f;
            customerNameBc.GradientStartColor = Vars.CurrentCustomer.Styling.BackColor;
            customerNameBc.GradientEndColor = Helper.LightenColor(Vars.CurrentCustomer.Styling.BackColor, 15);
            customerNameBc.Dock = DockStyle.Bottom;
            customerNameBc.Height = 43;

            if (textBoxValue != null)
            {
                // The value is trimmed on the way in, as the result is on the way out.
                textBox.Text = textBoxValue.Trim();
                textBox.SetBounds(10, label.Bottom + 5, windowWidth - 20, 23);
            }

            if (!string.IsNullOrEmpty(checkBoxText))
            {
                checkBox.Text = checkBoxText;
                checkBox.Checked = checkBoxValue;
                checkBox.MaximumSize = new Size(maxLabelWidth, 40);
                checkBox.CheckAlign = ContentAlignment.TopLeft;
                checkBox.TextAlign = ContentAlignment.TopLeft;
                toolTip.SetToolTip(checkBox, checkBoxText);
            }

            //BUTTON_1
            button_1.Click += (sender, e) =>
            {
                form.DialogResult = DialogResult.Yes;
                form.Close();
            };
            button_2.Click += (sender, e) =>
            {
                form.DialogResult = DialogResult.No;
                form.Close();
            };
            button_3.Click += (sender, e) =>
            {
                form.DialogResult = DialogResult.Cancel;
                form.Close();
            };

            // With only two buttons, any Cancel result becomes No, so callers of two-button
            // dialogs only see Yes or No.
            form.FormClosing += (sender, e) =>
            {
                if (form.DialogResult == DialogResult.Cancel && string.IsNullOrEmpty(button3))
                {
                    form.DialogResult = DialogResult.No;
                }
            };

            label.AutoSizeChanged += (sender, e) =>
            {
                // textBox.Top is nonzero only once the text field was placed, so an absent text
                // field is not moved.
                if (textBox.Top != 0)
                {
                    textBox.Top = label.Bottom + 10;
                    textBox.Left = label.Left;
                }
                button_1.Top = button_2.Top = button_3.Top = Math.Max(label.Bottom, textBox.Bottom) + 20;
                int clientWidth = Math.Max(windowWidth, Math.Min(600, Math.Max(form.ClientSize.Width, label.Right)));

                if (string.IsNullOrEmpty(button3))
                {
                    button_2.Left = clientWidth - btnMove;
                    button_1.Left = clientWidth - 4 - 2 * btnMove;
                }
                else
                {
                    button_3.Left = clientWidth - 4 - btnMove;
                    button_2.Left = clientWidth - 4 - 2 * btnMove;
                    button_1.Left = clientWidth - 4 - 3 * btnMove;
                }
                if (!string.IsNullOrEmpty(checkBoxText))
                {
                    checkBox.Top = button_1.Bottom + 10;
                    checkBox.Left = Math.Max(form.ClientSize.Width - checkBox.Width, 10);
                }

                form.ClientSize = new Size(clientWidth, Math.Max(button_1.Bottom, checkBox.Bottom) + 10);
            };

            button_1.Text = button1;
            button_2.Text = button2;
            button_3.Text = string.IsNullOrEmpty(button3) ? string.Empty : button3;

            button_1.DialogResult = DialogResult.Yes;
            button_2.DialogResult = DialogResult.No;
            button_3.DialogResult = DialogResult.Cancel;

            toolTip.SetToolTip(button_1, button1);
            toolTip.SetToolTip(button_2, button2);
            if (!string.IsNullOrEmpty(button3)) toolTip.SetToolTip(button_3, button3);

            // These positions are provisional; the layout further down moves every button again
            // once the label and text field have their sizes.
            button_1.SetBounds(buttonsStartPos, Math.Max(label.Bottom, textBox.Bottom) + 10, btnWidth, 23);
            button_2.SetBounds(buttonsStartPos + btnMove, Math.Max(label.Bottom, textBox.Bottom) + 10, btnWidth, 23);
            button_3.SetBounds(buttonsStartPos + 2 * btnMove, Math.Max(label.Bottom, textBox.Bottom) + 10, btnWidth, 23);
            if (!string.IsNullOrEmpty(checkBoxText)) checkBox.SetBounds(10, button_3.Bottom + 5, windowWidth - 20, 21);

            form.Text = title;
            form.MaximumSize = new Size(maxLabelWidth + 40, 600);
            form.Controls.AddRange(new Control[] { label, button_1, button_2 });
            if (!string.IsNullOrEmpty(button3)) form.Controls.Add(button_3);
            if (textBoxValue!=null) form.Controls.Add(textBox);
            if (!string.IsNullOrEmpty(checkBoxText)) form.Controls.Add(checkBox);
            form.Controls.Add(customerNameBc);

            // The text field takes the label's width and tab index 1.
            if (textBoxValue != null)
            {
                textBox.Top = label.Bottom + 10;
                textBox.Left = label.Left;
                textBox.Width = label.Width;
                textBox.TabIndex = 1;
            }

            button_1.Top = button_2.Top = button_3.Top = Math.Max(label.Bottom, textBox.Bottom) + 15;
            // The width is at least 358 and at most 600. For example, a label ending at 450 with a
            // narrower form gives max(358, min(600, 460)) = 460.
            int clientWidthEx = Math.Max(windowWidth, Math.Min(600, Math.Max(form.ClientSize.Width, label.Right + 10)));

            // At width 358, three buttons land at 66, 162 and 258, and two buttons at 162 and 262.
            if (string.IsNullOrEmpty(button3))
            {
                button_2.Left = clientWidthEx - btnMove;
                button_1.Left = clientWidthEx - 4 - 2 * btnMove;
            }
            else
            {
                button_3.Left = clientWidthEx - 4 - btnMove;
                button_2.Left = clientWidthEx - 4 - 2 * btnMove;
                button_1.Left = clientWidthEx - 4 - 3 * btnMove;
            }
            if (!string.IsNullOrEmpty(checkBoxText))
            {
                checkBox.AutoSize = true;
                checkBox.MaximumSize = new Size(clientWidthEx - 20, 64);
                checkBox.Top = button_1.Bottom + 10;
                // The checkbox sits 10 px under the buttons, right-aligned with a 10 px margin,
                // but never less than 10 px from the left edge.
                checkBox.Left = Math.Max(clientWidthEx - checkBox.Width - 10, 10);
            }
            form.ClientSize = new Size(clientWidthEx, Math.Max(button_1.Bottom, checkBox.Bottom) + 10);

            // AutoSize lets the form grow if controls overflow, still bounded by the 557 by 600
            // maximum set above.
            form.AutoSize = true;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter triggers button 1 (Yes). Escape triggers the last visible button, giving No or
            // Cancel.
            form.AcceptButton = button_1;
            form.CancelButton = string.IsNullOrEmpty(button3) ? button_2 : button_3;
            form.Icon = Properties.Resources.TalroVelPro8;

            Vars.CurrentCustomer.Styling.ApplyStyling(new List<CustomButton>() { button_1, button_2, button_3 }, new List<Control>() { textBox }, null, new List<Control>() { form, label, checkBox }, null, null);

            DialogResult dialogResult = form.ShowDialog();

            // A caller passing null gets an empty string back. With no checkbox, the flag comes
            // back false.
            textBoxValue = textBoxValue == null ? string.Empty : textBox.Text.Trim();
            checkBoxValue = !string.IsNullOrEmpty(checkBoxText) ? checkBox.Checked : false;

            // Disposing the form releases the controls it contains. textBox, checkBox and button_3
            // are added only in some cases, so they are disposed here as well, and labelFont was
            // created in this method.
            toolTip.Dispose();
            form.Dispose();
            textBox.Dispose();
            checkBox.Dispose();
            button_3.Dispose();
            labelFont.Dispose();

            return dialogResult;
        }

        public static DialogResult ShowWithCheckbox(string title, string promptText, string checkBoxText, ref bool checkBoxValue, string button1 = "OK", string button2 = "Cancel", string button3 = null)
        {
            // The null text value keeps the text field off the form.
            string s = null;
            return Show(title, promptText, ref s, ref checkBoxValue, button1, button2, button3, checkBoxText);
        }

        public static DialogResult ShowWithTextbox(string title, string promptText, ref string textBoxValue, string button1 = "OK", string button2 = "Cancel", string button3 = null)
        {
            // No checkbox text is passed, so this flag is never shown and its result is dropped.
            bool b = false;
            return Show(title, promptText, ref textBoxValue, ref b, button1, button2, button3);
        }
    }
}
