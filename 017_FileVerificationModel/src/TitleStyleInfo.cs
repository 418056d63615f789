/*
 * Holds a title style as a bindable model: identifier, name, typeface, size, colours, and bold,
 * italic, strikeout and underline settings. Every property follows one pattern: a private field, a
 * getter that returns it, and a setter that writes the field and then calls the inherited
 * NotifyOfPropertyChange with the matching TitleStyleInfoProperty member. The setter does this
 * only when the new value differs from the stored one. Listeners therefore get one notification
 * per real change, and the field already holds the new value when it arrives.
 */
using Caliburn.Micro;
using FileVerification.Common;

namespace FileVerification.Model
{
    /// <summary>
    /// 标题样式
    /// </summary>
    public class TitleStyleInfo : ValidModelBase
    {
        /// <summary>
        /// 标题样式ID（内部识别ID）
        /// </summary>
        private string titleStyleId;

        /// <summary>
        /// 标题样式ID（内部识别ID）
        /// </summary>
        public string TitleStyleId
        {
            get
            {
                return this.titleStyleId;
            }

            set
            {
                // String != compares by value, so assigning an equal string raises no
                // notification, while null and empty count as different values.
                if (this.titleStyleId != value)
                {
                    this.titleStyleId = value;
                    // Notification comes after the store so that a handler reading TitleStyleId
                    // sees the new value; swapping these two lines would let handlers read the old
                    // one.
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.titleStyleId);
                }
            }
        }

        /// <summary>
        /// 标题样式名称
        /// </summary>
        private string titleStyleName;

        /// <summary>
        /// 标题样式名称
        /// </summary>
        public string TitleStyleName
        {
            get
            {
                return this.titleStyleName;
            }

            set
            {
                if (this.titleStyleName != value)
                {
                    this.titleStyleName = value;
                    // The argument is the TitleStyleInfoProperty member for this property; pairing
                    // it with the wrong member would notify listeners about a property that did
                    // not change.
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.titleStyleName);
                }
            }
        }

        /// <summary>
        /// 字体名称
        /// </summary>
        private string typeFace;

        /// <summary>
        /// 字体名称
        /// </summary>
        public string TypeFace
        {
            get
            {
                return this.typeFace;
            }

            set
            {
                if (this.typeFace != value)
                {
                    this.typeFace = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.typeFace);
                }
            }
        }

        /// <summary>
        /// 字号
        /// </summary>
        private int fontSize;

        /// <summary>
        /// 字号
        /// </summary>
        public int FontSize
        {
            get
            {
                return this.fontSize;
            }

            set
            {
                // fontSize starts at 0, so setting 0 on a fresh instance raises nothing; no range
                // is checked, so zero or negative sizes are stored as given.
                if (this.fontSize != value)
                {
                    this.fontSize = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.fontSize);
                }
            }
        }

        /// <summary>
        /// 字体颜色
        /// </summary>
        private string fontColor;

        /// <summary>
        /// 字体颜色
        /// </summary>
        public string FontColor
        {
            get
            {
                return this.fontColor;
            }

            set
            {
                // Colour is kept as free text; the setter checks nothing about its format, only
                // whether it differs from the stored one.
                if (this.fontColor != value)
                {
                    this.fontColor = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.fontColor);
                }
            }
        }


        /// <summary>
        /// 字体背景颜色
        /// </summary>
        private string fontBackgroundColor;

        /// <summary>
        /// 字体背景颜色
        /// </summary>
        public string FontBackgroundColor
        {
            get
            {
                return this.fontBackgroundColor;
            }

            set
            {
                // Background colour follows the same free-text rule as FontColor and is
                // independent of it.
                if (this.fontBackgroundColor != value)
                {
                    this.fontBackgroundColor = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.fontBackgroundColor);
                }
            }
        }

        /// <summary>
        /// 是否加粗
        /// </summary>
        private bool isFontBold;

        /// <summary>
        /// 是否加粗
        /// </summary>
        public bool IsFontBold
        {
            get
            {
                return this.isFontBold;
            }

            set
            {
                // isFontBold starts false, so a new instance notifies only when first set to true.
                if (this.isFontBold != value)
                {
                    this.isFontBold = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.isFontBold);
                }
            }
        }

        /// <summary>
        /// 是否斜体
        /// </summary>
        private bool isFontItalic;

        /// <summary>
        /// 是否斜体
        /// </summary>
        public bool IsFontItalic
        {
            get
            {
                return this.isFontItalic;
            }

            set
            {
                // As with bold, the italic notification fires only on a real flip between true and
                // false.
                if (this.isFontItalic != value)
                {
                    this.isFontItalic = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.isFontItalic);
                }
            }
        }

        /// <summary>
        /// 是否删除线
        /// </summary>
        private bool isTextStrikeout;

        /// <summary>
        /// 是否删除线
        /// </summary>
        public bool IsTextStrikeout
        {
            get
            {
                return this.isTextStrikeout;
            }

            set
            {
                if (this.isTextStrikeout != value)
                {
                    this.isTextStrikeout = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.isTextStrikeout);
                }
            }
        }

        /// <summary>
        /// 文本下划线
        /// </summary>
        private string textUnderline;

        /// <summary>
        /// 文本下划线
        /// </summary>
        public string TextUnderline
        {
            get
            {
                return this.textUnderline;
            }

            set
            {
                // TextUnderline is a string rather than a bool like the other text effects, so it
                // can hold more than an on/off state, and like the rest it is stored without any
                // check.
                if (this.textUnderline != value)
                {
                    this.textUnderline = value;
                    this.NotifyOfPropertyChange(TitleStyleInfoProperty.textUnderline);
                }
            }
        }
    }
}
