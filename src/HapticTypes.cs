/// <summary>
/// Seven kinds of haptic feedback, from selection to heavy impact, passed to
/// VibrationManager.Vibrate.
/// </summary>
public enum HapticTypes
{
	Selection,
	Success,
	Warning,
	Failure,
	LightImpact,
	MediumImpact,
	HeavyImpact
}
