/*
 * Player avatar that shows the user model's Facebook picture when one is available and a numbered
 * default avatar otherwise. SetFaceBookId stores the id and the tracking location that later
 * lookups use. FaceBookIconDownloaded is bound in Awake to the picture model property and swaps in
 * the picture when the notified value equals the stored id. _iconImgMM gets the default sprite but
 * is set inactive in both branches of SetFaceBookId.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Utils;

public class HeadIcon : MonoBehaviour
{
	[SerializeField]
	private Image _iconImgFaceBook;
	[SerializeField]
	private Image _iconImgFaceBookEmpty;
	[SerializeField]
	private Image _iconImgMM;

	// Facebook Id
	private string facebookId;
	public Text _fbIdText;
	// 当前facebook图片使用位置记录 用于统计
	private Tracker.GetFacebookPicLocation _facebookLocation;


	private void Awake()
	{
		facebookId = string.Empty;
		ModelBinder.BindProp(ModelPropKey.Picture.ToString(), FaceBookIconDownloaded);
		EventManager.RegisterEvent(UserModel.FACEBOOK_TAG_CHANGED, FaceBookTagChanged);
	}

	private void OnDestroy()
	{
		ModelBinder.UnbindProp(ModelPropKey.Picture.ToString(), FaceBookIconDownloaded);
		EventManager.UnregisterEvent(UserModel.FACEBOOK_TAG_CHANGED, FaceBookTagChanged);
	}

	public void SetFaceBookId(string facebookId, Tracker.GetFacebookPicLocation location, int avataId = 0)
	{

		if (_fbIdText != null)
		{
			_fbIdText.text = facebookId;
		}

		this.facebookId = facebookId;
		// Ids outside 1..10 fall back to 0. For example, 11 or -3 loads "Avata0".
		if (avataId <= 0 || avataId > 10) avataId = 0;
		_iconImgFaceBookEmpty.sprite = AssetUtility.CreateIconImage("Avata" + avataId);
		_iconImgMM.sprite = _iconImgFaceBookEmpty.sprite;
		_facebookLocation = location;
		// A null result means no picture is available yet, so the empty avatar stays until a
		// download notification matches this id.
		Sprite newImage = Singleton<GameManager>.Instance.User.GetPicture(facebookId, location);
		if (newImage == null)
		{
			_iconImgFaceBook.gameObject.SetActive(false);
			_iconImgFaceBookEmpty.gameObject.SetActive(true);
			_iconImgMM.gameObject.SetActive(false);
		}
		else
		{
			_iconImgFaceBook.gameObject.SetActive(true);
			_iconImgFaceBookEmpty.gameObject.SetActive(false);
			_iconImgMM.gameObject.SetActive(false);
			UpdateHeadImage(newImage);
		}
	}

	private void UpdateHeadImage(Sprite newImage)
	{
		_iconImgFaceBook.sprite = newImage;		
	}

	private void FaceBookIconDownloaded(object changeValue)
	{
		// Notifications are ignored before an id is set or while the object is inactive. A picture
		// that arrives then only appears on the next SetFaceBookId call.
		if (string.IsNullOrEmpty(facebookId) || !gameObject.activeSelf)
			return;
		var url = (string)changeValue;
		// The notified value is compared with the Facebook id itself.
		if (url == facebookId)
		{
			var existSprite = Singleton<GameManager>.Instance.User.GetPicture(facebookId, _facebookLocation);
			_iconImgFaceBookEmpty.gameObject.SetActive(false);
			_iconImgFaceBook.gameObject.SetActive(true);
			UpdateHeadImage(existSprite);
		}
	}

	private void FaceBookTagChanged()
	{
	}

}
