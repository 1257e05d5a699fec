/// <summary>
/// Names two events: localized images loaded and localized strings loaded.
/// </summary>
public enum LocalizationEventType {
    ImagesLoaded,
    StringsLoaded
}
