namespace Zenrefen.AutoUpdate.Common
{
	/// <summary>
	/// Delegate method for calling a timeout event
	/// </summary>
	/// <param name="userdata">Passed value</param>
	public delegate void TimeoutCaller(object userdata);
}
