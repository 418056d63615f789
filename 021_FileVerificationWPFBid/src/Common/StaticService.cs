/*
 * Exposes the message box service as a static property resolved from the Caliburn.Micro IoC
 * container on every access.
 */
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.Bid.Common
{
	public class StaticService
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StaticService()
		{
		}

		public static IMessageBoxService MessageBoxService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return IoC.Get<IMessageBoxService>();
			}
		}
	}
}
