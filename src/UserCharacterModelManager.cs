/*
 * Keeps a one-column SQLite table of character ids and maps its rows to UserCharacterModel. Set
 * rewrites the table from an array, Get looks up one id, and GetAll returns every stored id in a
 * dictionary. Start opens sqlDB, so it must run before the other methods, and Awake keeps a single
 * instance across scene loads.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Data;

/* sqliteデータベース */

public class UserCharacterModelManager : SingletonMonoBehaviour<UserCharacterModelManager>
{
    private SqliteDatabase sqlDB;
    private string tableName = "user_character";

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<UserCharacterModelManager>.Instance)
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
        // sqlDB is assigned only here, and every other method queries through it.
        sqlDB = new SqliteDatabase(GameController.DBName);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CreateTable(bool drop = true)
    {
        if (drop)
        {
            // With drop true, the existing rows are discarded; with drop false, the create's if
            // not exists keeps an existing table.
            string dropQuery = "drop table if exists " + tableName;
            sqlDB.ExecuteQuery(dropQuery);
        }

        string createQuery =
            "create table if not exists " + tableName +
            "(character_id int, primary key(character_id))";
        sqlDB.ExecuteQuery(createQuery);
    }

    public void Set(UserCharacterModel[] user_character_model_list)
    {
        // Drops the table first, so after the call it holds exactly the ids in the array, and an
        // empty array clears it.
        CreateTable(true);

        foreach (UserCharacterModel userCharacterModel in user_character_model_list)
        {
            // Because character_id is the primary key and the insert is insert or replace,
            // repeated ids in the array collapse into one row.
            string query =
                "insert or replace into " + tableName +
                " (character_id) values (" + userCharacterModel.character_id + ")";

            sqlDB.ExecuteNonQuery(query);
        }
    }

    public UserCharacterModel Get(int character_id)
    {
        // When no row matches, character_id stays 0 in the returned model. Null comes back only
        // when ExecuteQuery returns no table.
        UserCharacterModel userCharacterModel = new UserCharacterModel();

        string query =
            "select * from " + tableName + " where character_id = " + character_id;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        // The primary key allows at most one matching row, so this loop runs zero or one time.
        foreach (DataRow dr in dataTable.Rows)
        {
            userCharacterModel.character_id = int.Parse(dr["character_id"].ToString());
        }
        return userCharacterModel;
    }

    public Dictionary<int, UserCharacterModel> GetAll()
    {
        Dictionary<int, UserCharacterModel> userCharacterModelDictionary =
            new Dictionary<int, UserCharacterModel>();

        string query =
            "select * from " + tableName;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            UserCharacterModel userCharacterModel = new UserCharacterModel();
            userCharacterModel.character_id = int.Parse(dr["character_id"].ToString());
            // The key and the value share the same id, and the primary key keeps the keys distinct
            // for Add.
            userCharacterModelDictionary.Add(userCharacterModel.character_id, userCharacterModel);
        }
        return userCharacterModelDictionary;
    }
}
