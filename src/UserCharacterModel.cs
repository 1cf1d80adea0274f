/*
 * Serializable record that holds only a character id.
 */
using System;

[Serializable]
public class UserCharacterModel {
	public int character_id;
}
