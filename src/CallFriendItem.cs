/*
 * Shows one friend slot that is either filled by Initialization or left empty. Start decides
 * which: a filled slot downloads the friend's photo. An empty slot hides its name and button,
 * disables its collider and shows the default icon.
 */
using System.Collections;
using UnityEngine;

public class CallFriendItem : MonoBehaviour
{
	public GameObject button;
	public UITexture photo;
	public UILabel nameLabel;
	public UILabel buttonLabel;

	private string userId;
	private string socialId;
	private string name;
	private string photoLink;
	private string fbRequestTitle;
	private string fbRequestMessage;
	private bool isFree = true;

	void Start()
	{
		buttonLabel.text = Lang.localeDictionary["flash:1407159700409"];
		// isFree is cleared only by Initialization, so it must run before Start for the photo to
		// load. A later call fills in the texts but starts no download.
		if (!isFree)
		{
			StartCoroutine(WaitLoad());
			return;
		}
		InitializationForEmpty();
	}

	public void Initialization(string userId, InGameFriendData inData, string title, string message)
	{
		isFree = false;
		GetComponent<Collider>().enabled = true;
		NGUITools.SetActive(nameLabel.gameObject, true);
		NGUITools.SetActive(button, true);
		this.userId = userId;
		name = inData.aka;
		nameLabel.text = name;
		socialId = inData.uid;
		photoLink = inData.photoLink;
		fbRequestTitle = title;
		fbRequestMessage = message;
	}
	
	void InitializationForEmpty()
	{
		GetComponent<Collider>().enabled = false;
		NGUITools.SetActive(nameLabel.gameObject, false);
		NGUITools.SetActive(button, false);
		UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULT);
	}
	
	IEnumerator WaitLoad()
	{
		UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DOWNLOADING);
		WWW www = new WWW(photoLink);
		yield return www;
		// A failed download shows the fallback icon instead of the texture.
		if (string.IsNullOrEmpty(www.error))
		{
			photo.mainTexture = www.texture;
		}
		else
		{
			UniversalFriendManager.instance.SetPhoto(photo, UniversalFriendManager.stateIcon.DEFAULTFBICON);
		}
	}

	public void CallFriend()
	{
		SoundManager.Instance.PlaySingle("Click");
		StartCoroutine("CallFriendCorroutine");
	}
}
