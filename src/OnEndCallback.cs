/// <summary>
/// Declares a parameterless, void-returning callback signature for end notifications.
/// </summary>
public delegate void OnEndCallback();
