using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// A user tile in the Circle lists (friends, following, suggested), made from UserTemplate.
/// </summary>
public class UserProfileSample : MonoBehaviour
{
    public Text UserCreatorName;
    public Text UserDisplayName;
    public Text Suggested;
    public Text NumberOfLevels;
    public Button InfoButton;
    public Image ProfilePic;

    /// <summary>
    /// Loads the picture at url into ProfilePic. The image stays blank when the address is empty
    /// or can't be read.
    /// </summary>
    public void GetProfileImage(string url)
    {
        ProfilePic.sprite = null;
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        StartCoroutine(LoadProfileImage(url));
    }

    IEnumerator LoadProfileImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            ProfilePic.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
