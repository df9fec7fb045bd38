/*
 * Keeps a waypoint's questions, content medias and AR medias in three private lists, each created
 * empty by the constructor, alongside text and GPS fields. Callers fill the lists through the Add
 * methods. The getters for content, questions and AR medias return the live lists themselves.
 * GetAllMedias instead builds a new list with the content medias first, followed by the AR medias.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * Content for each waypoint :
 * include medias, questions, gps position
 * and field description for one waypoint
 * */
[System.Serializable]
public class WaypointContent
{
	[SerializeField]
	private List<Question> Questions;

	[SerializeField]
	private List<Media> ContentMedias;

	[SerializeField]
	private List<Media> ArMedias;

	public WaypointContent ()
	{
		this.Questions = new List<Question> ();
		this.ContentMedias = new List<Media> ();
		this.ArMedias = new List<Media> ();
	}

	[SerializeField]
	public int Id {
		get;
		set;
	}

	[SerializeField]
	public string Name {
		get;
		set;
	}

	[SerializeField]
	public string Description {
		get;
		set;
	}

	[SerializeField]
	public string Clue {
		get;
		set;
	}

	[SerializeField]
	public int ContentType {
		get;
		set;
	}

	[SerializeField]
	public int Number {
		get;
		set;
	}

	[SerializeField]
	public bool UploadImg {
		get;
		set;
	}

	[SerializeField]
	public double Latitude {
		get;
		set;
	}

	[SerializeField]
	public double Longitude {
		get;
		set;
	}

	[SerializeField]
	public double Altitude {
		get;
		set;
	}

	[SerializeField]
	public int ProximityContentType {
		get;
		set;
	}


	[SerializeField]
	public string ProximityContent {
		get;
		set;
	}

	[System.NonSerialized]
	private Position Position;

	public int GetArMediasCount()
	{
		// Waypoint.IsAugmentedWaypoint treats any count above zero as augmented.
		return ArMedias.Count;
	}

	public void AddQuestion(Question Question)
	{
		this.Questions.Add (Question);
	}

	public void AddContentMedia(Media ContentMedia)
	{
		this.ContentMedias.Add (ContentMedia);
	}

	public void AddArMedia(Media ArMedia)
	{
		this.ArMedias.Add (ArMedia);
	}

	public List<Media> GetAllMedias()
	{
		List<Media> medias = new List<Media> ();
		medias.AddRange (this.ContentMedias);
		medias.AddRange (this.ArMedias);
		return medias;
	}

	/// <summary>
	/// This is the stored list itself, so a caller's edits change this content.
	/// </summary>
	public List<Media> GetAllContent()
	{
		return this.ContentMedias;
	}
	public List<Question> GetAllQuestions()
	{
		return this.Questions;
	}

	public Question GetQuestion(int Id)
	{
		// A linear scan that returns the first question with a matching Id, or null when none
		// matches.
		foreach (Question q in Questions) {
			if (q.Id == Id) {
				return q;
			}
		} 

		return null;
	}

	public List<Media> GetArMedias()
	{
		return this.ArMedias;
	}

	public Position GetPosition()
	{
		// Position is built once from the coordinates and then cached. Later changes to Latitude,
		// Longitude or Altitude do not reach the returned object.
		if (Position == null) {
			this.Position = new Position (this.Latitude, this.Longitude, this.Altitude);
		}


		return Position;
	}
}
