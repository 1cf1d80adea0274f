/*
 * Stores character master data in a SQLite table with one row per character_id and maps the rows
 * to MasterCharacterModel. Set rebuilds the table from an array, Get loads one character, and
 * GetAll loads every row into a dictionary keyed by id. The MissionType enum travels through the
 * table as its integer value and is cast back when read. sqlDB is assigned in Start, so the
 * component must have started before the other calls, and Awake keeps a single instance alive
 * across scene loads.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Data;

/* sqliteデータベース */

public class MasterCharacterModelManager : SingletonMonoBehaviour<MasterCharacterModelManager>
{
    private SqliteDatabase sqlDB;
    private string tableName = "master_character";

    /// <summary>
    /// These values are stored in the table as integers, so changing a number would change the
    /// meaning of rows already saved.
    /// </summary>
    public enum MissionType {
        None                    = 0,  // 未入力
        CrystalFree             = 1,  // 無料クリスタル
        Crystal                 = 2,  // クリスタル
        Login                   = 3,  // ログイン
        Learn                   = 4,  // 学習
        Favorite                = 5,  // いいね
        Retweet                 = 6,  // リツイート
        Tweet                   = 7,  // ツイート
        Ad                      = 8,  // 動画広告
    }

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<MasterCharacterModelManager>.Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // This is the only place sqlDB is set, and every query method depends on Start having run.
        sqlDB = new SqliteDatabase(GameController.DBName);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Doubles double quotes so animation_id can be embedded in a double-quoted literal; a null
    /// value becomes empty text in the query.
    /// </summary>
    private static string EscapeText(string value)
    {
        return value == null ? null : value.Replace("\"", "\"\"");
    }

    public void CreateTable(bool drop = true)
    {
        if (drop)
        {
            string dropQuery = "drop table if exists " + tableName;
            sqlDB.ExecuteQuery(dropQuery);
        }

        string createQuery =
            "create table if not exists " + tableName +
            "(character_id int, animation_id text, mission_type int, mission_value int, primary key(character_id))";
        sqlDB.ExecuteQuery(createQuery);
    }

    public void Set(MasterCharacterModel[] master_character_model_list)
    {
        // Drops the table first, so it ends up holding exactly this array's characters. Through
        // insert or replace, a repeated character_id keeps the later item.
        CreateTable(true);

        foreach (MasterCharacterModel master_character_model in master_character_model_list)
        {
            string query =
                "insert or replace into " + tableName +
                " (character_id, animation_id, mission_type, mission_value) values(" +
                master_character_model.character_id + ", \"" +
                EscapeText(master_character_model.animation_id) + "\", " +
                (int)master_character_model.mission_type + ", " +
                master_character_model.mission_value + ")";

            sqlDB.ExecuteNonQuery(query);
        }
    }

    public MasterCharacterModel Get(int character_id)
    {
        // When no row matches, the model is returned with default fields: id 0, null animation_id,
        // None and 0. Null is returned only when ExecuteQuery gives back no table.
        MasterCharacterModel masterCharacterModel = new MasterCharacterModel();

        string query =
            "select * from " + tableName + " where character_id = " + character_id;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            masterCharacterModel.character_id = int.Parse(dr["character_id"].ToString());
            masterCharacterModel.animation_id = dr["animation_id"].ToString();
            // A stored number outside the enum still casts without error and yields an unnamed
            // MissionType value.
            masterCharacterModel.mission_type = (MissionType)int.Parse(dr["mission_type"].ToString());
            masterCharacterModel.mission_value = int.Parse(dr["mission_value"].ToString());
        }
        return masterCharacterModel;
    }

    public Dictionary<int, MasterCharacterModel> GetAll()
    {
        Dictionary<int, MasterCharacterModel> masterCharacterModelDictionary =
            new Dictionary<int, MasterCharacterModel>();

        string query =
            "select * from " + tableName;

        
        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            MasterCharacterModel masterCharacterModel = new MasterCharacterModel();
            masterCharacterModel.character_id = int.Parse(dr["character_id"].ToString());
            masterCharacterModel.animation_id = dr["animation_id"].ToString();
            masterCharacterModel.mission_type = (MissionType)int.Parse(dr["mission_type"].ToString());
            masterCharacterModel.mission_value = int.Parse(dr["mission_value"].ToString());
            // Add throws on a repeated key, and the primary key keeps character_id values
            // distinct.
            masterCharacterModelDictionary.Add(masterCharacterModel.character_id, masterCharacterModel);
        }
        return masterCharacterModelDictionary;
    }
}
