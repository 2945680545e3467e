/*
 * Holds a customer's visual theme and applies it to the main sync form. Read loads a skin image
 * file name, its server timestamp and a set of color strings from a dynamic JSON object, resetting
 * everything to defaults first. DownloadSkin fetches the skin into a cache folder and stamps the
 * file with the server timestamp, which lets SkinDownloadRequired tell later whether the local
 * copy is current. Apply then sets the form's background image, falling back to a built-in
 * resource, and passes fixed lists of form controls to ApplyStyling, which routes each one to the
 * matching Style* method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using TalroVel.Sync.Net;
using TalroVel.Sync.Utils;
using TalroVel.CustomControls;
using TalroVel.Properties;

namespace TalroVel.Sync.Customer
{
    internal partial class Style
    {
        /// <summary>
        /// Folder for cached skins, relative to the start folder; SkinFolder joins the two, so
        /// every skin path hangs off this value.
        /// </summary>
        private readonly string _skinFolder = Vars.CacheFolder;
        private string _skinFileName = String.Empty;
        /// <summary>
        /// Server-side timestamp of the skin, compared against the local file's write time to
        /// decide whether a fresh download is needed.
        /// </summary>
        private DateTime _skinTimestamp = Vars.DATE_ZERO;

        /// <summary>
        /// Colors are kept as the raw strings read from JSON (HTML hex or known color names) and
        /// converted through GetColor on each property read.
        /// </summary>
        private string _foreColor = DEFAULT_FORECOLOR;
        private string _backColor = DEFAULT_BACKCOLOR;
        private string _buttonForeColor = DEFAULT_FORECOLOR;
        private string _buttonForeColorDelete = DEFAULT_BUTTON_FORECOLOR_DELETE;
        private string _buttonBorderColor = DEFAULT_BUTTON_BORDERCOLOR;
        private string _buttonBorderColorH = DEFAULT_BUTTON_BORDERCOLORH;
        private string _buttonBackColorTop = DEFAULT_BUTTON_BACKCOLORTOP;
        private string _buttonBackColorTopH = DEFAULT_BUTTON_BACKCOLORTOPH;
        private string _buttonBackColorBottom = DEFAULT_BUTTON_BACKCOLORBOTTOM;
        private string _buttonBackColorBottomH = DEFAULT_BUTTON_BACKCOLORBOTTOMH;
        private string _progressForeColor = DEFAULT_BUTTON_BACKCOLORTOPH;
        private string _progressBackColor = DEFAULT_TEXT_BACKCOLOR;
        private string _textForeColor = DEFAULT_FORECOLOR;
        private string _textBackColor = DEFAULT_TEXT_BACKCOLOR;

        internal string SkinFileName { get { return _skinFileName; } }
        internal string SkinFullFileName { get { return Path.Combine(SkinFolder, _skinFileName); } }
        internal string SkinFolder { get { return Path.Combine(Vars.StartFolder, _skinFolder); } }
        internal bool SkinExists
        {
            get
            {
                // A skin only counts as present when a name was set; an empty name never touches
                // the file system.
                if (_skinFileName.Length > 0 && IOHelper.FileExists(SkinFullFileName))
                    return true;
                else
                    return false;
            }
        }
        internal bool SkinDownloadRequired
        {
            get
            {
                // With no skin name nothing is ever downloaded; otherwise a missing file or a
                // write time that differs from the server timestamp forces a download.
                if (_skinFileName.Length > 0)
                {
                    if (!SkinExists)
                        return true;
                    else if (_skinTimestamp != this.LocalSkinTimestamp)
                        return true;
                }
                return false;
            }
        }
        internal DateTime LocalSkinTimestamp
        {
            get
            {
                // Uses the file's UTC write time as the local version marker, the same value
                // DownloadSkin sets after a successful fetch.
                if (SkinExists)
                    return File.GetLastWriteTimeUtc(SkinFullFileName);
                else
                    return Vars.DATE_ZERO;
            }
            set
            {
                // Setting the timestamp is silently skipped when the file is absent.
                if (SkinExists)
                    File.SetLastWriteTimeUtc(SkinFullFileName, value);
            }
        }

        internal Color ForeColor { get { return GetColor(_foreColor); } }
        internal Color BackColor { get { return GetColor(_backColor); } }
        internal Color ButtonForeColor { get { return GetColor(_buttonForeColor); } }
        internal Color ButtonForeColorDelete { get { return GetColor(_buttonForeColorDelete); } }
        internal Color ButtonBorderColor { get { return GetColor(_buttonBorderColor); } }
        internal Color ButtonBorderColorHover { get { return GetColor(_buttonBorderColorH); } }
        internal Color ButtonBackColorTop { get { return GetColor(_buttonBackColorTop); } }
        internal Color ButtonBackColorBottom { get { return GetColor(_buttonBackColorBottom); } }
        internal Color ButtonBackColorTopHover { get { return GetColor(_buttonBackColorTopH); } }
        internal Color ButtonBackColorBottomHover { get { return GetColor(_buttonBackColorBottomH); } }
        internal Color ProgressForeColor { get { return GetColor(_progressForeColor); } }
        internal Color ProgressBackColor { get { return GetColor(_progressBackColor); } }
        internal Color TextboxForeColor { get { return GetColor(_textForeColor); } }
        internal Color TextboxBackColor { get { return GetColor(_textBackColor); } }

        internal Style()
        {
            InitColors();
        }

        /// <summary>
        /// Rebuilds the style from a JSON payload; a missing or invalid entry leaves the default in
        /// place rather than the previous customer's value.
        /// </summary>
        internal void Read(dynamic json)
        {
            // Reset first so colors from an earlier Read cannot leak into this one.
            InitColors();
            _skinFileName = Utils.Helper.ReadDynamicField(json, KEY_SKIN_FILENAME, String.Empty);
            // A name that resolves outside the skin folder, such as one climbing out with "..", is
            // dropped so no skin is used.
            if (!string.IsNullOrEmpty(_skinFileName) && !IsInSkinFolder(_skinFileName))
                _skinFileName = String.Empty;
            _skinTimestamp = Vars.DATE_ZERO;
            if (!string.IsNullOrEmpty(_skinFileName))
            {
                Vars.Log.Append(LUI.Log_Txt_SkinReady);
                // The timestamp is only read when a skin name survived; otherwise it stays at the
                // zero date, which SkinDownloadRequired never consults.
                _skinTimestamp = Utils.Helper.ConvertToDateTime(Utils.Helper.ReadDynamicField(json, KEY_SKIN_TIMESTAMP, Vars.DATE_UNIX), Vars.DATE_UNIX);
            }
            // Each color follows the same pattern: read with the current value as fallback, then
            // keep it only if IsColor accepts it, so a bad string like "rgb(1,2,3)" leaves the
            // default.
            string sColor = Utils.Helper.ReadDynamicField(json, KEY_STYLE_FORE, _foreColor); _foreColor = (IsColor(sColor) ? sColor : _foreColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_STYLE_BACK, _backColor); _backColor = (IsColor(sColor) ? sColor : _backColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_STYLE_TEXTFORE, _textForeColor); _textForeColor = (IsColor(sColor) ? sColor : _textForeColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_STYLE_TEXTBACK, _textBackColor); _textBackColor = (IsColor(sColor) ? sColor : _textBackColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_FORE, _buttonForeColor); _buttonForeColor = (IsColor(sColor) ? sColor : _buttonForeColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_FOREDELETE, _buttonForeColorDelete); _buttonForeColorDelete = (IsColor(sColor) ? sColor : _buttonForeColorDelete);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_TOP, _buttonBackColorTop); _buttonBackColorTop = (IsColor(sColor) ? sColor : _buttonBackColorTop);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_TOPHOVER, _buttonBackColorTopH); _buttonBackColorTopH = (IsColor(sColor) ? sColor : _buttonBackColorTopH);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_BOTTOM, _buttonBackColorBottom); _buttonBackColorBottom = (IsColor(sColor) ? sColor : _buttonBackColorBottom);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_BOTTOMHOVER, _buttonBackColorBottomH); _buttonBackColorBottomH = (IsColor(sColor) ? sColor : _buttonBackColorBottomH);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_BORDER, _buttonBorderColor); _buttonBorderColor = (IsColor(sColor) ? sColor : _buttonBorderColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_BUTTONSTYLE_BORDERHOVER, _buttonBorderColorH); _buttonBorderColorH = (IsColor(sColor) ? sColor : _buttonBorderColorH);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_PROGRESSSTYLE_FORE, _buttonBackColorTopH); _progressForeColor = (IsColor(sColor) ? sColor : _progressForeColor);
            sColor = Utils.Helper.ReadDynamicField(json, KEY_PROGRESSSTYLE_BACK, _textBackColor); _progressBackColor = (IsColor(sColor) ? sColor : _progressBackColor);
        }

        /// <summary>
        /// Errors while loading or resizing the skin are logged and caught, so the control styling
        /// below still runs.
        /// </summary>
        internal void Apply()
        {
            try
            {
                if (SkinExists)
                {
                    Image i = Image.FromFile(SkinFullFileName);
                    Size s = i.Size;
                    // When the image size differs from the form's client area, a stretched copy
                    // replaces it; the original is disposed only if resizeImage returned a
                    // different object, since on failure it hands back the same image.
                    if (!Vars.frmSync.ClientSize.Equals(s)) { Image r = resizeImage(i, Vars.frmSync.ClientSize); if (!ReferenceEquals(r, i)) { i.Dispose(); } i = r; }
                    Vars.frmSync.BackgroundImage = i;
                    Vars.Log.Append(LUI.Log_Txt_SkinLoaded + _skinFileName + LUI.Log_Txt_SkinReady);
                }
                else
                {
                    // A configured but missing skin is logged before falling back to the built-in
                    // skin resource.
                    if (_skinFileName.Length > 0)
                        Helper.WriteLog(Vars.Lang.GetString(LUI.Log_Txt_SkinNotExists, _skinFileName), false, true);
                    Vars.frmSync.BackgroundImage = Resources.SyncProSkin;
                    Vars.Log.Append(LUI.Log_Txt_SkinApplied);
                }
            }
            catch (Exception error) { Vars.Log.AppendError(LUI.Log_Err_SkinCantOpen, error.Message); }
            // No delete buttons are passed, so none of these buttons get the delete coloring.
            ApplyStyling(
                new List<CustomButton>() { Vars.frmSync.btnAssignGameLocation, Vars.frmSync.btnCancel,
                    Vars.frmSync.btnExternal, Vars.frmSync.btnGetSeries, Vars.frmSync.btnOK,
                    Vars.frmSync.btnResize, Vars.frmSync.btnSaveLog, Vars.frmSync.btnShowLog,
                    Vars.frmSync.btnStartGame
                },
                new List<Control>() { Vars.frmSync.lstLog, Vars.frmSync.lstSeries, Vars.frmSync.cboCustomer },
                null,
                new List<Control>() { Vars.frmSync.label10, Vars.frmSync.label2, Vars.frmSync.label3, Vars.frmSync.label4,
                    Vars.frmSync.label6, Vars.frmSync.label7, Vars.frmSync.label8, Vars.frmSync.label9, Vars.frmSync.lblDebugMode, Vars.frmSync.lblDelete,
                    Vars.frmSync.lblFilesRemaining, Vars.frmSync.lblFilesTransferred, Vars.frmSync.lblFilesUnzip, Vars.frmSync.lblNumThreads, Vars.frmSync.lblPreview,
                    Vars.frmSync.lblReadOnlyMode, Vars.frmSync.lblServer, Vars.frmSync.lblSingle, Vars.frmSync.lblSizeRemaining, Vars.frmSync.lblSizeTransferred,
                    Vars.frmSync.lblSizeUnzip, Vars.frmSync.lblTotalSize, Vars.frmSync.lblTransSpeed, Vars.frmSync.lblTimeRemaining, Vars.frmSync.lblTotal, 
                    Vars.frmSync.lblTransSpeed, Vars.frmSync.lblTotalFiles, Vars.frmSync.lblUseCompression, Vars.frmSync.lblUseDediFilter, Vars.frmSync.grpStatus
                },
                new List<CustomProgressBar>() { Vars.frmSync.progressSingle1, Vars.frmSync.progressSingle2, Vars.frmSync.progressSingle3, Vars.frmSync.progressSingle4,
                    Vars.frmSync.progressTotal
                },
                new List<ToolStripMenuItem>()
                { Vars.frmSync.mnuSelection, Vars.frmSync.mnuOptions, Vars.frmSync.mnuInfo }
            );
        }

        /// <summary>
        /// Every list is optional and a null list is skipped; buttons are styled before delete
        /// buttons, so a button in both lists ends with delete colors.
        /// </summary>
        internal void ApplyStyling(List<CustomButton> buttons, List<Control> textFields, List<CustomButton> deleteButtons = null,
            List<Control> generalControls = null, List<CustomProgressBar> progressBars = null, List<ToolStripMenuItem> menuItem = null)
        {
            if (buttons != null) { foreach (CustomButton b in buttons) { StyleButton(b, false); } }
            if (deleteButtons != null) { foreach (CustomButton b in deleteButtons) { StyleButton(b, true); } }
            if (textFields != null) { foreach (Control c in textFields) { StyleTextControl(c); } }
            if (generalControls != null) { foreach (Control c in generalControls) { StyleGeneralControl(c); } }
            if (progressBars != null) { foreach (CustomProgressBar c in progressBars) { StyleProgressBar(c); } }
            if (menuItem != null) { foreach (ToolStripMenuItem m in menuItem) { StyleMenuItem(m); } }
        }

        /// <summary>
        /// Returns true only when a skin name is set and the download reported no error.
        /// </summary>
        internal bool DownloadSkin(CustomerInfo customerInfo)
        {
            if (_skinFileName.Length > 0)
            {
                string response = String.Empty;
                Helper.WriteLog(LUI.Log_Cap_SkinStartDownload, true);
                // Folder creation errors are ignored; a failure then surfaces through the
                // download's error response instead.
                try { if (!IOHelper.DirExists(SkinFolder)) { Directory.CreateDirectory(SkinFolder); } }
                catch { }
                response = HttpAccess.DownloadFile(HttpUrlBuilder.GetSkinUri(customerInfo), SkinFullFileName, Vars.frmSync);
                HttpAccess.HttpResponseCode errCode = HttpAccess.GetResponseErrorCode(response);
                string errMessage = HttpAccess.GetResponseErrorMessage(errCode, response);
                // The error text is derived from the response; an empty message is treated as
                // success.
                if (errMessage.Length > 0)
                {
                    Helper.WriteLog(LUI.Log_Txt_SkinLoaded + _skinFileName + LUI.Txt_Err_DetailSep + errMessage, false, true);
                    // A malformed URL gets its own log entry; every other error code is logged by
                    // its enum name.
                    if (errCode == HttpAccess.HttpResponseCode.MalformedURL)
                    { Vars.Log.Append(LUI.Log_Err_SkinURLMissing); return false; }
                    else { Vars.Log.Append(LUI.Log_Err_SkinDLError + errCode.ToString()); return false; }
                }
                // Stamping the file with the server timestamp makes SkinDownloadRequired return
                // false until the server timestamp changes.
                this.LocalSkinTimestamp = _skinTimestamp;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Scales each RGB channel down toward zero by the given percentage, keeping alpha; e.g.
        /// R=200 at 25% gives 200 - (int)(2*25) = 150.
        /// </summary>
        public Color DarkenColor(Color colorIn, int percent)
        {
            // Percentages outside 0..100 are rejected, which keeps every channel within 0..255.
            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException(LUI.Val_Err_RangePercentage);
            byte a = colorIn.A;
            // The cast truncates the amount removed, so results round up slightly; R=255 at 10%
            // gives 255 - (int)25.5 = 230.
            int r = colorIn.R - (int)((colorIn.R / 100f) * percent);
            int g = colorIn.G - (int)((colorIn.G / 100f) * percent);
            int b = colorIn.B - (int)((colorIn.B / 100f) * percent);
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Moves each RGB channel toward 255 by the given percentage of its remaining distance,
        /// keeping alpha; e.g. R=100 at 50% gives 100 + (int)77.5 = 177.
        /// </summary>
        public Color LightenColor(Color colorIn, int percent)
        {
            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException(LUI.Val_Err_RangePercentage);
            byte a = colorIn.A;
            // At 100% each channel reaches exactly 255; at 0% the color is unchanged.
            int r = colorIn.R + (int)(((255f - colorIn.R) / 100f) * percent);
            int g = colorIn.G + (int)(((255f - colorIn.G) / 100f) * percent);
            int b = colorIn.B + (int)(((255f - colorIn.B) / 100f) * percent);
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Restores every color field to its default string; the progress bar defaults reuse the
        /// hover-top button color and the text background.
        /// </summary>
        private void InitColors()
        {
            _foreColor = DEFAULT_FORECOLOR;
            _backColor = DEFAULT_BACKCOLOR;
            _buttonForeColor = DEFAULT_FORECOLOR;
            _buttonForeColorDelete = DEFAULT_BUTTON_FORECOLOR_DELETE;
            _buttonBorderColor = DEFAULT_BUTTON_BORDERCOLOR;
            _buttonBorderColorH = DEFAULT_BUTTON_BORDERCOLORH;
            _buttonBackColorTop = DEFAULT_BUTTON_BACKCOLORTOP;
            _buttonBackColorTopH = DEFAULT_BUTTON_BACKCOLORTOPH;
            _buttonBackColorBottom = DEFAULT_BUTTON_BACKCOLORBOTTOM;
            _buttonBackColorBottomH = DEFAULT_BUTTON_BACKCOLORBOTTOMH;
            _progressForeColor = DEFAULT_BUTTON_BACKCOLORTOPH;
            _progressBackColor = DEFAULT_TEXT_BACKCOLOR;
            _textForeColor = DEFAULT_FORECOLOR;
            _textBackColor = DEFAULT_TEXT_BACKCOLOR;
        }

        /// <summary>
        /// Reads colors from the current customer's Style instance rather than from this one.
        /// </summary>
        internal void StyleTextControl(Control ctl)
        {
            ctl.ForeColor = Vars.CurrentCustomer.Styling.TextboxForeColor;
            ctl.BackColor = Vars.CurrentCustomer.Styling.TextboxBackColor;
        }

        internal void StyleGeneralControl(Control ctl)
        {
            ctl.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
            // Labels and checkboxes get a transparent background so the skin image shows behind
            // them, and the early return keeps the solid back color off them.
            if (ctl is Label || ctl is CheckBox) { ctl.BackColor = Color.Transparent; return; }
            ctl.BackColor = Vars.CurrentCustomer.Styling.BackColor;
        }

        /// <summary>
        /// Only the text color is set; menu item backgrounds are left as they are.
        /// </summary>
        internal void StyleMenuItem(ToolStripMenuItem ctl)
        {
            ctl.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
        }

        /// <summary>
        /// Delete buttons use the delete text color for all three border states, while their
        /// gradients match normal buttons.
        /// </summary>
        internal void StyleButton(CustomButton btn, bool bDelete)
        {
            btn.ForeColor = (bDelete ? this.ButtonForeColorDelete : this.ButtonForeColor);
            btn.NormalBorderColor = (bDelete ? this.ButtonForeColorDelete : this.ButtonBorderColor);
            btn.NormalColorA = this.ButtonBackColorTop;
            btn.NormalColorB = this.ButtonBackColorBottom;
            btn.HoverBorderColor = (bDelete ? this.ButtonForeColorDelete : this.ButtonBorderColorHover);
            btn.HoverColorA = this.ButtonBackColorTopHover;
            btn.HoverColorB = this.ButtonBackColorBottomHover;
            btn.PressedBorderColor = (bDelete ? this.ButtonForeColorDelete : this.ButtonBorderColorHover);
            // The pressed state swaps the hover gradient ends, drawing the bottom hover color on
            // top and the top hover color below.
            btn.PressedColorA = this.ButtonBackColorBottomHover;
            btn.PressedColorB = this.ButtonBackColorTopHover;
        }

        /// <summary>
        /// Wraps a single image in a new ImageList and selects index 0, its only entry.
        /// </summary>
        internal void ButtonImageList(CustomButton btn, Image img)
        {
            ImageList il = new ImageList();
            il.Images.Add((img));
            btn.ImageList = il;
            btn.ImageIndex = 0;
        }

        internal void StyleProgressBar(CustomProgressBar bar)
        {
            bar.BackColor = this.ProgressBackColor;
            bar.ForeColor = this.ProgressForeColor;
        }

        /// <summary>
        /// Hex strings starting with "#" are parsed as HTML colors, anything else as a color name;
        /// Pink is returned only when parsing throws, such as for a null string or malformed hex.
        /// </summary>
        internal Color GetColor(String sColor)
        {
            try { if (sColor.StartsWith("#")) { return ColorTranslator.FromHtml(sColor); } else { return Color.FromName(sColor); } }
            catch { }
            return Color.Pink;
        }

        /// <summary>
        /// Resolves the name against the skin folder and accepts it only when the full path lies
        /// strictly inside it, so the folder itself is rejected.
        /// </summary>
        private bool IsInSkinFolder(string fileName)
        {
            try
            {
                string folder = SkinFolder;
                // An empty folder falls back to the current directory.
                string baseDir = Path.GetFullPath(folder.Length == 0 ? "." : folder);
                // The trailing separator stops a sibling such as "skins2" from passing a prefix
                // check against "skins".
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDir += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
                // e.g. base "C:\app\cache\" with "a.png" gives "C:\app\cache\a.png" and passes,
                // while "..\x.png" resolves to "C:\app\x.png" and fails; the comparison ignores
                // case.
                return fullPath.Length > baseDir.Length && fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch { return false; }
        }

        /// <summary>
        /// Accepts only strings the theme can render: hex values that parse or names of known
        /// colors.
        /// </summary>
        private bool IsColor(String sColor)
        {
            // Blank or whitespace-only strings are rejected before the regex.
            if (sColor.Trim().Length == 0) { return false;  }
            // Allows only letters, digits, '#' and ',', so spaces, parentheses and other symbols
            // fail.
            Regex regEx = new Regex("^[#,a-zA-Z0-9]*$");
            if (!regEx.IsMatch(sColor.Trim())) { return false; }
            Color c; 
            // Unknown names are rejected through IsKnownColor; hex strings are accepted once they
            // parse without throwing.
            try { if (sColor.StartsWith("#")) { c = ColorTranslator.FromHtml(sColor); } else { c = Color.FromName(sColor); if (!c.IsKnownColor) { return false; } } }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Stretches the image to exactly the target size, ignoring its aspect ratio; e.g. 800x600
        /// drawn into 1024x700 fills the whole bitmap.
        /// </summary>
        private static Image resizeImage(Image imgToResize, Size size)
        {
            try { 
                int sourceWidth = imgToResize.Width;
                int sourceHeight = imgToResize.Height;
                float nPercent = 0;
                float nPercentW = 0;
                float nPercentH = 0;
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);
                if (nPercentH < nPercentW) { nPercent = nPercentH; } else { nPercent = nPercentW; }
                // A new bitmap is always created, so the caller owns both images and must dispose
                // the original if it is no longer needed.
                Bitmap b = new Bitmap(size.Width, size.Height);
                Graphics g = Graphics.FromImage(b);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(imgToResize, 0, 0, size.Width, size.Height);
                g.Dispose();
                return b;
            }
            catch
            { return imgToResize; }
    }

    /// <summary>
    /// Writes the bitmap as JPEG with the given quality and returns true only if the file exists
    /// afterwards.
    /// </summary>
    private static bool saveJpeg(string path, Bitmap img, long quality)
        {
            bool result = false;
            try
            {
                EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
                // Without a JPEG encoder on the system nothing is written and false is returned.
                if (jpegCodec == null) { return false; }
                EncoderParameters encoderParams = new EncoderParameters(1);
                encoderParams.Param[0] = qualityParam;
                img.Save(path, jpegCodec, encoderParams);
                if (IOHelper.FileExists(path)) { result = true; }
            }
            catch (Exception er) { String s = er.Message; }
            return result;
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, case-sensitively,
        /// or null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            { if (encoders[j].MimeType == mimeType) return encoders[j]; }
            return null;
        }
    }
}
