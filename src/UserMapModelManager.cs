/*
 * Saves and loads one user's map state (tutorial progress, crystals, transfer code and ad
 * counters) in the SQLite table user_map. Set rewrites the table with a single row whose user_id
 * is passed through CommunicationManager's EncryptRJ256 and stored as text. Get reads the first
 * row and parses user_id back through DecryptRJ256. Unlike the other managers here, this one opens
 * the database in Awake, so it is ready before any Start runs. IsExistTable lets callers check
 * whether the table exists before calling Get.
 */
using UnityEngine;
using System.Data;
using System;

[System.Serializable]
public class UserMapModel {
	public long user_id;
	public int tutorial_progress;
	public int crystal;
	public int crystal_free;
	public string transfer_code;
	public int transfer_version;
	public int ad_count;
    public int last_ad_at;
}

public class UserMapModelManager : SingletonMonoBehaviour<UserMapModelManager> {
	SqliteDatabase sqlDB;
	private string tableName = "user_map";

	/// <summary>
	/// Values are explicit and sparse, and tutorial_progress stores these numbers as plain ints.
	/// </summary>
	public enum TutorialState{TutorialStart = 0, Home1Finished = 9, VillageStart = 10, VillageCharacterMoveStart = 11, VillageLearnFinished = 20, TutorialFinish = 99};

	public void Awake()
	{
		if(this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		sqlDB  = new SqliteDatabase(GameController.DBName);
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void CreateTable(bool drop = true){
		if(drop){
			string dropQuery = "drop table if exists " + tableName;
			sqlDB.ExecuteQuery(dropQuery);
		}
        string query = "create table if not exists " + tableName + "(user_id text, tutorial_progress int, crystal int, crystal_free int, transfer_code text, transfer_version int, ad_count int, last_ad_at int, primary key(user_id))";
		sqlDB.ExecuteQuery(query);
	}

    private static string Escape(string value){
        return (value ?? "").Replace("\"", "\"\"");
    }

    /// <summary>
    /// Recreates the table first, so only one row exists after Set; transfer_code is escaped
    /// because it is written as a double-quoted literal.
    /// </summary>
    public void Set(UserMapModel user_map_model){
        CreateTable(true);
        string query =
            "insert or replace into " + tableName + " (user_id, tutorial_progress, crystal, crystal_free, transfer_code, transfer_version, ad_count, last_ad_at) " +
            "values(" +
            "\"" + CommunicationManager.Instance.EncryptRJ256(user_map_model.user_id.ToString()) + "\", " +
            user_map_model.tutorial_progress + ", " +
            user_map_model.crystal + ", " +
            user_map_model.crystal_free + ", " +
            "\"" + Escape(user_map_model.transfer_code) + "\", " + 
            user_map_model.transfer_version + ", " +
            user_map_model.ad_count + ", " +
            user_map_model.last_ad_at +
			")";
        sqlDB.ExecuteNonQuery(query);
    }

    public UserMapModel Get(){
		UserMapModel item = new UserMapModel();
        // Takes the first row without filtering by user_id, because Set leaves only one row; with
        // no rows it returns a model with default fields.
        string query = "select * from " + tableName + " limit 1";
		DataTable table = sqlDB.ExecuteQuery(query);
		if(table == null)
		{
			return null;
		}
		foreach(DataRow rowValue in table.Rows)
		{
            item.user_id           = long.Parse(CommunicationManager.Instance.DecryptRJ256(rowValue["user_id"].ToString()));
			item.tutorial_progress = int.Parse(rowValue["tutorial_progress"].ToString());
			item.crystal           = int.Parse(rowValue["crystal"].ToString());
			item.crystal_free      = int.Parse(rowValue["crystal_free"].ToString());
			item.transfer_code     = rowValue["transfer_code"].ToString();
			item.transfer_version  = int.Parse(rowValue["transfer_version"].ToString());
			item.ad_count          = int.Parse(rowValue["ad_count"].ToString());
			item.last_ad_at        = int.Parse(rowValue["last_ad_at"].ToString());
		}
		return item;
	}

    /// <summary>
    /// Counts sqlite_master entries of type table named user_map and returns true only when that
    /// count reads "1"; a null result gives false.
    /// </summary>
    public bool IsExistTable(){
        string query = "select count(*) from sqlite_master where type='table' and name='" + tableName + "'";
        DataTable table = sqlDB.ExecuteQuery(query);
        if (table == null) {
            return false;
        } 
        if (table.Rows[0] == null) {
            return false;
        } 
        if (table.Rows[0]["count(*)"] == null) {
            return false;
        } 
        if (table.Rows[0]["count(*)"].ToString() != "1") {
            return false;
        } 
        return true;
    }
}
