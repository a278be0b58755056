/*
 * Unity component with one Button field and no behavior.
 */
using UnityEngine;
using Facebook;
using UnityEngine.UI;
using Facebook.MiniJSON;

public class FBInviteFriendsSample : MonoBehaviour {

	/// <summary>
	/// Public, so Unity serializes it for assignment in the Inspector.
	/// </summary>
	public Button InviteButton;

}
