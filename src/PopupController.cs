/*
 * Hooks the exit button's click to play the exit animation on this object, then deactivates the
 * object once that animation finishes.
 */
using UnityEngine;

public class PopupController : MonoBehaviour {
	public Transform exitButton;
	public string exitAnimationName;

	// Use this for initialization
	void Start () 
	{
		var listener = exitButton.GetComponent<UIEventListener>();
		if (listener == null) {
			// Adds a listener when the button has none, so that onClick has something to attach
			// to.
			listener = exitButton.gameObject.AddComponent<UIEventListener>();
		}
		listener.onClick = OnExit;
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnExit(GameObject obj)
	{		
		var ae = GetComponent<AnimationEntity>();
		if(ae == null)
		{
			ae = gameObject.AddComponent<AnimationEntity>();
		}

		AnimationEntity.OnAnimationFinishDelegate del = (animationEntity) => {
            gameObject.SetActive(false);
        };

        ae.Play(exitAnimationName, del, true);
	}
}
