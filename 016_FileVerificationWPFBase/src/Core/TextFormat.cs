/*
 * Describes one run of character formatting: baseline, font name and size, bold, italic,
 * underline, strikeout, super- and subscript, and foreground and background colours. It is a plain
 * property bag with no validation or logic, so ranges and combinations are left to the code that
 * fills and reads it. The colours are System.Drawing.Color values, not WPF's
 * System.Windows.Media.Color, so WPF code has to convert them.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace FileVerification.WPFBase.Core
{
    public class TextFormat
    {
        private int _baseline;

		private bool _bold;

		/// <summary>
		/// Null until set, so readers must handle a missing font name.
		/// </summary>
		private string _fontName;

		private int _fontSize;

		/// <summary>
		/// A default System.Drawing.Color is Color.Empty, which is distinct from any named or ARGB
		/// colour, so an unset colour can be detected.
		/// </summary>
		private Color _foreColor;

		private bool _italic;

		private Color _textBackColor;

		/// <summary>
		/// Stored as an int rather than a bool, so it can carry more than an on/off state; this
		/// class does not interpret or range-check the value.
		/// </summary>
		private int _underline;

		private bool _strikeout;

		/// <summary>
		/// Nullable, so null is a third state distinct from false; nothing here keeps superscript
		/// and subscript from both being true.
		/// </summary>
		private bool? _superscript;

		private bool? _subscript;

		public int Baseline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _baseline;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_baseline = value;
			}
		}

		public bool Bold
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bold;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_bold = value;
			}
		}

		public string FontName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _fontName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_fontName = value;
			}
		}

		public int FontSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _fontSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_fontSize = value;
			}
		}

		public Color ForeColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _foreColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_foreColor = value;
			}
		}

		public bool Italic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _italic;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_italic = value;
			}
		}

		public Color TextBackColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _textBackColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_textBackColor = value;
			}
		}

		public int Underline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _underline;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_underline = value;
			}
		}

		public bool Strikeout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _strikeout;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_strikeout = value;
			}
		}

		public bool? Superscript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _superscript;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_superscript = value;
			}
		}

		public bool? Subscript
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _subscript;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_subscript = value;
			}
		}
    }
}
