/// <summary>
/// Static class exposing one compile-time string constant, event_1, as an identifier.
/// </summary>
public static class GPGSIds {
    public const string event_1 = "YOUR_EVENT_ID";
}
