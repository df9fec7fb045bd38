/*
 * Holds the error codes for user notifications, the logo kinds, and a serializable struct linking
 * a name and sprite to one error code.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// Values are implicit from zero, so inserting members shifts every later code.
/// </summary>
public enum NotificationError
{
    LOCALISATION_DISABLED,
    LOCALISATION_NOT_FOUND,
    INTERNET_NOT_FOUND,
    USERNAME_TOO_SHORT,
    EMAIL_INVALID,
    NO_TEAM_SELECTED,
    CGU_NOT_CHECKED,
    OBSOLETE_APP_VERSION,
    USERNAME_TAKEN,
    USER_LIMIT_REACHED,
    REMOTE_EVENT_ERROR,
    CODE_INVALID,
    CODE_ALREADY_USED_OR_INVALID,
    VUFORIA_HARDWARE_ISSUE,
    VUFORIA_INTERNET_ISSUE,
    VUFORIA_NO_CAMERA_ACCESS,
    VUFORIA_DEVICE_NOT_SUPPORTED,
    VUFORIA_ERROR
}


public enum NotificationTypeLogo
{
    WARNING_LOGO,
    SEARCH_LOGO,
    BEACON_LOGO
}

[System.Serializable]
public struct LogoNotification
{
    public string name;
    public Sprite image;
    public NotificationError type;
}
