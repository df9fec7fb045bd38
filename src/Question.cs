/*
 * A question with its list of answers and the answer that was chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


[System.Serializable]
public class Question
{
	[SerializeField]
	public List<Answer> Answers;

	public Question(){
		this.Answers = new List<Answer> ();

	}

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
	public string Comment {
		get;
		set;
	}

	[SerializeField]
	public Answer AnswerChosen
	{
		get;set;
	}

	public void AddAnswer(Answer A ){
		this.Answers.Add (A);
	}

	/// <summary>
	/// An index outside the list throws ArgumentOutOfRangeException.
	/// </summary>
	public Answer GetAnswerWithIndex(int Index){
		return this.Answers [Index];
	}

	public Answer GetCheckedAnswer()
	{

		return AnswerChosen;
	}
	public void AnswerQuestion(int Id)
	{
		// First throws InvalidOperationException when no answer has this Id. If Ids repeat, the
		// earliest added answer wins.
		this.AnswerChosen = this.Answers.Where (answer => answer.Id == Id).First ();

	}

}
