/*
 * Holds one customer's look for the sync window: an optional background skin image cached on disk
 * and a set of color strings. Read resets everything to built-in defaults, then takes a skin file
 * name, its server timestamp and any valid hex colors from a JSON settings object. DownloadSkin
 * fetches the skin into the cache folder when SkinDownloadRequired reports it missing or stale. It
 * stamps the file's last-write time with the server timestamp so later checks compare equal. Apply
 * then sets the main form's background and colors, and ApplyStyling pushes the same colors onto
 * caller-supplied control lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Sync.Net;
using Sync.Utils;
using CustomControls;
using System.Text.RegularExpressions;

namespace Sync.Customer
{
    class Style
    {
        /// <summary>
        /// Resolved against Vars.StartFolder in SkinFolder; if this value were rooted, Path.Combine
        /// would return it unchanged and the start folder would play no part.
        /// </summary>
        readonly string _skinFolder = Vars.CacheFolder;

        /// <summary>
        /// Empty means no skin is configured, and SkinExists, SkinDownloadRequired, DownloadSkin
        /// and Apply all treat a zero length as that case. Read sets it only after the name passes
        /// IsInsideSkinFolder.
        /// </summary>
        string _skinFileName = "";
        internal string SkinFileName { get { return _skinFileName; } }
        /// <summary>
        /// The name is joined under SkinFolder; Read has already checked that this combination
        /// resolves inside that folder.
        /// </summary>
        internal string SkinFullFileName { get { return Path.Combine(this.SkinFolder, _skinFileName); } }
        internal string SkinFolder { get { return Path.Combine(Vars.StartFolder, this._skinFolder); } }

        internal bool SkinExists
        {
            // The length test comes first, so an unconfigured skin never probes the bare folder
            // path as a file.
            get { return (_skinFileName.Length > 0 && Sync.Utils.IOHelper.FileExists(this.SkinFullFileName)); }
        }

        /// <summary>
        /// Server-side last-modified time of the skin, taken by Read, or DATE_ZERO when none.
        /// DownloadSkin writes it onto the downloaded file so that SkinDownloadRequired can spot a
        /// different server copy by comparing times.
        /// </summary>
        DateTime _skinTimestamp = Vars.DATE_ZERO;

        /// <summary>
        /// False whenever no skin name is configured, so callers can check it without testing the
        /// name first.
        /// </summary>
        internal bool SkinDownloadRequired
        {
            get
            {
                if (_skinFileName.Length > 0)
                {
                    if (!SkinExists)
                    {
                        return true;
                    }

                    // Any difference, older or newer, forces a download. With a server time of
                    // 10:00 and a file time of 09:00 this returns true; a file that DownloadSkin
                    // stamped with 10:00 returns false.
                    if (_skinTimestamp != LocalSkinTimestamp)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses the file's UTC last-write time as the version marker of the local copy. The getter
        /// returns DATE_ZERO when the file is absent, and the setter does nothing in that case.
        /// </summary>
        internal DateTime LocalSkinTimestamp
        {
            get
            {
                if (SkinExists)
                {
                    return File.GetLastWriteTimeUtc(this.SkinFullFileName);
                }
                return Vars.DATE_ZERO;
            }

            set
            {
                if (SkinExists)
                {
                    File.SetLastWriteTimeUtc(this.SkinFullFileName, value);
                }
            }
        }

        /// <summary>
        /// Returns true only when a skin name is set and the download reported no error; an empty
        /// name returns false without any request.
        /// </summary>
        internal bool DownloadSkin(CustomerInfo customerInfo)
        {
            if (_skinFileName.Length > 0)
            {
                string response = "";

                Sync.Utils.Helper.WriteLog("Downloading skin...", true);

                // Ensure cache folder exists locally
                try
                {
                    // Failures while creating the folder are ignored, and the download is
                    // attempted anyway.
                    if (Sync.Utils.IOHelper.DirExists(this.SkinFolder) == false)
                    {
                        Directory.CreateDirectory(this.SkinFolder);
                    }
                }
                catch
                {

                }

                string skinFileUrl = HttpUrlBuilder.GetSkinUrl(customerInfo);

                // The response string is the only success signal used: the error code and message
                // are both derived from it, and an empty message counts as success.
                response = HttpAccess.DownloadFile(skinFileUrl, this.SkinFullFileName, Vars.frmSync);

                HttpAccess.HttpResponseCode responseCode = HttpAccess.GetResponseErrorCode(response);
                string errMessage = HttpAccess.GetResponseErrorMessage(responseCode, response);
                if (errMessage.Length > 0)
                {
                    Sync.Utils.Helper.WriteLog("Skin: " + this._skinFileName + ": " + errMessage, false, true);
                    // Both branches return false; they differ only in the log text, with
                    // MalformedURL logged as a skip rather than a failure.
                    if (responseCode == HttpAccess.HttpResponseCode.MalformedURL)
                    {
                        // This probably means the Site is down / inactive
                        Vars.Log.Append("Skin download skipped");
                        return false;
                    }
                    else
                    {
                        Vars.Log.Append("Skin download failed, error code: " + responseCode.ToString());
                        return false;
                    }
                }
                else
                {
                    // Stamping the file with the server timestamp is what makes
                    // SkinDownloadRequired return false next time. It must follow the download
                    // because the setter does nothing while the file is absent.
                    this.LocalSkinTimestamp = _skinTimestamp;
                    return true;
                }
            }
            return false;
        }

        #region colors

        /// <summary>
        /// Defaults are stored as color names and repeated in InitColors, which Read calls, so
        /// every Read starts from these same values.
        /// </summary>
        string _foreColor = "WhiteSmoke";
        string _backColor = "Gray";

        string _buttonForeColor = "WhiteSmoke";
        string _buttonForeColorDelete = "Red";
        string _buttonBorderColor = "WhiteSmoke";
        string _buttonBorderColorH = "Red";
        string _buttonBackColorTop = "DarkSlateGray";
        string _buttonBackColorTopH = "Red";
        string _buttonBackColorBottom = "Black";
        string _buttonBackColorBottomH = "DarkSlateGray";

        string _progressForeColor = "Red";
        string _progressBackColor = "White";

        string _textForeColor = "WhiteSmoke";
        string _textBackColor = "White";

        /// <summary>
        /// Each color property converts its string through GetColor on every read, so an unparsable
        /// stored value shows up as Pink instead of throwing.
        /// </summary>
        internal Color ForeColor
        {
            get { return GetColor(this._foreColor); }
        }

        internal Color BackColor
        {
            get { return GetColor(this._backColor); }
        }

        internal Color ButtonForeColor
        {
            get { return GetColor(this._buttonForeColor); }
        }

        internal Color ButtonForeColorDelete
        {
            get { return GetColor(this._buttonForeColorDelete); }
        }

        internal Color ButtonBorderColor
        {
            get { return GetColor(this._buttonBorderColor); }
        }

        internal Color ButtonBorderColorHover
        {
            get { return GetColor(this._buttonBorderColorH); }
        }

        internal Color ButtonBackColorTop
        {
            get { return GetColor(this._buttonBackColorTop); }
        }

        internal Color ButtonBackColorBottom
        {
            get { return GetColor(this._buttonBackColorBottom); }
        }

        internal Color ButtonBackColorTopHover
        {
            get { return GetColor(this._buttonBackColorTopH); }
        }

        internal Color ButtonBackColorBottomHover
        {
            get { return GetColor(this._buttonBackColorBottomH); }
        }

        internal Color ProgressForeColor
        {
            get { return GetColor(this._progressForeColor); }
        }

        internal Color ProgressBackColor
        {
            get { return GetColor(this._progressBackColor); }
        }

        internal Color TextboxForeColor
        {
            get { return GetColor(this._textForeColor); }
        }

        internal Color TextboxBackColor
        {
            get { return GetColor(this._textBackColor); }
        }

        #endregion // colors

        /// <summary>
        /// The defaults set here match what Read restores before applying JSON values.
        /// </summary>
        internal Style()
        {
            InitColors();
        }

        private void InitColors()
        {
            // colors
            _foreColor = "WhiteSmoke";
            _backColor = "Gray";

            _buttonForeColor = "WhiteSmoke";
            _buttonForeColorDelete = "Red";
            _buttonBorderColor = "WhiteSmoke";
            _buttonBorderColorH = "Red";
            _buttonBackColorTop = "DarkSlateGray";
            _buttonBackColorTopH = "Red";
            _buttonBackColorBottom = "Black";
            _buttonBackColorBottomH = "DarkSlateGray";

            _progressForeColor = "Red";
            _progressBackColor = "White";

            _textForeColor = "WhiteSmoke";
            _textBackColor = "White";
        }

        internal void Read(dynamic json)
        {
            // Resetting first means a key missing from this JSON falls back to the default, not to
            // a value left by an earlier Read for another customer.
            InitColors();

            // Skin
            _skinFileName = "";
            _skinTimestamp = Vars.DATE_ZERO;
            // The call form on json is the condition for reading the member. The skin name and
            // timestamp are cleared just above, so an absent key leaves no skin configured.
            if (json.skinFileName())
            {
                Vars.Log.Append("Styling settings found");
                string skinFileName = json.skinFileName;
                // A name that resolves outside the cache folder, such as one climbing with .. or a
                // rooted path, is logged and dropped, and the skin stays unset.
                if (IsInsideSkinFolder(skinFileName))
                {
                    this._skinFileName = skinFileName;
                    // skinLastModified is treated as Unix time and converted relative to
                    // Vars.DATE_UNIX; this is the value later compared with the file's last-write
                    // time.
                    this._skinTimestamp = Sync.Utils.Helper.UnixTimeToDateTime(json.skinLastModified, Vars.DATE_UNIX);
                }
                else
                {
                    Vars.Log.Append("Skin file name ignored: " + skinFileName);
                }
            }

            // Colors
            if (json.foreColor() && IsColor(json.foreColor))
            {
                // Each color is taken only when its key is present and IsColor accepts the value;
                // otherwise the InitColors default stays.
                this._foreColor = json.foreColor;
            }
            if (json.backColor() && IsColor(json.backColor))
            {
                this._backColor = json.backColor;
            }

            if (json.textForeColor() && IsColor(json.textForeColor))
            {
                this._textForeColor = json.textForeColor;
            }
            if (json.textBackColor() && IsColor(json.textBackColor))
            {
                this._textBackColor = json.textBackColor;
            }

            if (json.buttonForeColor() && IsColor(json.buttonForeColor))
            {
                this._buttonForeColor = json.buttonForeColor;
            }
            if (json.buttonForeColorDelete() && IsColor(json.buttonForeColorDelete))
            {
                this._buttonForeColorDelete = json.buttonForeColorDelete;
            }
            if (json.buttonBackColorTop() && IsColor(json.buttonBackColorTop))
            {
                this._buttonBackColorTop = json.buttonBackColorTop;
            }
            if (json.buttonBackColorTopHover() && IsColor(json.buttonBackColorTopHover))
            {
                this._buttonBackColorTopH = json.buttonBackColorTopHover;
            }
            if (json.buttonBackColorBottom() && IsColor(json.buttonBackColorBottom))
            {
                this._buttonBackColorBottom = json.buttonBackColorBottom;
            }
            if (json.buttonBackColorBottomHover() && IsColor(json.buttonBackColorBottomHover))
            {
                this._buttonBackColorBottomH = json.buttonBackColorBottomHover;
            }
            if (json.buttonBorderColor() && IsColor(json.buttonBorderColor))
            {
                this._buttonBorderColor = json.buttonBorderColor;
            }
            if (json.buttonBorderColorHover() && IsColor(json.buttonBorderColorHover))
            {
                this._buttonBorderColorH = json.buttonBorderColorHover;
            }

            // Progress bars
            this._progressForeColor = this._buttonBackColorTopH;
            // Progress colors default to the top hover and text back colors already read above.
            // These assignments must stay after the button and text reads and before the explicit
            // progress keys, which override them.
            this._progressBackColor = this._textBackColor;

            if (json.progressForeColor() && IsColor(json.progressForeColor))
            {
                this._progressForeColor = json.progressForeColor;
            }
            if (json.progressBackColor() && IsColor(json.progressBackColor))
            {
                this._progressBackColor = json.progressBackColor;
            }
        }

        /// <summary>
        /// Must run after Read and after any download, since it reads the skin file and the color
        /// strings. It writes directly to the controls of Vars.frmSync.
        /// </summary>
        internal void Apply()
        {
            try
            {
                if (SkinExists)
                {
                    // Any exception while loading or resizing the image is caught below and
                    // logged, and the color styling after the try still runs.
                    Image img = System.Drawing.Image.FromFile(this.SkinFullFileName);

                    Size imgSize = img.Size;
                    if (Vars.frmSync.ClientSize != imgSize)
                    {
                        // Stretches the image to the form's client area. resizeImage returns the
                        // same instance on failure, so the original is disposed only when a new
                        // bitmap came back.
                        Image resized = resizeImage(img, Vars.frmSync.ClientSize);
                        if (resized != img)
                        {
                            img.Dispose();
                            img = resized;
                        }
                    }
                    
                    Vars.frmSync.BackgroundImage = img;
                    Vars.Log.Append("Skin: " + this._skinFileName + " loaded");
                }
                else
                {
                    // The localized failure notice appears only when a skin was configured but is
                    // not on disk. With no skin name, the embedded default is used with just the
                    // log line.
                    if (this._skinFileName.Length > 0)
                    {
                        Utils.Helper.WriteLog(Vars.Lang.GetString(LcvKeys.TextSkinDownloadFail, this._skinFileName), false, true);
                    }
                    Vars.frmSync.BackgroundImage = Sync.Properties.Resources.SyncProSkin;

                    Vars.Log.Append("Loading default skin");
                }

            }
            catch (Exception ex)
            {
                Vars.Log.Append("Failed to load skin", ex.Message);
            }

            // These assignments sit outside the try, so colors are applied whether or not the
            // background image loaded.
            Vars.frmSync.mnuSelection.ForeColor = this.ForeColor;
            Vars.frmSync.mnuOptions.ForeColor = this.ForeColor;
            Vars.frmSync.mnuInfo.ForeColor = this.ForeColor;

            Vars.frmSync.grpStatus.ForeColor = this.ForeColor;
            Vars.frmSync.label2.ForeColor = this.ForeColor;
            Vars.frmSync.label3.ForeColor = this.ForeColor;
            Vars.frmSync.label4.ForeColor = this.ForeColor;
            Vars.frmSync.label6.ForeColor = this.ForeColor;
            Vars.frmSync.label7.ForeColor = this.ForeColor;
            Vars.frmSync.label8.ForeColor = this.ForeColor;
            Vars.frmSync.label9.ForeColor = this.ForeColor;
            Vars.frmSync.label10.ForeColor = this.ForeColor;
            Vars.frmSync.lblFilesRemaining.ForeColor = this.ForeColor;
            Vars.frmSync.lblFilesTransferred.ForeColor = this.ForeColor;
            Vars.frmSync.lblFilesUnzip.ForeColor = this.ForeColor;
            Vars.frmSync.lblSingle.ForeColor = this.ForeColor;
            Vars.frmSync.lblSizeRemaining.ForeColor = this.ForeColor;
            Vars.frmSync.lblSizeTransferred.ForeColor = this.ForeColor;
            Vars.frmSync.lblSizeUnzip.ForeColor = this.ForeColor;
            Vars.frmSync.lblTimeRemaining.ForeColor = this.ForeColor;
            Vars.frmSync.lblTotal.ForeColor = this.ForeColor;
            Vars.frmSync.lblTotalFiles.ForeColor = this.ForeColor;
            Vars.frmSync.lblTotalSize.ForeColor = this.ForeColor;
            Vars.frmSync.lblTransSpeed.ForeColor = this.ForeColor;
            Vars.frmSync.lblServer.ForeColor = this.ForeColor;
            Vars.frmSync.lblDelete.ForeColor = this.ForeColor;
            Vars.frmSync.lblUseDediFilter.ForeColor = this.ForeColor;

            // Every form button is styled as a normal button here, never as a delete button.
            StyleButton(Vars.frmSync.btnOK, false);
            StyleButton(Vars.frmSync.btnCancel, false);
            StyleButton(Vars.frmSync.btnResize, false);
            StyleButton(Vars.frmSync.btnGetSeries, false);
            StyleButton(Vars.frmSync.btnSaveLog, false);
            StyleButton(Vars.frmSync.btnShowLog, false);
            StyleButton(Vars.frmSync.btnStartGame, false);
            StyleButton(Vars.frmSync.btnExternal, false);

            StyleTextControl(Vars.frmSync.lstLog);
            StyleTextControl(Vars.frmSync.lstSeries);
            StyleTextControl(Vars.frmSync.cboCustomer);

            StyleProgressBar(Vars.frmSync.progressTotal);
            StyleProgressBar(Vars.frmSync.progressSingle1);
            StyleProgressBar(Vars.frmSync.progressSingle2);
            StyleProgressBar(Vars.frmSync.progressSingle3);
            StyleProgressBar(Vars.frmSync.progressSingle4);
        }

        /// <summary>
        /// Styles caller-supplied lists by role, and only deleteButtons get the delete flag. Each
        /// list must be non-null; an empty list is simply skipped.
        /// </summary>
        internal void ApplyStyling(List<CustomButton> buttons, List<CustomButton> deleteButtons, List<Control> textFields, List<Control> generalControls, List<CustomProgressBar> progressBars)
        {
            // Buttons
            if (buttons.Count > 0)
            {
                foreach (CustomButton btn in buttons)
                {
                    StyleButton(btn, false);
                }
            }

            // Delete buttons
            if (deleteButtons.Count > 0)
            {
                foreach (CustomButton btn in deleteButtons)
                {
                    StyleButton(btn, true);
                }
            }

            // Text controls
            if (textFields.Count > 0)
            {
                foreach (Control ctl in textFields)
                {
                    StyleTextControl(ctl);
                }
            }

            // Generic controls
            if (generalControls.Count > 0)
            {
                foreach (Control ctl in generalControls)
                {
                    StyleGeneralControl(ctl);
                }
            }

            // Progressbars
            if (progressBars.Count > 0)
            {
                foreach (CustomProgressBar bar in progressBars)
                {
                    StyleProgressBar(bar);
                }
            }
        }

        #region static helpers

        /// <summary>
        /// Moves each channel toward 0 by the given percent of its own value, keeping alpha. For
        /// example, R 200 at 25 percent gives 200 - (int)(2.0 * 25) = 150. The 0 to 100 check keeps
        /// every result within 0 to 255.
        /// </summary>
        public Color DarkenColor(Color colorIn, int percent)
        {
            if (percent < 0 || percent > 100)
            {
                throw new ArgumentOutOfRangeException("Value between 0-100");
            }
            Byte a = colorIn.A;
            int r = colorIn.R - (int)((colorIn.R / 100f) * percent);
            int g = colorIn.G - (int)((colorIn.G / 100f) * percent);
            int b = colorIn.B - (int)((colorIn.B / 100f) * percent);

            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Moves each channel toward 255 by the given percent of the remaining distance. For
        /// example, R 55 at 50 percent gives 55 + (int)(2.0 * 50) = 155, and 100 percent gives 255.
        /// </summary>
        public Color LightenColor(Color colorIn, int percent)
        {
            if (percent < 0 || percent > 100)
            {
                throw new ArgumentOutOfRangeException("Value between 0-100");
            }

            Byte a = colorIn.A;
            int r = colorIn.R + (int)(((255f - colorIn.R) / 100f) * percent);
            int g = colorIn.G + (int)(((255f - colorIn.G) / 100f) * percent);
            int b = colorIn.B + (int)(((255f - colorIn.B) / 100f) * percent);

            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Reads colors from Vars.CurrentCustomer.Styling, not from this instance, so the result
        /// depends on which customer is current.
        /// </summary>
        internal void StyleTextControl(Control ctl)
        {
            ctl.ForeColor = Vars.CurrentCustomer.Styling.TextboxForeColor;
            ctl.BackColor = Vars.CurrentCustomer.Styling.TextboxBackColor;
        }

        /// <summary>
        /// Also reads from the current customer's styling. Labels and check boxes get a transparent
        /// background so the skin image shows through; other controls get the solid BackColor.
        /// </summary>
        internal void StyleGeneralControl(Control ctl)
        {
            ctl.ForeColor = Vars.CurrentCustomer.Styling.ForeColor;
            if (ctl is Label || ctl is CheckBox) 
            {
                ctl.BackColor = Color.Transparent;
            }
            else
            {
                ctl.BackColor = Vars.CurrentCustomer.Styling.BackColor;
            }
        }

        /// <summary>
        /// Delete buttons use ButtonForeColorDelete for the text and for all three border states;
        /// the gradients are the same as for normal buttons.
        /// </summary>
        internal void StyleButton(CustomButton btn, bool bDelete)
        {
            btn.ForeColor = bDelete ? this.ButtonForeColorDelete : this.ButtonForeColor;

            btn.NormalBorderColor = bDelete ? this.ButtonForeColorDelete : this.ButtonBorderColor;
            btn.NormalColorA = this.ButtonBackColorTop;
            btn.NormalColorB = this.ButtonBackColorBottom;

            btn.HoverBorderColor = bDelete ? this.ButtonForeColorDelete : this.ButtonBorderColorHover;
            btn.HoverColorA = this.ButtonBackColorTopHover;
            btn.HoverColorB = this.ButtonBackColorBottomHover;

            btn.PressedBorderColor = bDelete ? this.ButtonForeColorDelete : this.ButtonBorderColorHover;
            // The pressed state swaps the hover gradient ends, with bottom hover on top and top
            // hover below, which inverts the hover look.
            btn.PressedColorA = this.ButtonBackColorBottomHover;
            btn.PressedColorB = this.ButtonBackColorTopHover;
        }

        /// <summary>
        /// Gives the button a new ImageList holding only img and selects that image at index 0.
        /// </summary>
        internal void ButtonImageList(CustomButton btn, Image img)
        {
            ImageList imageList = new ImageList();
            imageList.Images.Add(img);
            btn.ImageList = imageList;
            btn.ImageIndex = 0;
        }

        internal void StyleProgressBar(CustomProgressBar bar)
        {
            bar.BackColor = this.ProgressBackColor;
            bar.ForeColor = this.ProgressForeColor;
        }

        #endregion

        /// <summary>
        /// Strings starting with # go through the HTML translator, and anything else is looked up
        /// as a color name. Any exception, including a null string failing at StartsWith, leads to
        /// Pink.
        /// </summary>
        internal Color GetColor(string sColor)
        {
            try
            {
                if (sColor.StartsWith("#"))
                {
                    return System.Drawing.ColorTranslator.FromHtml(sColor);
                }
                else
                {
                    return System.Drawing.Color.FromName(sColor);
                }
            }
            catch
            {

            }
            return Color.Pink;
        }

        /// <summary>
        /// Guards Read against skin names that escape the cache folder. baseDir is normalized to
        /// end with exactly one separator, so a sibling folder such as cache2 cannot pass the
        /// prefix test. Example: with base C:\App\cache\, skin.png resolves to
        /// C:\App\cache\skin.png and passes, while ..\x.png resolves to C:\App\x.png and fails.
        /// </summary>
        private bool IsInsideSkinFolder(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    return false;
                }
                string folder = this.SkinFolder;
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
                // The length test rejects a name that resolves to the folder itself, and the
                // prefix comparison ignores case.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && fullPath.Length > baseDir.Length;
            }
            catch
            {
                // Path errors, such as invalid characters in the name, count as outside the
                // folder.
                return false;
            }
        }

        /// <summary>
        /// Accepts a string only when its trimmed form contains a # followed by three or six hex
        /// digits, and the parse attempt below does not throw. An empty or blank string is rejected
        /// at once.
        /// </summary>
        private bool IsColor(string sColor)
        {
            if (sColor.Trim().Length == 0)
            {
                return false;
            }

            Regex reHexColor = new Regex(@"#(?:[0-9a-fA-F]{3}){1,2}");

            if (!reHexColor.IsMatch(sColor.Trim()))
            {
                return false;
            }

            try
            {
                if (sColor.StartsWith("#"))
                {
                    System.Drawing.ColorTranslator.FromHtml(sColor);
                }
                else
                {
                    System.Drawing.Color.FromName(sColor);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Draws the whole source stretched to exactly the given size with bicubic interpolation,
        /// so the aspect ratio is not kept. Any exception returns the input instance, and Apply
        /// compares references to decide whether to dispose.
        /// </summary>
        static Image resizeImage(Image imgToResize, Size size)
        {
            try
            {
                int sourceWidth = imgToResize.Width;
                int sourceHeight = imgToResize.Height;

                float nPercent = 0;
                float nPercentW = 0;
                float nPercentH = 0;

                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);
                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                // The caller owns the new bitmap; Apply assigns it as the form background.
                Bitmap b = new Bitmap(size.Width, size.Height);
                Graphics g = Graphics.FromImage(b);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                g.DrawImage(imgToResize, 0, 0, size.Width, size.Height);
                g.Dispose();

                return (Image)b;
            }
            catch
            {
                return imgToResize;
            }
        }

        /// <summary>
        /// Saves img as JPEG with the given encoder quality. It returns true only when a JPEG
        /// encoder was found, no exception occurred and the file exists afterwards.
        /// </summary>
        private static bool saveJpeg(string path, Bitmap img, long quality)
        {
            bool ret = false;

            try
            {

                // Encoder parameter for image quality 
                EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                // Jpeg image codec 
                ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");

                if (jpegCodec == null)
                    return false;

                EncoderParameters encoderParams = new EncoderParameters(1);
                encoderParams.Param[0] = qualityParam;

                img.Save(path, jpegCodec, encoderParams);

                if (IOHelper.FileExists(path))
                {
                    ret = true;
                }

            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            return ret;
        }

        /// <summary> 
        /// Returns the image codec with the given mime type 
        /// </summary> 
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // Get image codecs for all image formats 
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();

            // Find the correct image codec 
            for (int i = 0; i < codecs.Length; i++)
                if (codecs[i].MimeType == mimeType)
                    return codecs[i];
            // Null means no installed encoder reports this mime type, and saveJpeg turns that into
            // a false result.
            return null;
        }
    }
}
