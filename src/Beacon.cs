/*
 * Holds one beacon's identifiers (Uuid, Major, Minor, DeviceId), its latest telemetry readings and
 * a linked Waypoint, marked Serializable for Unity. GetKey gives a lookup key, and ToString gives
 * a multi-line dump.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
[Serializable]
public class Beacon 
{

	public Beacon ()
	{
		// new DateTime() equals DateTime.MinValue, so a beacon that was never refreshed carries
		// the earliest possible time.
		this.LastRefresh = new DateTime ();
		// Distance stays at -1 until a reading is stored.
		this.Distance = -1;
		this.TelemetryUpdated = false;
	}

	[SerializeField]
	public int Id { get; set; }
	[SerializeField]
	public string Uuid { get; set; }
	[SerializeField]
	public int Major { get; set; }
	[SerializeField]
	public int Minor { get; set; }
	[SerializeField]
	public string DeviceId { get; set; }
	[SerializeField]
	public float Distance { get; set; }
	[SerializeField]
	public float Temperature { get; set; }
	[SerializeField]
	public string Magnetometer { get; set; }
	[SerializeField]
	public float UpTime {get;set;}
	[SerializeField]
	public float BatteryLevel { get; set; }
	[SerializeField]
	public float Pressure { get; set; }
	[SerializeField]
	public float Light { get; set; }
	[SerializeField]
	public string Acceleration { get; set; }
	[SerializeField]
	public DateTime LastRefresh { get; set; }
	[SerializeField]
	public Waypoint Waypoint { get; set; }
	public bool TelemetryUpdated { get; set; }

	public string GetKey() {
		// DeviceId is used when it is not null. Otherwise the key is built as Uuid + "-" + Minor,
		// so Uuid "U1" with Minor 7 gives "U1-7". Major never takes part in the key.
		return ((null == this.DeviceId) ? this.Uuid + "-" + this.Minor : this.DeviceId);
	}

	public override string ToString ()
	{
		return "Beacon [Id=" + this.Id + ",Uuid=" + this.Uuid + ",\nMajor=" + this.Major + ",Minor=" + this.Minor + ",\nDist=" + this.Distance + ",DeviceId=" + this.DeviceId + ",Temperature=" + this.Temperature + ",Magnetometer="+this.Magnetometer+",Uptime="+this.UpTime+",\nBatteryLevel="+this.BatteryLevel+",Pressure="+this.Pressure+",Acceleration="+this.Acceleration+",\nLastRefresh=" + this.LastRefresh + ",Waypoint=" + this.Waypoint + "]";
	}
}
