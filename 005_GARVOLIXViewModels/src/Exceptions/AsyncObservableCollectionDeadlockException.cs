/*
 * Exception whose message is the localized DeadlockException resource text, with no other data.
 */
namespace GARVOLIX.ViewModels.Exceptions
{
	using System;
	using GARVOLIX.ViewModels;

	public class AsyncObservableCollectionDeadlockException: Exception
	{
		public AsyncObservableCollectionDeadlockException() : base(Resources.DeadlockException)
		{
		}
	}
}
