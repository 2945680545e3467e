/*
 * Shows a modal one-line text prompt and hands back what the user typed, or null if the dialog
 * closes with any result other than OK. The static InputBox class builds a fresh nested _InputBox
 * form on each Show call, configures it, forwards its events to the static InputTextChanged and
 * Validating events, runs it modally and disposes it. While it is open, the form is reachable
 * through the shared static field, so LabelText and InputText can change it from event handlers or
 * other threads. Inside the form, the label resizes itself and the layout to fit its wrapped text.
 * Unless empty input is allowed, the OK button stays disabled while the text box is empty.
 */
#region

using System.ComponentModel;
using System.Drawing;
using System.Threading;

#endregion


namespace System.Windows.Forms
{
    /// <summary>
    /// Provides a simple dialog box for accepting text based user input.
    /// </summary>
    public static class InputBox
    {
        #region Windows Events
        /// <summary>
        /// Occurs when the input text has changed.
        /// </summary>
        public static event DialogInputChangedEventHandler InputTextChanged;

        /// <summary>
        /// Occurs when the input has been validated.
        /// </summary>
        public static event CancelEventHandler Validating;
        #endregion

        #region Windows Properties
        /// <summary>
        /// Holds the dialog created by the most recent Show call and is shared by every static
        /// member. Each Show call replaces it. After disposal the reference stays, but Created
        /// turns false, so Exists reports false again.
        /// </summary>
        private static _InputBox _inputBox;

        /// <summary>
        /// Gets a value indicating whether the instance exists.
        /// </summary>
        public static bool Exists()
        {
            // Created is true only once the form's window exists and before it is destroyed. The
            // helpers below therefore work only while a Show call is running its modal loop.
            return _inputBox != null && _inputBox.Created;
        }

        /// <summary>
        /// Sets the text of the label.
        /// </summary>
        public static void LabelText(string text)
        {
            // Outside a running Show call there is no live form to update, so the call is refused
            // rather than silently ignored.
            if (!Exists())
            {
                throw new InvalidOperationException();
            }

            // UpdateLabelText marshals to the form's thread. A call from another thread returns
            // before the label has actually changed.
            _inputBox.UpdateLabelText(text);
        }

        /// <summary>
        /// Sets the text being edited.
        /// </summary>
        public static void InputText(string text)
        {
            if (!Exists())
            {
                throw new InvalidOperationException();
            }

            // As with the label, this may be posted asynchronously. It also selects the new text,
            // so the next keystroke replaces it.
            _inputBox.UpdateInputText(text);
        }
        #endregion

        #region Windows Methods
        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="label">The instructions.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(string label, out string input)
        {
            // Every shorter overload funnels into the full one. Missing values default to no
            // owner, no title, no default input, empty input allowed and no masking.
            return Show(null, label, null, null, true, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(string label, string text, out string input)
        {
            return Show(null, label, text, null, true, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="defaultInput">The default input text.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(string label, string text, string defaultInput, out string input)
        {
            return Show(null, label, text, defaultInput, true, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="defaultInput">The default input text.</param>
        /// <param name="allowEmpty">A value indicating whether an empty string is allowed as input.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(
            string label, string text, string defaultInput, bool allowEmpty, out string input)
        {
            return Show(null, label, text, defaultInput, allowEmpty, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="defaultInput">The default input text.</param>
        /// <param name="allowEmpty">A value indicating whether an empty string is allowed as input.</param>
        /// <param name="passwordMask">A value indicating whether to mask the input text like a password field.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(
            string label, string text, string defaultInput, bool allowEmpty, bool passwordMask, out string input)
        {
            return Show(null, label, text, defaultInput, allowEmpty, passwordMask, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="owner">Any object that implements Win32.IWin32Window that represents
        /// the top-level window that will own the input box.</param>
        /// <param name="label">The instructions.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(IWin32Window owner, string label, out string input)
        {
            return Show(owner, label, null, null, true, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="owner">Any object that implements Win32.IWin32Window that represents
        /// the top-level window that will own the input box.</param>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(IWin32Window owner, string label, string text, out string input)
        {
            return Show(owner, label, text, null, true, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="owner">Any object that implements Win32.IWin32Window that represents
        /// the top-level window that will own the input box.</param>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="defaultInput">The default input text.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(IWin32Window owner, string label, string text, string defaultInput, out string input)
        {
            return Show(owner, label, text, defaultInput, true, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="owner">Any object that implements Win32.IWin32Window that represents
        /// the top-level window that will own the input box.</param>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="defaultInput">The default input text.</param>
        /// <param name="allowEmpty">A value indicating whether an empty string is allowed as input.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(
            IWin32Window owner, string label, string text, string defaultInput, bool allowEmpty,
            out string input)
        {
            return Show(owner, label, text, defaultInput, allowEmpty, false, out input);
        }

        /// <summary>
        /// Prompts the user to enter text.
        /// </summary>
        /// <param name="owner">Any object that implements Win32.IWin32Window that represents
        /// the top-level window that will own the input box.</param>
        /// <param name="label">The instructions.</param>
        /// <param name="text">The text of the window.</param>
        /// <param name="defaultInput">The default input text.</param>
        /// <param name="allowEmpty">A value indicating whether an empty string is allowed as input.</param>
        /// <param name="passwordMask">A value indicating whether to mask the input text like a password field.</param>
        /// <param name="input">The resulting input text. null if canceled.</param>
        /// <returns>The dialog result.</returns>
        public static DialogResult Show(
            IWin32Window owner, string label, string text, string defaultInput,
            bool allowEmpty, bool passwordMask, out string input)
        {
            // A new form is built on every call, so a dialog is never reused after the Dispose
            // below.
            _inputBox = new _InputBox();

            _inputBox.AllowEmpty(allowEmpty);
            _inputBox.SetPasswordMask(passwordMask);
            // Setting the label text fires the label's TextChanged handler, which sizes the label
            // and the form to the wrapped text before the dialog is shown.
            _inputBox.SetLabelText(label);
            // A non-empty default raises the text box's TextChanged event, which enables OK. A
            // null or empty default raises no change, so OK keeps the state AllowEmpty gave it.
            _inputBox.SetInputText(defaultInput);
            _inputBox.Text = text;
            // With no owner there is no parent to centre on, so the screen is used instead.
            _inputBox.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;

            // The anonymous delegate reads the static event each time it fires, not when Show is
            // called. Handlers subscribed after the dialog opens are still reached, and the sender
            // they receive is the form itself.
            _inputBox.AddInputChangedEvent(
                delegate(object sender, DialogInputChangedEventArgs e)
                {
                    if (InputTextChanged != null)
                    {
                        InputTextChanged(sender, e);
                    }
                });

            // Validating is forwarded the same way, through the base dialog's registration method,
            // and the shared CancelEventArgs lets static handlers cancel.
            _inputBox.AddValidatingEvent(
                delegate(object sender, CancelEventArgs e)
                {
                    if (Validating != null)
                    {
                        Validating(sender, e);
                    }
                });

            DialogResult result = _inputBox.ShowDialog(owner);
            // The text must be read before Dispose on the next line. Any result other than OK,
            // such as Cancel or closing the window, yields null.
            input = result == DialogResult.OK ? _inputBox.GetInputText() : null;
            _inputBox.Dispose();
            return result;
        }
        #endregion

        #region InputBox Window
        /// <summary>
        /// Provides a simple dialog box for accepting text based user input.
        /// </summary>
        private sealed class _InputBox : Dialog
        {
            #region InputBox Events

            /// <summary>
            /// Private delegate list for input-changed handlers. The shown code invokes it only in
            /// OnDialogValidating, not on each keystroke.
            /// </summary>
            private DialogInputChangedEventHandler _inputChangedEventHandler;
            #endregion

            #region InputBox Constructor
            /// <summary>
            /// Initializes a new instance of the InputBox class.
            /// </summary>
            public _InputBox()
            {
                // InitializeComponent reads _allowEmpty to decide whether to hook the empty-text
                // check and how to enable OK. The flag must therefore hold its value before that
                // call, and here it is false, so the check is hooked and OK starts disabled.
                _allowEmpty = false;

                InitializeComponent();
            }
            #endregion

            #region InputBox Events
            /// <summary>
            /// Adds an event handler for the event raised when the input text has changed.
            /// </summary>
            /// <param name="value">The event handler to add.</param>
            public void AddInputChangedEvent(DialogInputChangedEventHandler value)
            {
                DialogInputChangedEventHandler priorHandler;
                DialogInputChangedEventHandler currentHandler = _inputChangedEventHandler;

                // This is a lock-free add. Suppose another thread stores handler B after the field
                // was read: CompareExchange then returns the list that contains B. That list
                // differs from priorHandler, so the loop combines again onto it instead of
                // overwriting B.
                do
                {
                    priorHandler = currentHandler;
                    DialogInputChangedEventHandler
                        combinedHandler = (DialogInputChangedEventHandler)
                        Delegate.Combine(priorHandler, value);
                    currentHandler = Interlocked.CompareExchange(
                        ref _inputChangedEventHandler, combinedHandler, priorHandler);
                } while (currentHandler != priorHandler);
            }

            /// <summary>
            /// Removes an event handler for the event raised when the input text has changed.
            /// </summary>
            /// <param name="value">The event handler to remove.</param>
            public void RemoveInputChangedEvent(DialogInputChangedEventHandler value)
            {
                DialogInputChangedEventHandler priorHandler;
                DialogInputChangedEventHandler currentHandler = _inputChangedEventHandler;

                do
                {
                    priorHandler = currentHandler;
                    // This uses the same retry loop as the add. Delegate.Remove returns the list
                    // unchanged when value is not in it, and returns null when the last handler is
                    // removed.
                    DialogInputChangedEventHandler removedHandler =
                        (DialogInputChangedEventHandler) Delegate.Remove(priorHandler, value);
                    currentHandler = Interlocked.CompareExchange(
                        ref _inputChangedEventHandler, removedHandler, priorHandler);
                } while (currentHandler != priorHandler);
            }
            #endregion

            #region InputBox Managed Properties
            /// <summary>
            /// Gets the text of the label.
            /// </summary>
            public string GetLabelText()
            {
                return _promptLabel.Text;
            }

            /// <summary>
            /// Sets the text of the label to the specified text.
            /// </summary>
            /// <param name="text">The new label text.</param>
            public void SetLabelText(string text)
            {
                _promptLabel.Text = text;
            }

            /// <summary>
            /// Gets the text of the input box.
            /// </summary>
            public string GetInputText()
            {
                // Inside this nested class, _inputBox names the TextBox field and hides the outer
                // static field of the same name, which holds the whole form.
                return _inputBox.Text;
            }

            /// <summary>
            /// Sets the text of the input box to the specified text.
            /// </summary>
            /// <param name="text">The new input text.</param>
            public void SetInputText(string text)
            {
                _inputBox.Text = text;
            }

            /// <summary>
            /// Gets a value indicating whether the input text needs to have something entered in it.
            /// </summary>
            public bool AllowEmpty()
            {
                return _allowEmpty;
            }

            /// <summary>
            /// Sets the value which indicates whether the input text needs to have something entered in it.
            /// </summary>
            /// <param name="value">Whether the input text needs to have something entered in it.</param>
            public void AllowEmpty(bool value)
            {
                _allowEmpty = value;
                _inputBox.TextChanged -= InputBox_TextChanged;
                if (!_allowEmpty)
                {
                    _inputBox.TextChanged += InputBox_TextChanged;
                }

                GetOkButton().Enabled = _allowEmpty || _inputBox.Text != String.Empty;
            }
            #endregion

            #region InputBox Managed Methods
            /// <summary>
            /// Sets the text of the label, switching to the UI thread if required.
            /// </summary>
            public void UpdateLabelText(string text)
            {
                if (InvokeRequired)
                {
                    // Posts the same method back to the form's thread and returns at once. On that
                    // thread InvokeRequired is false, so the call takes the else branch.
                    BeginInvoke(new SetStringCallback(UpdateLabelText), new object[] { text });
                }
                else
                {
                    _promptLabel.Text = text;
                }
            }

            /// <summary>
            /// Sets the text of the input box and selects it, switching to the UI thread if required.
            /// </summary>
            public void UpdateInputText(string text)
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new SetStringCallback(UpdateInputText), new object[] { text });
                }
                else
                {
                    _inputBox.Text = text;
                    // Selecting the whole text means the user's next keystroke overwrites the
                    // programmatic value instead of appending to it.
                    _inputBox.SelectAll();
                }
            }
            #endregion

            #region InputBox External Stuff
            /// <summary>
            /// Called when this component is shown.
            /// </summary>
            /// <param name="e">An EventArgs that contains the event data.</param>
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                // The height set during construction covers only the label and text box. The
                // buttons panel from the base dialog, plus the 12-pixel bottom padding, is added
                // once the form loads.
                Height += GetButtonsPanel(DialogButtons.OkCancel).Height + Padding.Bottom;
                // The OK and Cancel buttons are placed at the bottom-right corner of the grown
                // form.
                AlignButtons(ContentAlignment.BottomRight, DialogButtons.OkCancel);
            }
            #endregion

            #region InputBox Internal Stuff
            /// <summary>
            /// Wired to the Resize of both OK and Cancel, this gives both buttons the taller
            /// height. If OK grows to 30 while Cancel is 23, both become 30. That fires Cancel's
            /// Resize, which recomputes 30 and sets unchanged values, so the chain stops there.
            /// </summary>
            private void SetNewSizeOfInputBox(object sender, EventArgs e)
            {
                int height = Math.Max(GetOkButton().Height, GetCancelButton().Height);
                GetCancelButton().Height = height;
                GetOkButton().Height = height;
            }

            /// <summary>
            /// Raises the validating event, letting the input changed handlers cancel it.
            /// </summary>
            /// <param name="e">An System.ComponentModel.CancelEventArgs that contains the event data.</param>
            protected override void OnDialogValidating(CancelEventArgs e)
            {
                // With no handlers attached, e.Cancel passes through untouched.
                if (_inputChangedEventHandler != null)
                {
                    // Handlers get the current text together with the incoming cancel flag, so an
                    // earlier cancel is visible to them and can be kept or cleared.
                    DialogInputChangedEventArgs inputChanged = new DialogInputChangedEventArgs(_inputBox.Text, e.Cancel);
                    _inputChangedEventHandler(this, inputChanged);
                    // The handlers' decision is copied back before the base call, so the base
                    // dialog's validation sees it.
                    e.Cancel = inputChanged.Cancel;
                }

                base.OnDialogValidating(e);
            }

            /// <summary>
            /// This handler is attached only while _allowEmpty is false. Any
            /// non-empty text, even a single space, enables OK.
            /// </summary>
            private void InputBox_TextChanged(object sender, EventArgs e)
            {
                // Determines if the OK button should be enabled or disabled when the input text is changed.
                GetOkButton().Enabled = _inputBox.Text != String.Empty;
            }
            #endregion

            #region InputBox Components
            // Sets up the layout of the form.
            private void InitializeComponent()
            {

                //
                // Label that instructs the user to enter the input text.
                //
                _promptLabel.Location = new System.Drawing.Point(9, 9);
                _promptLabel.Name = "_promptLabel";
                _promptLabel.Size = new System.Drawing.Size(280, 0);
                _promptLabel.TextChanged += (sender, e) =>
                    {
                        Size region = TextRenderer.MeasureText(
                            _promptLabel.Text, _promptLabel.Font, new Size(_promptLabel.Width, 0),
                            TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
                        int difference = region.Height - _promptLabel.Height;

                        _promptLabel.Height += difference;
                        _inputBox.Top += difference;
                        Height += difference;
                    };

                //
                // Input box that the user types the input text into.
                //
                _inputBox.Location = new System.Drawing.Point(12, 15);
                _inputBox.Name = "_inputBox";
                _inputBox.Size = new System.Drawing.Size(280, 20);
                _inputBox.TabIndex = 0;

                if (!_allowEmpty)
                {
                    _inputBox.TextChanged += InputBox_TextChanged;
                }

                SuspendLayout();
                GetOkButton().Enabled = _allowEmpty;
                GetOkButton().Resize += SetNewSizeOfInputBox;
                GetCancelButton().Resize += SetNewSizeOfInputBox;

                //
                // Window
                //
                Controls.Add(_promptLabel);
                Controls.Add(_inputBox);
                Name = nameof(_InputBox);
                Padding = new Padding(12);
                ResumeLayout(false);
                
            }

            /// <summary>
            /// The label starts 280 wide and 0 tall. Its TextChanged handler measures the text
            /// word-wrapped to that width with unlimited height, then shifts the label height, the
            /// text box top and the form height by the same difference. For example, text measuring
            /// 30 pixels tall on a fresh label gives a difference of 30, so the label becomes 30
            /// tall, the text box moves from 15 to 45, and the form grows by 30. Shorter
            /// replacement text gives a negative difference and shrinks them back.
            /// </summary>
            private readonly Label _promptLabel = new Label();

            /// <summary>
            /// The text box sits just under the label and takes first focus. TextBox.Text is never
            /// null, so the empty check in InputBox_TextChanged compares against String.Empty.
            /// </summary>
            private readonly TextBox _inputBox = new TextBox();

            /// <summary>
            /// This flag is consulted by InitializeComponent at construction, and again by AllowEmpty
            /// when set, to decide whether the empty-text check is hooked and whether OK is enabled.
            /// </summary>
            private bool _allowEmpty;
            #endregion
        }
        #endregion
    }
}
