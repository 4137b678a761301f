/*
 * A persistent singleton that listens to Unity's log. It sends each error or exception to the
 * tracker as a crash report with a derived error type, class and method. In cheat mode it also
 * shows the report in the error box.
 */
using UnityEngine;

public class UnityPerformanceHelper : MonoBehaviour {

	static UnityPerformanceHelper _unityPerformanceHelper = null;
	public string UPID;


	string _lastLogCondition;
	string _lastLogStackTrace;

	void Awake () {
		if (_unityPerformanceHelper != null && _unityPerformanceHelper != this) {
			Destroy (gameObject);
			return;
		}
		_unityPerformanceHelper = this;
		DontDestroyOnLoad (gameObject);
		Init ();
	}

	void Init() {

	}

	void OnEnable() {
		Application.logMessageReceived += OnLogMessageReceived;
	}

	void OnDisable() {
		Application.logMessageReceived -= OnLogMessageReceived;
	}

	void OnLogMessageReceived(string condition, string stackTrace, LogType type) {
		if (type == LogType.Error || type == LogType.Exception) {
			if (string.IsNullOrEmpty (condition) || string.IsNullOrEmpty (stackTrace))
				return;
			// Only an exact repeat of the previous report is skipped, so alternating errors are
			// each sent every time.
			if (condition != _lastLogCondition || stackTrace != _lastLogStackTrace) {
				string errorType = "null";
				string className = "null";
				string methodName = "null";



				int head = -1;
				int tail = -1;

				if (type == LogType.Error) {
					errorType = "Error";
				} else if (type == LogType.Exception) {
					// For exceptions, the text before the first colon is the type. For example,
					// NullReferenceException: Object gives NullReferenceException.
					head = condition.IndexOf (':');
					if (head != -1) {
						errorType = condition.Substring (0, head);
					} else {
						errorType = "Exception";
					}
				}

				// For logged errors, the class and method come from the line after the first
				// newline. For example, a trace starting UnityEngine.Debug:LogError(Object)
				// followed by Game:Run() gives Game and Run.
				head = stackTrace.IndexOf ("UnityEngine.Debug:");
				if (head != -1) {
					head = stackTrace.IndexOf ('\n');
					if (head != -1) {
						tail = stackTrace.IndexOf (':', head);
						if (tail != -1) {
							head++;
							className = stackTrace.Substring (head, tail - head);
							head = tail + 1;
							tail = stackTrace.IndexOf ('(', head);
							if (tail != -1) {
								methodName = stackTrace.Substring (head, tail - head);
							}
						}
					}
				} else {
					// Otherwise the text before the first period is the class, and the text from
					// there up to the next space is the method, so Game.Run () gives Game and Run.
					head = stackTrace.IndexOf ('.');
					if (head != -1) {
						className = stackTrace.Substring (0, head);
						tail = stackTrace.IndexOf (' ', head);
						if (tail != -1) {
							head++;
							methodName = stackTrace.Substring (head, tail - head);
						}
					}
				}
				string content = condition + "\n" + stackTrace;
				Tracker.Instance.TrackCrashReport (errorType, className, methodName, content);


                // Uses the ErrorBox.current set by the new instance's Awake during Instantiate, so
                // Show reaches the freshly loaded box.
                if (GameManager.Instance.IsCheat)
                {
                    if (ErrorBox.current == null)
                    {
                        var errorBox = Resources.Load<GameObject>("ErrorBox");
                        GameObject.Instantiate(errorBox);
                    }
                    ErrorBox.current.Show(content);
                }


				_lastLogCondition = condition;
				_lastLogStackTrace = stackTrace;
			}
		}
	}
		
}
