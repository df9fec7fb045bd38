/*
 * Kinds of media an AR item can hold; UNKNOWN is the zero default.
 */
using UnityEngine;

public enum ArMediaType {
    UNKNOWN,
    MODEL,
    IMAGE,
    POLY,
    IMAGE_GIF
}
