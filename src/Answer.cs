/*
 * Serializable answer record: an id, its text, a correctness flag and a number.
 */
using UnityEngine;

[System.Serializable]
public class Answer
{
	[SerializeField]
	public int Id {
		get;
		set;
	}

	[SerializeField]
	public string Content {
		get;
		set;
	}

	[SerializeField]
	public bool IsCorrect {
		get;
		set;
	}

	[SerializeField]
	public int Number {
		get;
		set;
	}
}
