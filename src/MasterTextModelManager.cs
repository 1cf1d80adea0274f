/*
 * Holds localized strings in a SQLite table keyed by text_id and region, and serves them as
 * MasterTextModel. Get picks the jp or en row for the device language and substitutes a fallback
 * message when SQLite raises an error. GetAll returns the rows of every region under combined
 * keys, and Set rebuilds the table from an array. UnityIAPManager looks up its dialog messages
 * through Get, so this manager's Start must have opened sqlDB before those lookups run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Data;

/* sqliteデータベース */

public class MasterTextModelManager : SingletonMonoBehaviour<MasterTextModelManager>
{
    private SqliteDatabase sqlDB;
    private string tableName = "master_text";

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<MasterTextModelManager>.Instance)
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
        // sqlDB is assigned only here, and Get, GetAll, Set and CreateTable all depend on it.
        sqlDB = new SqliteDatabase(GameController.DBName);
    }

    // Update is called once per frame
    void Update()
    {
    }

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
            "(text_id text, region text, text text, primary key(text_id, region))";
        sqlDB.ExecuteQuery(createQuery);
    }

    public void Set(MasterTextModel[] master_text_model_list)
    {
        // Dropping the table first leaves only this array's rows, and a repeated pair of text_id
        // and region keeps the last item.
        CreateTable(true);

        foreach (MasterTextModel master_text_model in master_text_model_list)
        {
            string query =
                "insert or replace into " + tableName +
                " (text_id, region, text) values(" +
                "\"" + EscapeText(master_text_model.text_id) + "\"" + ", \"" +
                EscapeText(master_text_model.region) + "\"" + ", \"" +
                EscapeText(master_text_model.text) + "\"" + ")";

            sqlDB.ExecuteNonQuery(query);
        }
    }

    public MasterTextModel Get(string text_id)
    {
        MasterTextModel masterTextModel = new MasterTextModel();

        string query =
            "select * from " + tableName + " where text_id = \"" + EscapeText(text_id) + "\" and region = ";
        if(Application.systemLanguage == SystemLanguage.Japanese){
            query += "\"jp\"";
        }else{
            query += "\"en\"";
        }

        // Only SqliteException is caught here; any other exception propagates to the caller.
        try{
            DataTable dataTable = sqlDB.ExecuteQuery(query);

            if (dataTable == null)
            {
                return null;
            }

            // At most one row matches the key. If none matches, text stays null in the returned
            // model.
            foreach (DataRow dr in dataTable.Rows)
            {
                masterTextModel.text_id = dr["text_id"].ToString();
                masterTextModel.region = dr["region"].ToString();
                masterTextModel.text = dr["text"].ToString();
            }
        }catch(SqliteException e){
            Debug.LogError(e);
            // The empty id and region still let callers read text, which carries the fallback
            // message. Only the Japanese message appends the requested text_id.
            masterTextModel.text_id = string.Empty;
            masterTextModel.region = string.Empty;
            if(Application.systemLanguage == SystemLanguage.Japanese){
                masterTextModel.text = "予期せぬエラーが発生しました(テキストがありません)" + text_id;
            }else{
                masterTextModel.text = "An unexpected error occurred.";
            }
        }
        return masterTextModel;
    }

    public Dictionary<string, MasterTextModel> GetAll()
    {
        Dictionary<string, MasterTextModel> masterTextModelDictionary =
            new Dictionary<string, MasterTextModel>();

        string query =
            "select * from " + tableName;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            MasterTextModel masterTextModel = new MasterTextModel();
            masterTextModel.text_id = dr["text_id"].ToString();
            masterTextModel.region = dr["region"].ToString();
            masterTextModel.text = dr["text"].ToString();
            // The key joins the id and the region; for example, text_id title with region en
            // becomes title_en, so both regions of one id can coexist in the dictionary.
            masterTextModelDictionary.Add(masterTextModel.text_id + "_" + masterTextModel.region, masterTextModel);
        }
        return masterTextModelDictionary;
    }
}
