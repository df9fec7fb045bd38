/*
 * Menu sections; PROFIL is the zero default value.
 */
using UnityEngine;

public enum MenuType {
    PROFIL,
    MARKER,
    SCORE,
    MAP,
    SCHEDULE
}
