/*
 * A visitor profile that saves and restores itself as a binary file at
 * AppConstants.ENTITY_VISITOR_FILE. Persist writes this object, then calls VisitorData.Persist.
 * Load copies the stored id, name, email, consent flag and date into this instance. It ignores the
 * stored VisitorData and rebuilds it through JourneyLine.Load.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class Visitor
{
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
	public string Email;

	[SerializeField]
	public bool EmailCanBeUsed {
		get;
		set;
	}

	[SerializeField]
	public System.DateTime RegistrationDate {
		get;
		set;
	}


	[SerializeField]
	public JourneyLine VisitorData {
		get;
		set;
	}

	public Visitor ()
	{
		// new DateTime() is DateTime.MinValue, and it stays that way until Load or a caller sets
		// the date.
		this.RegistrationDate = new System.DateTime ();

		this.VisitorData = new JourneyLine();
	}

	public void Persist()
	{
		BinaryFormatter bf = new BinaryFormatter ();

		// File.Create replaces any existing file at this path.
		FileStream file = File.Create (AppConstants.ENTITY_VISITOR_FILE);

		bf.Serialize (file, this);

		file.Close ();

		VisitorData.Persist ();
	}

	public void Load()
	{

		if (File.Exists (AppConstants.ENTITY_VISITOR_FILE)) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (AppConstants.ENTITY_VISITOR_FILE, FileMode.Open);
			try {
				Visitor visitor = (Visitor)bf.Deserialize(file);

				this.Id = visitor.Id;
				this.Name = visitor.Name;
				this.Email = visitor.Email;
				this.EmailCanBeUsed = visitor.EmailCanBeUsed;
				this.RegistrationDate = visitor.RegistrationDate;

				file.Close ();

				this.VisitorData = new JourneyLine();

				this.VisitorData.Load();
			} catch (System.Exception e) {
				// On failure the file is closed and deleted, so the next Load finds nothing.
				// Fields copied before the failure keep their new values.
				file.Close ();
				Debug.LogError (e.Message);
				File.Delete (AppConstants.ENTITY_VISITOR_FILE);
			}
		}
	}

	public override string ToString ()
	{
		return "Visitor [Id=" + Id + ",Name=" + Name  + ",Email="+ Email  + ",EmailCanBeUsed="+ EmailCanBeUsed + ",RegistrationDate="+ RegistrationDate + ",JourneyLine="+ VisitorData +"]";
	}

}
