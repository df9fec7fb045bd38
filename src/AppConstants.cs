using UnityEngine;

public class AppConstants
{

    #region Debug Settings
    /// <summary>
    /// These are mutable static flags, so they can be switched on at runtime without rebuilding.
    /// </summary>
    public static bool GAME_DEBUG_MODE = false;
    public static bool DISPLAY_DEBUG = false;
    public static bool API_DEBUG_MODE = false;
    #endregion

    #region Game Settings

    public static int INIT_WAIT_TIME = 20;
    public static bool WHITE_LABEL = true;
	public static bool WHITE_LABEL_LOCALIZED = false;

	public static int MIN_FPS = 25;
    public static int MAX_FPS = 60;

    /// <summary>
    /// Event and game statuses share one integer range from -2 to 4, and EVENT_REMOTE_ASSET_ERROR
    /// continues it at 5, so no two of these codes have the same value.
    /// </summary>
    public static int EVENT_STATUS_NOT_AVAILABLE_NOW = -2;
    public static int GAME_STATUS_NOT_AVAILABLE = -1;
    public static int GAME_STATUS_LOADED = 0;
    public static int GAME_STATUS_FINISHED = 1;
    public static int GAME_STATUS_NEED_REFRESH = 2;
    public static int GAME_STATUS_AVAILABLE = 3;
    public static int GAME_STATUS_ALREADY_LOADED = 4;

    public static int EVENT_REMOTE_ASSET_ERROR = 5;

    // scores
    public static float SCORE_GOOD_ANSWER = 500f;
    public static float SCORE_DOING_SCAN = 100f;
    public static float SCORE_FINISH_GAME = 5000f;

    // scores mapping
    public const int EVENT_SCORE_TYPE_MONEY = 1;
    /// <summary>
    /// These are const, so they can be used as switch case labels, which the static int codes above
    /// cannot.
    /// </summary>
    public const int EVENT_SCORE_TYPE_ENERGY = 2;
    public const int EVENT_SCORE_TYPE_LEAF = 3;
    public const int EVENT_SCORE_TYPE_BULB = 4;
    public const int EVENT_SCORE_TYPE_DIAMOND = 5;
    public const int EVENT_SCORE_TYPE_STAR = 6;

    /// <summary>
    /// Evaluates to 300; it is written as 5 * 60 so the factor of five stays visible.
    /// </summary>
    public const float TIME_TO_SHOW_HELPER_CLUE = 5 * 60;
    public const float TIME_BEFORE_PROXIMITY_NOTIF = 5;
    public const float TIME_TO_SHOW_PROXIMITY_NOTIF = 60;
    public const float MAX_AGE_BEACON_PROXIMITY_NOTIF = 60;
    public const float TIME_BEACON_SENDING_PLATFORM = 4;
    public const float TIME_WARNING_BEFORE_END = 60;

    public const float METER_BY_STEP = 0.78f;

    #endregion

    #region Register Settings
    public const string REGISTER_CODE_ADMIN = "ADMIN_CODE_PLACEHOLDER";
    #endregion

    #region Question Settings
    public const int CONTENT_TYPE_QUESTION = 1;
    public const int CONTENT_TYPE_IMAGE = 2;
    public const int CONTENT_TYPE_SOUND = 3;
    public const int CONTENT_TYPE_VIDEO = 4;
    public const int CONTENT_TYPE_TEXT = 5;
    public const int CONTENT_TYPE_LINK = 6;
    public const int CONTENT_TYPE_SNAP = 7;

    #endregion

    #region API Message Return

    #region Registration related
    /// <summary>
    /// The registration codes and the loading codes both start at 0, so the same integer means
    /// different things in each group, and a code is only meaningful together with the call that
    /// returned it.
    /// </summary>
    public static int REGISTRATION_OK = 0;
    public static int REGISTRATION_NOT_INTERNET = 1;
    public static int REGISTRATION_USER_LIMIT_OVERRIDE = 2;
    public static int REGISTRATION_USERNAME_ALREADY_TAKEN = 3;
    #endregion

    #region Loading related

    public static int LOAD_PLAYER_LOADED = 0;
    public static int LOAD_ERROR_PLAYER_NOT_REGISTERED = 1;
    public static int LOAD_ERROR_PLAYER_ALREADY_REGISTERED = 2;
    #endregion
    #endregion

    #region Augmented Content type
    public const int AUGMENTED_CONTENT_TYPE_MODEL = 1;
    public const int AUGMENTED_CONTENT_TYPE_IMAGE = 2;
    public const int AUGMENTED_CONTENT_TYPE_VIDEO = 3;
    #endregion

    #region Data Files

    /// <summary>
    /// These paths are built by the static initializer the first time AppConstants is touched,
    /// which reads Application.persistentDataPath, so that first access has to happen where Unity
    /// allows that property to be read.
    /// </summary>
    public static string ENTITY_EVENT_FILE = Application.persistentDataPath + "/event.dat";
    public static string ENTITY_JOURNEYLINE_FILE = Application.persistentDataPath + "/journeyline.dat";
    public static string ENTITY_VISITOR_FILE = Application.persistentDataPath + "/visitor.dat";
    public static string ENTITY_REQUEST_FILE = Application.persistentDataPath + "/requests.dat";
    public static string ENTITY_WAYPOINT_FILE = Application.persistentDataPath + "/waypoints.dat";
    public static string ENTITY_BEACON_FILE = Application.persistentDataPath + "/beacons.dat";
    public static string ENTITY_VERSION_FILE = Application.persistentDataPath + "/version.dat";
    public static string ENTITY_ACTIVATION_CODE_FILE = Application.persistentDataPath + "/activationcode.dat";
    #endregion

    #region API Settings

    public static bool API_AUTO_FLUSH = true;

    /// <summary>
    /// The base address has no protocol and ends with a slash, so a path fragment without a leading
    /// slash such as API_VERSION_REQUEST can be appended directly.
    /// </summary>
    public static string API_URL = "www.backend.example/api/";
    public static string API_DEV_URL = "www.backend.example/api/";
    public static string API_URL_PROTOCOL = "https://";
    public static string API_VERSION_REQUEST = "utils/settings";

    // Visitor url
    public static string API_ACTIVATION_REQUEST = "visitors/check/";
    public static string API_VISITOR_REGISTRATION = "visitors/register";
    public static string API_VISITOR_UPDATE = "visitors/update/";

    // Journey url
    public static string API_JOURNEYLINES_URL = "journeys/lines/";
    public static string API_JOURNEYLINES_GET = "get?";
    /// <summary>
    /// These fragments start with a slash, unlike the prefixes that end with one, so each expects
    /// to follow a segment that has no trailing slash.
    /// </summary>
    public static string API_JOURNEYLINES_UPDATE_SCORE = "/update_score_level";
    public static string API_JOURNEYLINES_UPDATE_STEP = "/update_step_variable";
    public static string API_JOURNEYLINES_UPDATE_FINISHED = "/update_finished";
    public static string API_PICTURES_UPLOAD = "pictures/upload";
    public static string API_SCORES_GET_INFOS = "/get_scores";

    // Waypoints url
    public static string API_WAYPOINT_VISIT_UPDATE = "waypoints/upgrade_visit_count/";
    public static string API_WAYPOINT_SCAN_UPDATE = "waypoints/upgrade_scan_count/";
    public static string API_WAYPOINT_BEACON_UPDATE = "waypoints/refresh_beacon_data/";

    // pictures
    public static string API_GET_PICTURES = "pictures/journeyline/";

    // Event Url
    public static string API_EVENTS_URL = "events/";
    public static string API_EVENTS_GET_INFOS_BY_LOCATION = "get_by_location";
    public static string API_EVENTS_GET_INFOS_BY_APPLICATION = "get_by_application";
    public static string API_EVENT_GET_CONTENT = "content/";

    public static string API_EVENT_GET_LAST_UPDATE = "/get_last_update";
    public static string API_EVENT_GET_START_EXPERIENCE_DATE = "/get_start_experience_date";

    public static string API_QUESTION_UPDATE = "questions/";
    #endregion

    #region PreferencesKey
    /// <summary>
    /// Preference key names; changing one makes any value already stored under the old key
    /// unreachable.
    /// </summary>
    public static string PREF_LOCATION = "SETTING_LOCATION";
    public static string PREF_BLUETOOTH = "SETTING_BLUETOOTH";
    public static string PREF_SAVING_PHOTO = "SETTING_SAVING_PHOTO";
    public static string PREF_SOUND = "SETTING_SOUND";
    public static string PREF_BATTERY_SAVER = "SETTING_BATTERY_SAVER";
    #endregion
}
