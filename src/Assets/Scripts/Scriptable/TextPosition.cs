/// <summary>
/// Left and right sides for dialogue text, plus top, bottom or NONE for tutorial text.
/// </summary>
public enum TextPositionDialogue {
    LEFT,
    RIGHT
}

public enum TextPositionTutorial {
    TOP,
    BOTTOM,
    NONE
}
