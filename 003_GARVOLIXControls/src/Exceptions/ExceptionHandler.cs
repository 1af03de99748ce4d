/*
 * Declares a callback type that receives exception details as ExceptionEventArgs.
 */
namespace GARVOLIX.Controls.Exceptions
{
	public delegate void ExceptionHandler(ExceptionEventArgs args);
}
