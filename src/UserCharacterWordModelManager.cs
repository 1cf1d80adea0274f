/*
 * Stores word records for each character in the SQLite table user_character_word and reads them
 * back as dictionaries keyed by id. Set replaces the whole table with a list, numbering its rows
 * from 1. The getters return rows for one character, for one character plus hinshi plus the region
 * chosen by system language, or all rows. sqlDB is opened in Start, so these calls need Start to
 * have run first. GetCountByHinshi counts per hinshi value in a dictionary that has already been
 * read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;

public class UserCharacterWordModelManager : SingletonMonoBehaviour<UserCharacterWordModelManager> {
	SqliteDatabase sqlDB;
	private string tableName = "user_character_word";

	public enum Hinshi {Unknown, Verb, Adjective, AdjectiveVerb, Noun, Adverb, Adnominal, Conjunction, EmotiveVerb, AuxiliaryVerb, Particle, Pronoun, Article, Preposition, Interjection};

	public void Awake()
	{
		// Keeps only the instance the singleton reports; any other copy destroys its own object,
		// and the kept one survives scene loads.
		if(this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start () {
		sqlDB  = new SqliteDatabase(GameController.DBName);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// With drop true (the default), existing rows are lost by dropping the table; with false, an
	/// existing table is kept as is.
	/// </summary>
	public void CreateTable(bool drop = true){
		if(drop){
			string dropQuery = "drop table if exists " + tableName;
			sqlDB.ExecuteQuery(dropQuery);
		}
		string query = "create table if not exists " + tableName + "(id int, character_id int, region test, hinshi int, word test, primary key(id))";
		sqlDB.ExecuteQuery(query);

	}

	/// <summary>
	/// Doubles each double quote so the value fits inside a double-quoted SQL literal, e.g. a"b
	/// becomes a""b; null becomes an empty string.
	/// </summary>
	private static string Escape(string value){
		return (value ?? "").Replace("\"", "\"\"");
	}

	/// <summary>
	/// Recreates the table first, so after Set it holds only this list; ids come from position, not
	/// from the models, so three models get ids 1, 2 and 3.
	/// </summary>
	public void Set(UserCharacterWordModel[] user_character_word_model_list){
		CreateTable ();
		int insertIdPlus = 1;
		foreach(UserCharacterWordModel model in user_character_word_model_list){
			string query = 
				"insert or replace into " + tableName + " (id, character_id, region, hinshi, word) " +
					"values(" +
					insertIdPlus + ", " +
					model.character_id + ", " +
					"\"" + Escape(model.region) + "\", " +
					model.hinshi + ", " +
					"\"" + Escape(model.word) + "\"" +
					")";
			sqlDB.ExecuteNonQuery (query);
			insertIdPlus++;
		}
	}


	/// <summary>
	/// Returns null when the query yields no table, and an empty dictionary when no rows match; id
	/// is the primary key, so Add meets no duplicates.
	/// </summary>
	public Dictionary<int, UserCharacterWordModel> GetByCharacterId(int character_id){
		Dictionary<int, UserCharacterWordModel> listInstance = new Dictionary<int, UserCharacterWordModel>();
		string query = "select * from " + tableName + " where character_id = " + character_id;
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			UserCharacterWordModel item = new UserCharacterWordModel();
			item.id              = int.Parse(rowValue["id"].ToString());
			item.character_id    = int.Parse(rowValue["character_id"].ToString());
			item.region          = rowValue["region"].ToString();
			item.hinshi          = int.Parse(rowValue["hinshi"].ToString());
			item.word            = rowValue["word"].ToString();
			listInstance.Add(item.id, item);
		}
		return listInstance;
	}

	public Dictionary<int, UserCharacterWordModel> GetByCharacterIdAndHinshi(int character_id, int hinshi){
		Dictionary<int, UserCharacterWordModel> listInstance = new Dictionary<int, UserCharacterWordModel>();
		string query = "select * from " + tableName + " where character_id = " + character_id + " and hinshi = " + hinshi + " and region = ";
		// The region follows the device language: "jp" when the system language is Japanese, "en"
		// for every other language.
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			query += "\"jp\"";
		} else {
			query += "\"en\"";
		}
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			UserCharacterWordModel item = new UserCharacterWordModel();
			item.id              = int.Parse(rowValue["id"].ToString());
			item.character_id    = int.Parse(rowValue["character_id"].ToString());
			item.region          = rowValue["region"].ToString();
			item.hinshi          = int.Parse(rowValue["hinshi"].ToString());
			item.word            = rowValue["word"].ToString();
			listInstance.Add(item.id, item);
		}
		return listInstance;
	}

	public Dictionary<int, UserCharacterWordModel> GetAll(){
		Dictionary<int, UserCharacterWordModel> listInstance = new Dictionary<int, UserCharacterWordModel>();
		string query = "select * from " + tableName;
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			UserCharacterWordModel item = new UserCharacterWordModel();
			item.id              = int.Parse(rowValue["id"].ToString());
			item.character_id    = int.Parse(rowValue["character_id"].ToString());
			item.region          = rowValue["region"].ToString();
			item.hinshi          = int.Parse(rowValue["hinshi"].ToString());
			item.word            = rowValue["word"].ToString();
			listInstance.Add(item.id, item);
		}
		return listInstance;
	}

	/// <summary>
	/// Counts entries per hinshi value, e.g. words with hinshi 3, 3 and 5 give {3: 2, 5: 1}; an
	/// empty input gives an empty dictionary.
	/// </summary>
	public Dictionary<int, int> GetCountByHinshi(Dictionary<int, UserCharacterWordModel> user_character_word_list_model){
		Dictionary<int, int> listInstance = new Dictionary<int, int>();
		foreach(UserCharacterWordModel item in user_character_word_list_model.Values){
			if (listInstance.ContainsKey (item.hinshi)) {
				listInstance [item.hinshi]++;
			} else {
				listInstance [item.hinshi] = 1;
			}
		}
		return listInstance;
	}
}
