/// <summary>
/// Kinds of colored dot, numbered from 1: STATIC 1, STEP_ROTATE 2, LOOP_ROTATE 3.
/// </summary>
public enum ColoredDotType
{
	STATIC = 1,
	STEP_ROTATE,
	LOOP_ROTATE
}
