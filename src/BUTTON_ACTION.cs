/// <summary>
/// Two button actions with fixed numeric values; flash is zero.
/// </summary>
public enum BUTTON_ACTION {
    FLASH = 0,
    CAMERA_FLIP = 1
}
