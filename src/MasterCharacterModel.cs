/*
 * Serializable record of one character: its id, animation id, and a mission type with its value.
 */
using UnityEngine;
using System;

/* sqliteデータベース */
[System.Serializable]
public class MasterCharacterModel {
	public int character_id;
	public string animation_id;
	public MasterCharacterModelManager.MissionType mission_type;
	public int mission_value;
}
