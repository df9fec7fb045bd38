using UnityEngine;
using System;

/**
 * User points at the end of an etap.
 * */
[System.Serializable]
public class Waypoint
{

	/// <summary>
	/// Content is always created so IsAugmentedWaypoint never finds it null.
	/// </summary>
	public Waypoint () {
		this.Content = new WaypointContent();
	}

	[SerializeField]
	public int Id {
		get;
		set;
	}

	/**
	 * Indicate if the step was unlocked by the user.
	 * */
	[SerializeField]
	public bool IsUnlocked {
		get;
		set;
	}

	/**
	 * Indicate when the checkpoint was unlocked.
	 * */
	[SerializeField]
	public DateTime UnlockDate {
		get;
		set;
	}

	[SerializeField]
	public WaypointContent Content
	{
		get;set;
	}

	[SerializeField]
	public Beacon Beacon {
		get;set;
	}

	/// <summary>
	/// Not marked for Unity serialization, unlike the other members.
	/// </summary>
	public Journey Journey {
		get;
		set;
	}


	/// <summary>
	/// Augmented means at least one AR media; ordinary content medias do not count.
	/// </summary>
	public bool IsAugmentedWaypoint(){
		return this.Content.GetArMediasCount () > 0;

	}
}
