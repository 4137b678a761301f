/*
 * Plays camera shakes from inspector presets. StartShake records the main camera's position and
 * orthographic size, then copies one preset's curves and offsets into fields. Update then moves
 * and zooms the camera by evaluating those curves at the elapsed time until the longest curve
 * ends, and restores both recorded values. While a shake is running, further StartShake calls
 * return at once, and Current holds the component whose Start ran last.
 */
using UnityEngine;

[System.Serializable]
public class CameraShakeData {
		public string name;
		public AnimationCurve animX;
		public AnimationCurve animY;
		public AnimationCurve CameraSize;
		//最大偏移量
		public float distanceX = 0;

		public float distanceY = 0;

		//最大Size偏移量
		public float sizeOffset = 0;
}
public class CameraShake : MonoBehaviour {
		Transform ThisTransform;
		float ShakeTime;//震动总时间
		float distanceX;
		float distanceY;
		float sizeOffset;		
		public static CameraShake Current;

		[SerializeField]
		public CameraShakeData[] Shakes;

		Camera _mainCamera;

		AnimationCurve animX;
		AnimationCurve animY;
		AnimationCurve CameraSize;		

		bool isShaking;//表示是否震动//默认false
		Vector3 originalPos;//摄像机的原始坐标
		float startTime;	
		float originalSize;

		public int TestIndex;
		void Start () {
				Current = this;
		}
		
		// Update is called once per frame
		void Update () {
				if (!isShaking)
						return;

				// Example: animX gives 0.5 at 0.1 seconds and distanceX is 0.2, so the camera sits
				// 0.1 to the right of its start.
				if ((startTime + ShakeTime) >= Time.time) {
						float X = originalPos.x + animX.Evaluate (Time.time - startTime) * distanceX;
						float Y = originalPos.y + animY.Evaluate (Time.time - startTime) * distanceY;

						_mainCamera.transform.localPosition = new Vector3(X, Y, originalPos.z);					

						_mainCamera.orthographicSize = originalSize + CameraSize.Evaluate (Time.time - startTime) * sizeOffset;
				} else {
						isShaking = false;
						ThisTransform.localPosition = originalPos;
						_mainCamera.orthographicSize = originalSize;
				}

		}

		public void StartShake(int index = 0)
		{
				if(isShaking)
						return;
				_mainCamera = Camera.main;
				ThisTransform = _mainCamera.GetComponent<Transform>();
				


				if(Shakes==null)
						return;
				if(index >= Shakes.Length)
						return;
				startTime = Time.time;
				
				originalPos = ThisTransform.localPosition;
				originalSize = _mainCamera.orthographicSize;
				
				CameraShakeData data = Shakes[index];
				animX = data.animX;
				animY = data.animY;
				CameraSize = data.CameraSize;

				// Must come after the curve fields are assigned above, because GetMaxDuration
				// reads them; the shake lasts as long as its longest curve.
				ShakeTime = GetMaxDuration();
				distanceX = data.distanceX;
				distanceY = data.distanceY;			
				sizeOffset = data.sizeOffset;
				
				isShaking = true;
		}

		public float GetMaxDuration()
		{
				float maxTime = 0;
				maxTime = Mathf.Max(maxTime, GetDuration(animX));
				maxTime = Mathf.Max(maxTime, GetDuration(animY));
				maxTime = Mathf.Max(maxTime, GetDuration(CameraSize));
				return maxTime;
		}

		/// <summary>
		/// Returns the time of the latest key, or 0 for a curve with no keys.
		/// </summary>
		public float GetDuration(AnimationCurve ac)
		{
				float maxTime = 0;
				for(int i=0, imax=ac.length; i<imax; ++i)
				{
						maxTime = Mathf.Max(maxTime, ac.keys[i].time);
				}
				return maxTime;
		}
		
		void TestShake(){
					StartShake (TestIndex);
		}

}
