/// <summary>
/// Tells world gestures whether the current touch belongs to the GUI, so a tap on a control does
/// not also build or select on the board underneath.
/// </summary>
public static class GestureMediator
{
	public static bool usingGui;
}
