/// <summary>
/// Parameterless delegate with no return value, for events that carry no data.
/// </summary>
public delegate void SimpleEvent();
