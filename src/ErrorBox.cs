/*
 * Keeps a single on-screen error panel. Awake destroys any later copy while one is registered.
 * Show fills the text and scrolls it to the top, and Hide clears the registration so a new panel
 * can be created.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ErrorBox : MonoBehaviour {
	public GameObject eventSystem;
	public ScrollRect scrollText;
	public Text textError;

	private static ErrorBox _current = null;
	public static ErrorBox current{
		get{ 
			return _current;
		}
	}

	void Awake(){
		if (_current != null) {
			Destroy (gameObject);
			return;
		}
		_current = this;
	}

	// Use this for initialization
	void Start(){
		if (EventSystem.current == null) {
			eventSystem.SetActive (true);
		}
	}

	public void Show(string error) {
		textError.text = error;
		scrollText.verticalNormalizedPosition = 1.0f;
	}

    public void Hide()
    {
        _current = null;
		Destroy (gameObject);
	}
}
