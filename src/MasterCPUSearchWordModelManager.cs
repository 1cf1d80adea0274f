/*
 * Keeps a SQLite table of words keyed by a numeric id, each tagged with a region, and converts its
 * rows to and from MasterCPUSearchWordModel. Set replaces the whole table from an array. Get reads
 * one row by id, and GetAll reads every row for the region chosen from the device language. All
 * queries go through sqlDB, which Start opens, so the component must have started before any of
 * these methods is called. Awake keeps one instance and lets it persist across scene loads.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Data;

/* sqliteデータベース */

public class MasterCPUSearchWordModelManager : SingletonMonoBehaviour<MasterCPUSearchWordModelManager>
{
    private SqliteDatabase sqlDB;
    private string tableName = "master_cpu_search_word";

    /// <summary>
    /// Any instance other than the one Instance returns destroys its own GameObject, and the kept
    /// one is marked to survive scene loads.
    /// </summary>
    public void Awake()
    {
        if (this != SingletonMonoBehaviour<MasterCPUSearchWordModelManager>.Instance)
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
        // sqlDB is assigned only here, so any query method called before Start finds it null.
        sqlDB = new SqliteDatabase(GameController.DBName);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Doubles each double quote so a value can sit inside the double-quoted literals the queries
    /// build; for example, say "hi" becomes say ""hi"". Null stays null and then concatenates into
    /// the query as nothing.
    /// </summary>
    private static string EscapeText(string value)
    {
        return value == null ? null : value.Replace("\"", "\"\"");
    }

    public void CreateTable(bool drop = true)
    {
        // With drop true, the old table and all its rows are removed first. With drop false, an
        // existing table is kept as it is, because the create uses if not exists.
        if (drop)
        {
            string dropQuery = "drop table if exists " + tableName;
            sqlDB.ExecuteQuery(dropQuery);
        }

        string createQuery =
            "create table if not exists " + tableName +
            "(cpu_search_word_id int, region text, word text, primary key(cpu_search_word_id))";
        sqlDB.ExecuteQuery(createQuery);
    }

    public void Set(MasterCPUSearchWordModel[] master_cpu_search_word_model_list)
    {
        // Always drops and recreates the table, so afterwards it holds only the rows from this
        // array, and an empty array leaves it empty.
        CreateTable(true);

        foreach (MasterCPUSearchWordModel item in master_cpu_search_word_model_list)
        {
            // Because cpu_search_word_id is the primary key and the insert is insert or replace, a
            // repeated id keeps only the last item. For example, two items with id 4 leave one row
            // holding the second item's region and word.
            string query =
                "insert or replace into " + tableName +
                " (cpu_search_word_id, region, word) values(" +
                item.cpu_search_word_id + ", \"" +
                EscapeText(item.region) + "\", \"" +
                EscapeText(item.word) + "\")";
            sqlDB.ExecuteNonQuery(query);
        }
    }

    public MasterCPUSearchWordModel Get(int cpu_search_word_id)
    {
        // If no row matches, this model is still returned, with id 0 and null region and word.
        // Null is returned only when ExecuteQuery gives back no table.
        MasterCPUSearchWordModel masterCPUSearchWordModel = new MasterCPUSearchWordModel();

        string query =
            "select * from " + tableName + " where cpu_search_word_id = " + cpu_search_word_id;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        // The primary key allows at most one matching row, so this loop runs zero or one time.
        foreach (DataRow dr in dataTable.Rows)
        {
            masterCPUSearchWordModel.cpu_search_word_id = int.Parse(dr["cpu_search_word_id"].ToString());
            masterCPUSearchWordModel.region = dr["region"].ToString();
            masterCPUSearchWordModel.word = dr["word"].ToString();
        }
        return masterCPUSearchWordModel;
    }

    public Dictionary<int, MasterCPUSearchWordModel> GetAll()
    {
        Dictionary<int, MasterCPUSearchWordModel> masterCPUSearchWordModelDictionary =
            new Dictionary<int, MasterCPUSearchWordModel>();

        string query =
            "select * from " + tableName + " where region = ";
        // A Japanese device language selects the jp rows, and every other language falls back to
        // en.
        if(Application.systemLanguage == SystemLanguage.Japanese){
            query += "\"jp\"";
        }else{
            query += "\"en\"";
        }

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            MasterCPUSearchWordModel masterCPUSearchWordModel = new MasterCPUSearchWordModel();
            masterCPUSearchWordModel.cpu_search_word_id = int.Parse(dr["cpu_search_word_id"].ToString());
            masterCPUSearchWordModel.region = dr["region"].ToString();
            masterCPUSearchWordModel.word = dr["word"].ToString();
            // Add throws on a repeated key, and the primary key on cpu_search_word_id keeps the
            // ids from the table distinct.
            masterCPUSearchWordModelDictionary.Add(masterCPUSearchWordModel.cpu_search_word_id, masterCPUSearchWordModel);
        }
        return masterCPUSearchWordModelDictionary;
    }
}
