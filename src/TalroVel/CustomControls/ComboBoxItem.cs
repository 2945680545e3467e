/*
 * Pairs any object with the text a list shows for it and a fore color. ToString returns the stored
 * text, so a list that displays items by ToString shows that text while Value carries the object.
 */
using System;
using System.Drawing;

namespace TalroVel.CustomControls
{
    class ComboBoxItem
    {
        private object _Value;
        private String _Text = "";
        /// <summary>
        /// Stays black unless a constructor taking a Color or the ForeColor setter sets it.
        /// </summary>
        private Color _ForeColor = Color.Black;

        public ComboBoxItem()
        {

        }

        /// <summary>
        /// The text comes from value.ToString(), so a null value throws NullReferenceException
        /// here; the text-and-value overloads accept a null value.
        /// </summary>
        public ComboBoxItem(object value)
        {
            this._Text = value.ToString();
            this._Value = value;
        }

        public ComboBoxItem(object value, Color color)
        {
            this._Text = value.ToString();
            this._Value = value;
            this._ForeColor = color;
        }

        /// <summary>
        /// Text and value are stored separately, so the shown label can differ from the value's own
        /// ToString.
        /// </summary>
        public ComboBoxItem(String text, Object value)
        {
            this.Text = text;
            this._Value = value;
        }

        public ComboBoxItem(String text, Object value, Color color)
        {
            this.Text = text;
            this._Value = value;
            this._ForeColor = color;
        }

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        public Object Value
        {
            get
            {
                return this._Value;
            }

            set
            {
                this._Value = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return this._ForeColor;
            }

            set
            {
                this._ForeColor = value;
            }
        }

        public override string ToString()
        {
            return _Text;
        }
    }
}
