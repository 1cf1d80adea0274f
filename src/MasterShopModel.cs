/*
 * Serializable shop item record holding an id, an amount, an integer cost and a float cost.
 */
using UnityEngine;
using System;

/* sqliteデータベース */
[System.Serializable]
public class MasterShopModel {
	public int shop_id;
	public int amount;
	public int cost;
	public float cost_en;
}
