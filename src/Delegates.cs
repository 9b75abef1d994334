/// <summary>
/// Describes callbacks that take no arguments and return nothing.
/// </summary>
public delegate void DeselectionDelegate();
