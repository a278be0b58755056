/*
 * Controls the main menu panels. Button handlers switch which tab GameObjects are active, slide
 * the circle and trending tabs between two pairs of marker Transforms with LeanTween, and load
 * scenes. A static flag makes the first Start of the session show the main menu, while later
 * Starts open the level selection when PlayerData holds a last level page. Oncreatebutton fills
 * PlayerData for a new level, with FbID or the logged-in user as creator, before opening the
 * Editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class tabs : MonoBehaviour
{

    public GameObject trendingtab;
    public GameObject circletab;
    public GameObject menutab;
    public GameObject selectiontab;
    public GameObject editortab;
    public GameObject infotab;
    public GameObject leveltab;
    public Transform initialpoint;
    public Transform finalpoint;
    public Transform inpoint;
    public Transform flpoint;

    public Button friendsbtn;
    public Button daybtn;

    public AudioSource audioSource;
    public AudioClip buttonSound;

    public Sprite unClickedButtonSprite;
    public Sprite clickedButtonSprite;

    /// <summary>
    /// Static, so it lasts across scene reloads for the whole session: only the first Start calls
    /// Onbackbutton directly.
    /// </summary>
    static bool firstTimeOnly = true;
    // Use this for initialization
    void Start()
    {
        if (firstTimeOnly)
        {
            Onbackbutton();
            firstTimeOnly = false;
        }
        else
        {
            DisplayMenu();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Onbasicbutton()
    {
        CircleTabAnimation(false);
        TrendingTabAnimation(false);
    }

    public void Ontrendingbutton()
    {
        trendingtab.SetActive(true);
        CircleTabAnimation(false);
        TrendingTabAnimation(true);
        daybtn.Select();
    }

    public void Oncirclebutton()
    {
        circletab.SetActive(true);
        CircleTabAnimation(true);
        TrendingTabAnimation(false);

        friendsbtn.Select();

    }

    /// <summary>
    /// With true, the circle tab jumps to initialpoint and slides to finalpoint over two seconds
    /// with easeOutExpo; with false, it slides from where it is back to initialpoint with
    /// easeOutBack.
    /// </summary>
    void CircleTabAnimation(bool toggle)
    {
        Vector3 target = finalpoint.position;
        LeanTweenType tweenType = LeanTweenType.easeOutExpo;

        if (toggle == true)
        {
            circletab.transform.position = initialpoint.position; 
        }
        else
        {
            target = initialpoint.position;
            tweenType = LeanTweenType.easeOutBack;
        }

        LTDescr descr = LeanTween.move(circletab, target, 2f);
        descr.setEase(tweenType);

    }

    /// <summary>
    /// Same pattern as CircleTabAnimation for the trending tab, moving between inpoint and flpoint.
    /// </summary>
    void TrendingTabAnimation(bool swap)
    {
        Vector3 target = flpoint.position;
        LeanTweenType tweenType = LeanTweenType.easeOutExpo;


        if (swap == true)
        {
            trendingtab.transform.position = inpoint.position;
        }
        else
        {
            target = inpoint.position;
            tweenType = LeanTweenType.easeOutBack;
        }

        LTDescr descr = LeanTween.move(trendingtab, target, 2f);
        descr.setEase(tweenType);
    }


    public void OnLevelsbutton()
    {
        menutab.SetActive(false);
        selectiontab.SetActive(true);
        Onbasicbutton();
        audioSource.PlayOneShot(buttonSound, 1.0f);
    }

    public void Oncreatebutton()
    {
        PlayerData.GetInstance().LastLevelPage = "Circle";
        PlayerData.GetInstance().LastLevelSubPage = "MyLevels";

        //if fb UserName is not null , then sends FB_Id as creator 
        if (PlayerData.GetInstance().FbID != string.Empty && PlayerData.GetInstance().FbID != null)
        {
            PlayerData.GetInstance().LastLevelCreator = PlayerData.GetInstance().FbID;
        }
        else
        {
            PlayerData.GetInstance().LastLevelCreator = PlayerData.GetInstance().LoggedInUser;
        }

        //assigning DisplayName
        PlayerData.GetInstance().LastLevelDisplayName = PlayerData.GetInstance().LoggedInUser;

        // An empty name marks a new level; PlayObjects skips its EditPlay delete when the name is
        // empty.
        PlayerData.GetInstance().LastLevelName = string.Empty;
        SceneManager.LoadScene("Editor");
    }

    public void Onbackbutton()
    {
        menutab.SetActive(true);
        editortab.SetActive(false);
        leveltab.SetActive(false);
        audioSource.PlayOneShot(buttonSound, 1.0f);
    }

    public void OnInfobutton()
    {
        infotab.SetActive(true);
        leveltab.SetActive(false);
    }

    public void OnLVbutton()
    {
        Loadlevel(0);
    }

    public void Loadlevel(int LevelNo)
    {
        // Loads by build index; OnLVbutton passes 0, the first scene in the build list.
        SceneManager.LoadScene(LevelNo);
    }

    private void DisplayMenu()
    {
        // A null or empty LastLevelPage opens the main menu; any other value, such as the Circle
        // set by Oncreatebutton, opens the level selection.
        if (PlayerData.GetInstance().LastLevelPage == string.Empty || PlayerData.GetInstance().LastLevelPage == null)
        {
            Onbackbutton();
        }
        else
        {
            OnLevelsbutton();
        }
    }
}
