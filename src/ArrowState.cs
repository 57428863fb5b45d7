/// <summary>
/// Three arrow states, hidding, showing and loop, valued 0 to 2 by order.
/// </summary>
public enum ArrowState
{
	hidding,
	showing,
	loop,
}
