/*
 * Holds the placement of a 3D media item and fills it from JSON. SerializableVector3 and
 * SerializableQuaternion store plain float fields for serialization, plus a non-serialized Unity
 * value that only their constructors set. ToVector3 and ToQuaternion always rebuild the value from
 * the floats. Media3DInfos starts at the origin with unit scale and identity rotations. ParseJSON
 * then overwrites only the modelInfo keys that are present. Static helpers turn a three.js Euler
 * rotation into Unity Euler angles by way of a rotation matrix.
 */
using UnityEngine;
using SimpleJSON;


[System.Serializable]
public class SerializableVector3
{

	[SerializeField]
	public float x;
	[SerializeField]
	public float y;
	[SerializeField]
	public float z;

	/// <summary>
	/// This field is skipped by serialization, so after a round trip it need not match x, y and z.
	/// Read the stored value through ToVector3.
	/// </summary>
	[System.NonSerialized]
	public Vector3 UnityVector3;

	public SerializableVector3(float _x,float _y, float _z)
	{
		this.x = _x;
		this.y = _y;
		this.z = _z;
		this.UnityVector3 = new Vector3 (this.x, this.y, this.z);
	}

	public SerializableVector3(Vector3 Vector3Unity)
	{
		this.x = Vector3Unity.x;
		this.y = Vector3Unity.y;
		this.z = Vector3Unity.z;

		this.UnityVector3 = Vector3Unity;
	}

	public Vector3 ToVector3()
	{
		return new Vector3 (x, y, z);
	}

	public override string ToString ()
	{
		return "[" + this.x + ";" +this.y +";"+ this.z +"]";
	}
}

[System.Serializable]
public class SerializableQuaternion
{

	[SerializeField]
	public float x;
	[SerializeField]
	public float y;
	[SerializeField]
	public float z;
	[SerializeField]
	public float w;

	/// <summary>
	/// Like UnityVector3, this field is not serialized, so use ToQuaternion for the stored value.
	/// </summary>
	[System.NonSerialized]
	public Quaternion UnityQuaternion ;

	public SerializableQuaternion(float _x, float _y, float _z, float _w)
	{
		this.x = _x;
		this.y = _y;
		this.z = _z;
		this.w = _w;

		this.UnityQuaternion = new Quaternion (_x, _y, _z, _w);
	}

	public SerializableQuaternion(Quaternion _UnityQuaternion)
	{
		this.x = _UnityQuaternion.x;
		this.y = _UnityQuaternion.y;
		this.z = _UnityQuaternion.z;
		this.w = _UnityQuaternion.w;

		this.UnityQuaternion = _UnityQuaternion;
	}

	public Quaternion ToQuaternion()
	{
		return new Quaternion (x, y, z, w);
	}

	public override string ToString ()
	{
		return "[" + this.x + ";" +this.y +";"+ this.z +";"+ this.w+"]";
	}
}

[System.Serializable]
public class Media3DInfos
{
	/// <summary>
	/// AxisRotation is left null here; only ParseJSON assigns it, and only when modelInfo is
	/// present.
	/// </summary>
	public Media3DInfos(){
		this.InfiniteRotation = false;
		this.Scale = new SerializableVector3 (1, 1, 1);
		this.ParentRotation = new SerializableQuaternion (Quaternion.identity);
		this.Rotation = new SerializableQuaternion (Quaternion.identity);
		this.Position = new SerializableVector3 (0, 0, 0);
	}

	[SerializeField]
	public string IdPoly{
		get;
		set;
	}

	[SerializeField]
	public int Id {
		get;
		set;
	}

	[SerializeField]
	public SerializableVector3 Position {
		get;
		set;
	}

	[SerializeField]
	public SerializableQuaternion Rotation {
		get;
		set;
	}

	[SerializeField]
	public SerializableQuaternion ParentRotation {
		get;
		set;
	}

	[SerializeField]
	public SerializableVector3 Scale {
		get;
		set;
	}

	[SerializeField]
	public float SpeedRotation {
		get;
		set;
	}

	[SerializeField]
	public SerializableVector3 AxisRotation {
		get;
		set;
	}

	[SerializeField]
	public bool InfiniteRotation {
		get;
		set;
	}

	[SerializeField]
	public string Name {
		get;
		set;
	}

	[SerializeField]
	public string Author {
		get;
		set;
	}
		
	[SerializeField]
	public MarkerPositionType Type {
		get;
		set;
	}

	private static SerializableVector3 JSONToVector3(JSONNode json)
	{
		return new SerializableVector3 ((float)json ["x"], (float)json ["y"], (float)json ["z"]);
	}

	private static SerializableQuaternion JSONToQuaternion(JSONNode json)
	{
		return new SerializableQuaternion ((float)json ["x"], (float)json ["y"], (float)json ["z"], (float)json ["w"]);
	}

	/// <summary>
	/// Negates y and z, then multiplies z·y·x, so the x rotation is applied to a vector first, then
	/// y, then z.
	/// </summary>
	private static Quaternion MayaRotationToUnity(Vector3 rotation)
	{
		Vector3 angles = new Vector3 (rotation.x, -rotation.y, -rotation.z);
		Quaternion xRot = Quaternion.AngleAxis(angles.x, Vector3.right);
		Quaternion yRot = Quaternion.AngleAxis(angles.y, Vector3.up);
		Quaternion zRot = Quaternion.AngleAxis(angles.z, Vector3.forward);
		return zRot * yRot * xRot;
	}

	/// <summary>
	/// Gives the same composition as MayaRotationToUnity, but negates y and z inside the AngleAxis
	/// calls.
	/// </summary>
	private Quaternion ZXYtoXYZ(Vector3 v)
	{
		Quaternion xRot = Quaternion.AngleAxis(v.x, Vector3.right);
		Quaternion yRot = Quaternion.AngleAxis(-v.y, Vector3.up);
		Quaternion zRot = Quaternion.AngleAxis(-v.z, Vector3.forward);
		return zRot * yRot * xRot;
	}

	/// <summary>
	/// The incoming angles are in radians because they feed Mathf.Cos and Mathf.Sin. The result is
	/// in degrees because it comes from Quaternion.eulerAngles. The parameter is a struct copy, so
	/// negating its x and z leaves the caller's vector unchanged. Flipping m02, m12, m20 and m21
	/// negates every off-diagonal entry that couples z with x or y.
	/// </summary>
	public static Vector3 ConvertThreejsEulerToUnity(Vector3 eulerThreejs)
	{
		eulerThreejs.x *= -1;
		eulerThreejs.z *= -1;
		Matrix4x4 rotationMatrixUnity = CreateRotationalMatrixThreejs(ref eulerThreejs);
		rotationMatrixUnity.m02 *= -1;
		rotationMatrixUnity.m12 *= -1;
		rotationMatrixUnity.m20 *= -1;
		rotationMatrixUnity.m21 *= -1;
		return ExtractRotationFromMatrix( ref rotationMatrixUnity).eulerAngles;
	}

	/// <summary>
	/// The entries form the product Rx·Ry·Rz, with m33 set to 1 and every unset entry at zero.
	/// Example: all angles zero give cos 1 and sin 0, which produces the identity matrix.
	/// </summary>
	private static Matrix4x4 CreateRotationalMatrixThreejs(ref Vector3 eulerThreejs)
	{
		float cx = Mathf.Cos(eulerThreejs.x);
		float cy = Mathf.Cos(eulerThreejs.y);
		float cz = Mathf.Cos(eulerThreejs.z);
		float sx = Mathf.Sin(eulerThreejs.x);
		float sy = Mathf.Sin(eulerThreejs.y);
		float sz = Mathf.Sin(eulerThreejs.z);

		Matrix4x4 resultMatrix = new Matrix4x4
		{
			m00 = cy * cz,
			m01 = -cy * sz,
			m02 = sy,
			m10 = cx * sz + cz * sx * sy,
			m11 = cx * cz - sx * sy * sz,
			m12 = -cy * sx,
			m20 = sx * sz - cx * cz * sy,
			m21 = cz * sx + cx * sy * sz,
			m22 = cx * cy,
			m33 = 1,
		};

		return resultMatrix;
	}
		
	/// <summary>
	/// Takes the third column as forward and the second as up, so the matrix must hold a pure
	/// rotation. Example: the identity gives forward (0,0,1) and up (0,1,0), which yields
	/// Quaternion.identity.
	/// </summary>
	public static Quaternion ExtractRotationFromMatrix(ref Matrix4x4 matrix)
	{
		Vector3 forward;
		forward.x = matrix.m02;
		forward.y = matrix.m12;
		forward.z = matrix.m22;

		Vector3 upwards;
		upwards.x = matrix.m01;
		upwards.y = matrix.m11;
		upwards.z = matrix.m21;

		return Quaternion.LookRotation(forward, upwards);
	}

	/// <summary>
	/// On any exception the method logs the message and the raw input, then returns false. Fields
	/// assigned before the throw keep their new values. It returns true when modelInfo is absent,
	/// and nothing is changed in that case.
	/// </summary>
	public bool ParseJSON(string json)
	{
		try {

			JSONNode m = JSON.Parse (json);

			if (m ["modelInfo"] != null) {
				if (m ["modelInfo"] ["name"] != null) {
					this.Name = (string)m ["modelInfo"] ["name"];
				}

				if (m ["modelInfo"] ["author"] != null) {
					this.Author = (string)m ["modelInfo"] ["author"];
				}

				if (m ["modelInfo"] ["id"] != null) {
					this.IdPoly = (string)m ["modelInfo"] ["id"];
				}

				if (m ["modelInfo"] ["position"] != null) {
					this.Position = JSONToVector3 (m ["modelInfo"] ["position"]);
				}

				if (m ["modelInfo"] ["rotation"] != null) {
					this.Rotation = JSONToQuaternion (m ["modelInfo"] ["rotation"]);
				}

				if (m ["modelInfo"] ["scale"] != null) {
					this.Scale = JSONToVector3 (m ["modelInfo"] ["scale"]);
				}

				if (m ["modelInfo"] ["markerInfo"] != null) {
					// The integer is cast straight to MarkerPositionType by its numeric value.
					this.Type = (MarkerPositionType)(int)(m ["modelInfo"] ["markerInfo"]);
				}	

				// The spin settings are reset before they are read, so reparsing JSON that lacks
				// infiniteRotation turns off any earlier spin.
				this.InfiniteRotation = false;
				this.AxisRotation = new SerializableVector3 (Vector3.zero);
				this.SpeedRotation = 0;

				if (m ["modelInfo"] ["infiniteRotation"] != null) {
					// Only the exact uppercase strings "X", "Y" or "Z" enable spinning. Any other
					// axe value leaves InfiniteRotation false with zero speed and axis.
					if ((string)m ["modelInfo"] ["infiniteRotation"] ["axe"] == "X" || (string)m ["modelInfo"] ["infiniteRotation"] ["axe"] == "Y" || (string)m ["modelInfo"] ["infiniteRotation"] ["axe"] == "Z") {
						this.InfiniteRotation = true;
						// The speed is parsed with a decimal point, whatever the device's culture.
						this.SpeedRotation = float.Parse ((string)m ["modelInfo"] ["infiniteRotation"] ["speed"], System.Globalization.CultureInfo.InvariantCulture);

						// Example: axe "Y" with speed "12.5" gives InfiniteRotation true,
						// SpeedRotation 12.5 and AxisRotation (0,1,0).
						if ((string)m ["modelInfo"] ["infiniteRotation"] ["axe"] == "X") {
							this.AxisRotation = new SerializableVector3 (Vector3.right);
						} else if ((string)m ["modelInfo"] ["infiniteRotation"] ["axe"] == "Y") {
							this.AxisRotation = new SerializableVector3 (Vector3.up);
						} else if ((string)m ["modelInfo"] ["infiniteRotation"] ["axe"] == "Z") {
							this.AxisRotation = new SerializableVector3 (Vector3.forward);
						}
					}
				}
			}

			return true;
		} catch (System.Exception e) {
			Debug.LogError (e.Message);
			Debug.LogError ("An error occured when Parsing json for marker ");
			Debug.LogError (json);
			return false;
		}
	}

	public override string ToString ()
	{
		// Any Type other than FLOOR prints as WALL.
		return "MediaInfos [Id=" + Id + ",IdPoly=" + IdPoly + ",Author=" + this.Author + ','+ "Position=" + this.Position + ",Rotation=" + this.Rotation + ",Scale=" + this.Scale + ",SpeedRotation=" + this.SpeedRotation + ",AxeRotation=" + this.AxisRotation + ",InfiniteRotation=" + this.InfiniteRotation + ",MarkerType" + (this.Type == MarkerPositionType.FLOOR ? "FLOOR" : "WALL")+"]";
	}
}
