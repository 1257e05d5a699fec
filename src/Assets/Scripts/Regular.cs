/// <summary>
/// Lists four numbered male and female variants, followed by NONE.
/// </summary>
public enum RegularType {
    MALE1, MALE2, FEMALE1, FEMALE2, NONE
}
