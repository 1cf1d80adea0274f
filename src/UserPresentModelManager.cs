/*
 * Stores the user's presents in the SQLite table user_present, one row per present_id, and reads
 * them back singly or all at once. Set replaces the whole table with the given array, writing
 * present_type as its enum integer and master_card_id and amount as quoted text. The readers parse
 * both fields back to int and cast present_type to PresentType. sqlDB is opened in Start, so these
 * calls need Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Data;
using System;

[System.Serializable]
public class UserPresentModel {
	public int present_id;
	public UserPresentModelManager.PresentType present_type;
	public int master_card_id;
	public int amount;
	public string message;
	public int limited_at;
}

public class UserPresentModelManager : SingletonMonoBehaviour<UserPresentModelManager> {
	SqliteDatabase sqlDB;
	private string tableName = "user_present";

	/// <summary>
	/// Stored as 1 or 2 in present_type; reading casts the stored number, so any other integer
	/// yields an unnamed PresentType value.
	/// </summary>
	public enum PresentType{Crystal = 1, Card = 2};

	public void Awake()
	{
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

	public void CreateTable(bool drop = true){
		if(drop){
			string dropQuery = "drop table if exists " + tableName;
			sqlDB.ExecuteQuery(dropQuery);
		}
		string query = "create table if not exists " + tableName + "(present_id int, present_type int, master_card_id text, amount text, message text, limited_at int, primary key(present_id))";
		sqlDB.ExecuteQuery(query);
		}

	private static string Escape(string value){
		return (value ?? "").Replace("\"", "\"\"");
	}

	/// <summary>
	/// Recreates the table first, so presents absent from the array are gone afterward; a repeated
	/// present_id overwrites the earlier row through insert or replace.
	/// </summary>
	public void Set(UserPresentModel[] user_present_model_list){
		CreateTable(true);
		foreach(UserPresentModel model in user_present_model_list){
			string query =
				"insert or replace into " + tableName + " (present_id, present_type, master_card_id, amount, message, limited_at) " +
					"values(" +
					model.present_id + ", " +
					(int)model.present_type + ", " +
					"\"" + model.master_card_id + "\", " +
					"\"" + model.amount + "\", " +
					"\"" + Escape(model.message) + "\", " +
					model.limited_at +
					")";
			sqlDB.ExecuteNonQuery(query);
		}
	}


	/// <summary>
	/// Returns null when the query yields no table; when no row matches, it returns a fresh model
	/// with present_id 0 and default fields.
	/// </summary>
	public UserPresentModel Get(int present_id){
		UserPresentModel item = new UserPresentModel();
		string query = "select * from " + tableName + " where present_id = " + present_id;
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			item.present_id     = int.Parse(rowValue["present_id"].ToString());
			item.present_type   = (UserPresentModelManager.PresentType)int.Parse(rowValue["present_type"].ToString());
			item.master_card_id = int.Parse(rowValue["master_card_id"].ToString());
			item.amount         = int.Parse(rowValue["amount"].ToString());
			item.message        = rowValue["message"].ToString();
			item.limited_at     = int.Parse(rowValue["limited_at"].ToString());
		}
		return item;
	}

	/// <summary>
	/// Keyed by present_id, the primary key, so Add never meets a duplicate key; an empty table
	/// gives an empty dictionary.
	/// </summary>
	public Dictionary<int, UserPresentModel> GetAll(){
		Dictionary<int, UserPresentModel> listInstance = new Dictionary<int, UserPresentModel>();
		string query = "select * from " + tableName;
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			UserPresentModel item = new UserPresentModel();
			item.present_id     = int.Parse(rowValue["present_id"].ToString());
			item.present_type   = (UserPresentModelManager.PresentType)int.Parse(rowValue["present_type"].ToString());
			item.master_card_id = int.Parse(rowValue["master_card_id"].ToString());
			item.amount         = int.Parse(rowValue["amount"].ToString());
			item.message        = rowValue["message"].ToString();
			item.limited_at     = int.Parse(rowValue["limited_at"].ToString());
			listInstance.Add(item.present_id, item);
		}
		return listInstance;
	}
}
