/// <summary>
/// Supported languages, pinned to the explicit values zero and one.
/// </summary>
public enum LanguageEnum
{
    ENGLISH = 0,
    FRENCH = 1
};
