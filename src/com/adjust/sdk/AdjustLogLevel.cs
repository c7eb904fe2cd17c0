/*
 * Log verbosity levels from Verbose (1) through Suppress (7), in rising order.
 */
namespace com.adjust.sdk
{
	public enum AdjustLogLevel
	{
		Verbose = 1,
		Debug,
		Info,
		Warn,
		Error,
		Assert,
		Suppress
	};
}
