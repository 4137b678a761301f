/*
 * Shows SubRip subtitles on a UGUI Text in step with Time.time: Play parses the Subtitle string
 * and records a start time, and Update walks the parsed array in order, showing the current entry
 * once its start has passed and clearing it and moving on once its end has passed. Pause and
 * UnPause shift the start time by the paused span.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRex
{
	/// <summary>
	/// MonoBehaviour to display subtitle using UGUI.
	/// </summary>
	public class SubtitlePlayer : MonoBehaviour
	{
		#pragma warning disable
		[SerializeField, Tooltip("Text component to display subtitle.")]
		private Text _text;
		#pragma warning restore

		private float _startTime;
		private float _pauseTime;
		private Subtitle[] _subs;
		/// <summary>
		/// Update only looks at this entry, so entries are shown strictly in array order.
		/// </summary>
		private int _cur;

		private State _state = State.Stopped;

		private enum State
		{
			Playing,
			Paused,
			Stopped
		}

		public string Subtitle { get; set; }

		public void Play()
		{
			_text.text = string.Empty;
			_startTime = Time.time;
			_subs = SubRipParser.Parse(Subtitle);
			_cur = 0;
			_state = State.Playing;
		}

		public void Pause()
		{
			if (_state != State.Paused)
			{
				_pauseTime = Time.time;
			}
			_state = State.Paused;
		}

		public void UnPause()
		{
			if ( _state == State.Paused )
			{
				// Pausing at 10 s and resuming at 14 s moves the start 4 s later, so playback
				// continues where it stopped.
				_startTime += Time.time - _pauseTime;
				_state = State.Playing;
			}
		}

		public void Stop()
		{
			_state = State.Stopped;
		}

		private void Update()
		{
			if (_state == State.Playing)
			{
				var now = Time.time - _startTime;
				if (_cur < _subs.Length)
				{
					var sub = _subs[_cur];

					if (now > sub.EndTime.TotalSeconds)
					{
						_text.text = string.Empty;
						_cur++;
					}
					else
					{
						if (now > sub.StartTime.TotalSeconds)
						{
							_text.text = sub.Text;
						}
					}
				}
				else
				{
					_state = State.Stopped;
				}
			}
		}
	}
}
