/*
 * Keeps the shop master table in SQLite and converts its rows to MasterShopModel. Set rewrites the
 * whole table, Get reads one item by shop_id, and GetAll returns all items keyed by shop_id. The
 * float cost_en is stored as text that is written and parsed with the invariant culture, so it
 * round-trips the same way on every device locale. Start opens sqlDB, which every other method
 * needs.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Data;

/* sqliteデータベース */

public class MasterShopModelManager : SingletonMonoBehaviour<MasterShopModelManager>
{
    private SqliteDatabase sqlDB;
    private string tableName = "master_shop";

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<MasterShopModelManager>.Instance)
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
        // sqlDB is assigned only here, so the query methods must not be called before Start.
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
            string dropQuery = "drop table if exists " + tableName;
            sqlDB.ExecuteQuery(dropQuery);
        }

        string createQuery =
            "create table if not exists " + tableName +
            "(shop_id int, amount int, cost int, cost_en text, primary key(shop_id))";
        sqlDB.ExecuteQuery(createQuery);
    }

    public void Set(MasterShopModel[] master_shop_model_list)
    {
        // Drops and recreates the table, so afterwards it matches this array exactly, and a
        // repeated shop_id keeps the last item.
        CreateTable(true);

        foreach (MasterShopModel masterShopModel in master_shop_model_list)
        {
            string query =
                "insert or replace into " + tableName +
                " (shop_id, amount, cost, cost_en) values(" +
                masterShopModel.shop_id + ", " +
                masterShopModel.amount + ", " +
                masterShopModel.cost + ", " +
                masterShopModel.cost_en.ToString(CultureInfo.InvariantCulture) + ")";

            sqlDB.ExecuteNonQuery(query);
        }
    }

    public MasterShopModel Get(int shop_id)
    {
        // When no row has this shop_id, the model is returned with every field at zero. Null is
        // returned only when ExecuteQuery gives back no table.
        MasterShopModel masterShopModel = new MasterShopModel();

        string query =
            "select * from " + tableName + " where shop_id = " + shop_id;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            masterShopModel.shop_id = int.Parse(dr["shop_id"].ToString());
            masterShopModel.amount = int.Parse(dr["amount"].ToString());
            masterShopModel.cost = int.Parse(dr["cost"].ToString());
            // Parsed with the same invariant culture used when writing, so 1.5 reads back as 1.5
            // on any locale.
            masterShopModel.cost_en = float.Parse(dr["cost_en"].ToString(), CultureInfo.InvariantCulture);
        }
        return masterShopModel;
    }

    public Dictionary<int, MasterShopModel> GetAll()
    {
        Dictionary<int, MasterShopModel> masterShopModelDictionary =
            new Dictionary<int, MasterShopModel>();

        string query =
            "select * from " + tableName;

        DataTable dataTable = sqlDB.ExecuteQuery(query);

        if (dataTable == null)
        {
            return null;
        }

        foreach (DataRow dr in dataTable.Rows)
        {
            MasterShopModel masterShopModel = new MasterShopModel();
            masterShopModel.shop_id = int.Parse(dr["shop_id"].ToString());
            masterShopModel.amount = int.Parse(dr["amount"].ToString());
            masterShopModel.cost = int.Parse(dr["cost"].ToString());
            masterShopModel.cost_en = float.Parse(dr["cost_en"].ToString(), CultureInfo.InvariantCulture);
            // shop_id is the primary key, so the keys are distinct for Add, which throws on a
            // repeat.
            masterShopModelDictionary.Add(masterShopModel.shop_id, masterShopModel);
        }
        return masterShopModelDictionary;

    }
}
