/// <summary>
/// How a plus button shows its annotation: none, bubble or inline.
/// </summary>
public enum AN_PlusBtnAnnotation
{
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}
