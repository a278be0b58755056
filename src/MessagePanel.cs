using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// A message popup. Callers set Message.text, show the panel and call flashMessage to say whether
/// it hides itself again or stays up until the player closes it.
/// </summary>
public class MessagePanel : MonoBehaviour {

	public Text Message;

	/// <summary>
	/// true hides the panel again after two seconds; false leaves it up. A new call replaces the
	/// wait of an earlier one.
	/// </summary>
	public void flashMessage(bool autoHide)
	{
		StopAllCoroutines();
		if(autoHide)
		{
			StartCoroutine(HideAfterWait());
		}
	}

	IEnumerator HideAfterWait()
	{
		yield return new WaitForSeconds(2f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Called by the panel's close button.
	/// </summary>
	public void OnClose()
	{
		gameObject.SetActive(false);
	}
}
