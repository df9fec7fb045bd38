/*
 * Holds a latitude, longitude and altitude, with a static helper that measures the gap between two
 * positions.
 */
using UnityEngine;

public class Position
{

    public Position(double Latitude, double Longitude, double Altitude = 0)
	{
		this.Latitude = Latitude;
		this.Longitude = Longitude;
		this.Altitude = Altitude;
	}

	public double Latitude { get; set; }

	public double Longitude { get; set; }

	public double Altitude { get; set; }

	public static float Distance(Position loc1, Position loc2)
	{
		// Plain Euclidean distance on the latitude and longitude differences, computed in float;
		// altitude is ignored. For example, (0,0) to (3,4) gives 5.
		return Mathf.Sqrt(Mathf.Pow((float)(loc2.Latitude - loc1.Latitude), 2) + Mathf.Pow((float)(loc2.Longitude - loc1.Longitude), 2));
	}

	public override string ToString()
	{
		return "Position [Latitude=" + this.Latitude + ", Longitude=" + this.Longitude + ", Altitude=" + this.Altitude + "]";
	}
}
