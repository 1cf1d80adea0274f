/*
 * Serializable data record that pairs a numeric id and a region with a word.
 */
using UnityEngine;
using System;

[Serializable]
public class MasterCPUSearchWordModel {
	public int cpu_search_word_id;
	public string region;
	public string word;
}
