/*
 * Fills the attached popup list with Localization's known languages, selects the current language,
 * and sets Localization.language whenever the popup's choice changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;
	bool mStarted = false;

	void Awake () 
	{
		mList = GetComponent<UIPopupList>();
	}

	void Start ()
	{
		mStarted = true;
		Refresh();
		EventDelegate.Add(mList.onChange, () => Localization.language = UIPopupList.current.value);
	}

	/// <summary>
	/// Skips the first enable, because Start does that refresh itself once the component has
	/// started.
	/// </summary>
	void OnEnable () { if (mStarted) Refresh(); }

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i) mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
	}

	void OnLocalize () { Refresh(); }
}
