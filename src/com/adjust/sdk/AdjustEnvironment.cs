/*
 * Chooses between the sandbox and production environments in com.adjust.sdk.
 */
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production
	}
}
