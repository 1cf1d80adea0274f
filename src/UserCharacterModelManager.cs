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
            string query1 = "drop table if exists " + tableName;
            sqlDB.ExecuteQuery(query1);
        }

        string query2 =
            "create table if not exists " + tableName +
            "(character_id int, primary key(character_id))";
        sqlDB.ExecuteQuery(query2);
    }

    public void Set(UserCharacterModel[] user_character_model_list)
    {
        CreateTable(true);

        foreach (UserCharacterModel userWordModel in user_character_model_list)
        {
            string query =
                "insert or replace into " + tableName +
                " (character_id) values (" + userWordModel.character_id + ")";

            sqlDB.ExecuteNonQuery(query);
        }
    }

    public UserCharacterModel Get(int character_id)
    {
        UserCharacterModel userCharacterModel = new UserCharacterModel();

        string query =
            "select * from " + tableName + " where character_id = " + character_id;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            userCharacterModel.character_id = int.Parse(dr["character_id"].ToString());
        }
        return userCharacterModel;
    }

    public Dictionary<int, UserCharacterModel> GetAll()
    {
        Dictionary<int, UserCharacterModel> UserCharacterModelDictionary =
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
            UserCharacterModelDictionary.Add(userCharacterModel.character_id, userCharacterModel);
        }
        return UserCharacterModelDictionary;
    }
}
