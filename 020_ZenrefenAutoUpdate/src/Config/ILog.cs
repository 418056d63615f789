using System;

namespace Zenrefen.AutoUpdate.Config
{
	/// <summary>
	/// Log interface.
	/// </summary>
	public interface ILog
	{
		/// <summary>
		/// Write log.
		/// </summary>
		/// <param name="errMsg">Error message</param>
		void WriteLog(string errMsg);

		/// <summary>
		/// Write log.
		/// </summary>
		/// <param name="errMsg">Error message</param>
		/// <param name="ex">Exception of specific information</param>
		void WriteLog(string errMsg, Exception ex);
	}
}
