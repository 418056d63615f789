/*
 * Holds the state of a format-brush operation: a flag for whether brushing is active, the captured
 * text, paragraph and bullet formats, and an integer brushing type. It is a property bag with no
 * logic, so any pairing between the flag and the captured formats must be kept by the callers.
 */
using System.Runtime.CompilerServices;

namespace FileVerification.WPFBase.Core
{
    public class FormatBrushInfo
    {
        /// <summary>
        /// Starts false, and the three format references start null until a caller assigns them.
        /// </summary>
        private bool _inBrushing;

		private TextFormat _textFormat;

		private ParaFormat _paraFormat;

		private BulletsFormat _bulletsFormat;

		/// <summary>
		/// The code here gives no meaning to these values; it stores whatever integer a caller
		/// assigns.
		/// </summary>
		private int _brushingType;

		public bool inBrushing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inBrushing;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_inBrushing = value;
			}
		}

		public TextFormat TextFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _textFormat;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_textFormat = value;
			}
		}

		public ParaFormat ParaFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _paraFormat;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_paraFormat = value;
			}
		}

		public BulletsFormat BulletsFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bulletsFormat;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_bulletsFormat = value;
			}
		}

		public int BrushingType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _brushingType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_brushingType = value;
			}
		}
    }
}
