/*
 * Serializable localized text entry holding a text id, a region and the text itself.
 */
using System;

[Serializable]
public class MasterTextModel {
	public string text_id;
	public string region;
	public string text;
}
