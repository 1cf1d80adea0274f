/*
 * Serializable record of a word with its id, character id, region and hinshi value.
 */
using System;

[Serializable]
public class UserCharacterWordModel {
	public int id;
	public int character_id;
	public string region;
	public int hinshi;
	public string word;
}
