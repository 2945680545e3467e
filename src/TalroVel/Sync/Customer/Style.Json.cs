/*
 * Holds Style's built-in colour names and the names of the styling keys in the sync config, plus
 * FillWith, which hands the config object on unchanged to Read.
 */
namespace TalroVel.Sync.Customer
{
    internal partial class Style
    {
        // Built-in colours, used until a customer's styling settings replace them.
        private const string DEFAULT_FORECOLOR = "WhiteSmoke";
        private const string DEFAULT_BACKCOLOR = "Gray";
        /// <summary>
        /// Some defaults share a value: Red is used for the delete text, the hover border and the
        /// hover top; WhiteSmoke for both the foreground and the border.
        /// </summary>
        private const string DEFAULT_BUTTON_FORECOLOR_DELETE = "Red";
        private const string DEFAULT_BUTTON_BORDERCOLOR = "WhiteSmoke";
        private const string DEFAULT_BUTTON_BORDERCOLORH = "Red";
        private const string DEFAULT_BUTTON_BACKCOLORTOP = "DarkSlateGray";
        private const string DEFAULT_BUTTON_BACKCOLORTOPH = "Red";
        private const string DEFAULT_BUTTON_BACKCOLORBOTTOM = "Black";
        private const string DEFAULT_BUTTON_BACKCOLORBOTTOMH = "DarkSlateGray";
        private const string DEFAULT_TEXT_BACKCOLOR = "White";

        // Keys of the styling settings in the sync config.
        private const string KEY_SKIN_FILENAME = "skinFileName";
        /// <summary>
        /// The quoted text is what the config holds, so renaming a constant is harmless but
        /// changing its string stops existing configs from matching.
        /// </summary>
        private const string KEY_SKIN_TIMESTAMP = "skinLastModified";
        private const string KEY_STYLE_FORE = "foreColor";
        private const string KEY_STYLE_BACK = "backColor";
        private const string KEY_STYLE_TEXTFORE = "textForeColor";
        private const string KEY_STYLE_TEXTBACK = "textBackColor";
        private const string KEY_BUTTONSTYLE_FORE = "buttonForeColor";
        private const string KEY_BUTTONSTYLE_FOREDELETE = "buttonForeColorDelete";
        private const string KEY_BUTTONSTYLE_TOP = "buttonBackColorTop";
        private const string KEY_BUTTONSTYLE_TOPHOVER = "buttonBackColorTopHover";
        private const string KEY_BUTTONSTYLE_BOTTOM = "buttonBackColorBottom";
        private const string KEY_BUTTONSTYLE_BOTTOMHOVER = "buttonBackColorBottomHover";
        private const string KEY_BUTTONSTYLE_BORDER = "buttonBorderColor";
        private const string KEY_BUTTONSTYLE_BORDERHOVER = "buttonBorderColorHover";
        private const string KEY_PROGRESSSTYLE_FORE = "progressForeColor";
        private const string KEY_PROGRESSSTYLE_BACK = "progressBackColor";

        /// <summary>
        /// Takes the styling settings of the sync config; see Read.
        /// </summary>
        internal void FillWith(dynamic json)
        {
            // Because json is dynamic, this call is bound at runtime, and the Read overload is
            // chosen by the actual type of the object passed.
            Read(json);
        }
    }
}
