/*
 * Three outcomes with ordinals 0 to 2: Default, Cancel, Timeout.
 */
namespace Lanbevel.ComLog.MessageBoxExLib
{
	public enum TimeoutResult
	{
		Default,
		Cancel,
		Timeout
	}
}
