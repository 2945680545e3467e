/*
 * Builds and shows a modal text-entry dialog on demand. Each call creates a styled form with a
 * prompt label, a text box and OK and Cancel buttons, and sizes it around the label. After the
 * dialog closes, it copies the text back through the ref parameter, then disposes the form and the
 * two fonts it created. The short overload delegates with masking turned off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using TalroVel.CustomControls;
using TalroVel.Properties;

namespace TalroVel.Sync.Utils
{
    [SuppressMessage("Major Code Smell", "S2094:Classes should not be empty", Justification = "Empty class...")]
    [SuppressMessage("Major Code Smell", "S3885:“Assembly.Load” should be used", Justification = "Original code")]
    [SuppressMessage("Minor Code Smell", "S1109:A close curly brace should be located at the beginning of a line", Justification = "Original code: As long as it compiles and is readable...I don't care :) -- If/else braces...")]
    class InputBox
    {
        /// <summary>
        /// On return, value holds the box text whether the user confirmed or cancelled, so callers
        /// must check the result.
        /// </summary>
        public static DialogResult Show(string title, string promptText, ref string value)
        {
            // Passes isPassword false, so the typed text is shown unmasked.
            return Show(title, promptText, ref value, false);
        }

        public static DialogResult Show(string title, string promptText, ref string value, bool isPassword)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            CustomButton buttonOk = new CustomButton();
            CustomButton buttonCancel = new CustomButton();

            // Branded form, otherwise this uses the old installation colors...
            Vars.CurrentCustomer.Styling.ApplyStyling(new List<CustomButton> { buttonCancel, buttonOk },
                                                      new List<Control> { textBox },
                                                      new List<CustomButton> { },
                                                      new List<Control> { form, label },
                                                      new List<CustomProgressBar> { });

            // New fonts at fixed sizes replace the styled ones: 9 points for the label and 10.5
            // for the text box. These two fonts are captured and disposed explicitly after the
            // dialog closes.
            label.Font = new Font(label.Font.FontFamily, 9f);
            textBox.Font = new Font(textBox.Font.FontFamily, 10.5f);
            form.Text = title;
            // Cancel is the starting result, so closing the dialog without a button reports
            // Cancel.
            form.DialogResult = DialogResult.Cancel;
            label.Text = promptText;
            textBox.Text = value;
            buttonOk.Text = Vars.Lang.GetString("phrButtonOK");
            buttonCancel.Text = Vars.Lang.GetString("phrdfCancel");
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            buttonOk.Click += (sender, e) => { form.DialogResult = DialogResult.OK; form.Close(); };
            buttonCancel.Click += (sender, e) => { form.DialogResult = DialogResult.Cancel; form.Close(); };

            // These bounds are only starting values. The label auto-sizes, and the tops of the
            // text box and buttons are recomputed from the label height after the controls are
            // added.
            label.SetBounds(9, 10, 372, 24);
            textBox.SetBounds(12, 36, 372, 28);
            buttonOk.SetBounds(209, 70, 85, 24);
            buttonCancel.SetBounds(299, 70, 85, 24);
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The text box and buttons are anchored to the bottom, so they follow the lower edge
            // when the client size is changed after the controls are added.
            textBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            if (isPassword)
            {
                textBox.UseSystemPasswordChar = true;
            }

            // The first size is replaced once the controls are added and the auto-sized label has
            // a height.
            form.ClientSize = new Size(396, 163);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // At least 300 wide; the text box and buttons are then placed below the label height.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), label.Height + 90);
            // Example: a label at top 10 and 20 high puts the text box at 40 and both buttons at
            // 75, inside a client height of 110.
            textBox.Top = label.Height + label.Top + 10;
            buttonOk.Top = label.Height + label.Top + 45;
            buttonCancel.Top = label.Height + label.Top + 45;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Enter confirms and Escape cancels.
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;
            form.Icon = Resources.TalroVelPro8;

            DialogResult dialogResult = form.ShowDialog();
            // Read before the form is disposed, while the text box still exists.
            value = textBox.Text;
            Font labelFont = label.Font;
            Font textBoxFont = textBox.Font;
            // The fonts were captured before the form is disposed and are released only after it,
            // so no live control still uses them.
            form.Dispose();
            labelFont.Dispose();
            textBoxFont.Dispose();
            return dialogResult;
        }
    }
}
