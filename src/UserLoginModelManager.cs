/*
 * Keeps a single login-day count in the SQLite table user_login, always under user_id 0; Set
 * rewrites the table and Get reads that row back. sqlDB is opened in Start, so both calls need
 * Start to have run.
 */
using UnityEngine;
using System.Data;
using System;

[System.Serializable]
public class UserLoginModel {
	public int user_id;
	public int login_day_count;
}

public class UserLoginModelManager : SingletonMonoBehaviour<UserLoginModelManager> {
	SqliteDatabase sqlDB;
	private string tableName = "user_login";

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
		string query = "create table if not exists " + tableName + "(user_id int, login_day_count int, primary key(user_id))";
		sqlDB.ExecuteQuery(query);
	}

	/// <summary>
	/// Recreates the table before inserting, and the model's user_id is ignored in favor of 0, the
	/// only key Get looks up.
	/// </summary>
	public void Set(UserLoginModel user_login_model){
        CreateTable(true);
        string query =
            "insert or replace into " + tableName + " (user_id, login_day_count) " +
            "values(" +
            "0, " +
            user_login_model.login_day_count +
			")";
        sqlDB.ExecuteNonQuery(query);
    }

    /// <summary>
    /// Returns null when the query yields no table; with no matching row it returns a model whose
    /// count is the default 0.
    /// </summary>
    public UserLoginModel Get(){
		UserLoginModel item = new UserLoginModel();
        string query = "select * from " + tableName + " where user_id = 0";
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			item.login_day_count = int.Parse(rowValue["login_day_count"].ToString());
		}
		return item;
	}
}
