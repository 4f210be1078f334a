/// <summary>
/// Two-state answer where Yes has the value 0 and No the value 1.
/// </summary>
public enum AN_Bool
{
	Yes,
	No
}
