/*
 * Beacon range buckets and beacon types; in each enum UNKNOWN is the zero default.
 */
using UnityEngine;

namespace Seltedex.Beacons
{
    public enum EstimoteUnityBeaconRange
    {
        UNKNOWN,
        FAR,
        NEAR,
        IMMEDIATE
    }

    public enum EstimoteUnityBeaconType
    {
        UNKNOWN,
        IBEACON,
        TELEMETRY
    }
}
