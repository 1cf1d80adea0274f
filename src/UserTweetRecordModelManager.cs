/*
 * Keeps a single tweet record of counters (learn, favorite, retweet and tweet_count) in the SQLite
 * table user_tweet_record under user_id 0. Set rewrites the table with that one row, and Get reads
 * it back. sqlDB is opened in Start, so both calls need Start to have run first.
 */
using UnityEngine;
using System.Data;
using System;

[System.Serializable]
public class UserTweetRecordModel {
	public int learn;
	public int favorite;
	public int retweet;
	public int tweet_count;
}

public class UserTweetRecordModelManager : SingletonMonoBehaviour<UserTweetRecordModelManager> {
	SqliteDatabase sqlDB;
	private string tableName = "user_tweet_record";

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
		string query = "create table if not exists " + tableName + "(user_id int, learn int, favorite int, retweet int, tweet_count int, primary key(user_id))";
		sqlDB.ExecuteQuery(query);
	}

	/// <summary>
	/// Drops and recreates the table before inserting, so the table ends with only this row, at
	/// user_id 0.
	/// </summary>
	public void Set(UserTweetRecordModel user_tweet_record_model){
        CreateTable(true);
        string query =
            "insert or replace into " + tableName + " (user_id, learn, favorite, retweet, tweet_count) " +
            "values(" +
            "0, " +
			user_tweet_record_model.learn + ", " +
            user_tweet_record_model.favorite + ", " +
            user_tweet_record_model.retweet + ", " +
            user_tweet_record_model.tweet_count +
			")";
        sqlDB.ExecuteNonQuery(query);
    }

    /// <summary>
    /// Returns null when the query yields no table; with no row at user_id 0 it returns a model
    /// with all counters 0.
    /// </summary>
    public UserTweetRecordModel Get(){
		UserTweetRecordModel item = new UserTweetRecordModel();
        string query = "select * from " + tableName + " where user_id = 0";
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
			item.learn = int.Parse(rowValue["learn"].ToString());
			item.favorite = int.Parse(rowValue["favorite"].ToString());
			item.retweet = int.Parse(rowValue["retweet"].ToString());
			item.tweet_count = int.Parse(rowValue["tweet_count"].ToString());
		}
		return item;
	}
}
