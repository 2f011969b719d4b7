/*
 * Serializable quiz item: type code, title, question strings and a correta index starting at -1.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QuizData {

	public int type;
	public string title;
	public List<string> questions;
	public int correta = -1;

}
