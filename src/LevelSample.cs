/*
 * Builds a level entry's miniature preview. CreateImage starts a coroutine that waits one frame
 * and then reads the creator and level name already shown in the Creator and LevelName texts. It
 * queries the local SQLite table LEVEL_DETAILS for that pair and places one image inside
 * LevelImage for each row whose object name it recognises. Level positions and sprite sizes are
 * scaled so that 6 level units span the preview's width and 8.4 units span its height. LockLevel
 * only toggles the locked overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelSample : MonoBehaviour
{
    public Button LevelButton;
    public Button InfoButton;
    public GameObject Content;
    public Text LevelName;
    public Text Creator;
    public Text DisplayName;
    public Image Played;
    public Text Difficulty;
    public Text Likes;
    public Text NumberOfPlays;
    public Text Ratings;
    public Text Type;
    public Text Status;
    public Text Rank;
    public Image LevelImage;
    public Image LikesImage;
    public Image RatingImage;
    public Image ProfilePic;
    public Image LevelBG;
    public GameObject LockedPanel;
    public Button Lock;
    /// <summary>
    /// Cloned once per shown object, so it must carry both an Image and a RectTransform.
    /// </summary>
    [SerializeField]
    private GameObject ImageTemplate;
    [SerializeField]
    private Sprite Brain;
    [SerializeField]
    private Sprite Target;
    [SerializeField]
    private Sprite WhiteBox;
    [SerializeField]
    private Sprite BirdCircle;
    [SerializeField]
    private Sprite BirdLine;
    [SerializeField]
    private Sprite BlackBox;
    [SerializeField]
    private Sprite Arrow;
    [SerializeField]
    private Sprite Fence;
    [SerializeField]
    private Sprite Teleport;
    [SerializeField]
    private Sprite Triangle;
    [SerializeField]
    private Sprite Circle;
    [SerializeField]
    private Sprite Wheel;
    [SerializeField]
    private Sprite BlackRect;
    [SerializeField]
    private Sprite WhiteRect;
    /// <summary>
    /// A new connection to config.db is made on every populateImageDetails run.
    /// </summary>
    private SqliteDatabase sqlDB;
    private float height;
    private float width;

    /// <summary>
    /// The texts are read only after the coroutine's one-frame wait, so values set in the same
    /// frame as this call are still picked up.
    /// </summary>
    public void CreateImage()
    {

        StartCoroutine(populateImageDetails());


    }

    /// <summary>
    /// Passing true shows the locked panel over the entry; passing false hides it.
    /// </summary>
    public void LockLevel(bool value)
    {

        LockedPanel.gameObject.SetActive(value);
    }

    IEnumerator LoadGame(){
        yield return null;
    }

    /// <summary>
    /// Doubles each single quote so the value stays inside its quoted SQL literal. For example,
    /// it's becomes it''s. Null is returned unchanged.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? value : value.Replace("'", "''");
    }

    IEnumerator populateImageDetails()
    {
        // The texts and the rect size below are read only after this wait, so changes made in the
        // calling frame are seen.
        yield return null;
        string levelCreator = string.Empty;
        string levelName = LevelName.text;

        levelCreator = Creator.text;

        height = LevelImage.GetComponent<RectTransform>().rect.height;
        width = LevelImage.GetComponent<RectTransform>().rect.width;
        // Example: for a 300 by 420 preview, both multipliers are 50, so a level position of (2,
        // -3) lands at (100, -150) from the anchor.
        float XMultiplier = width / 6f;
        float YMultiplier = height / 8.4f;

        bool showObject = true;


        sqlDB = new SqliteDatabase("config.db");

        string query = "SELECT * FROM LEVEL_DETAILS " +
                       "WHERE " +
                       "  CREATOR = '" + EscapeSql(levelCreator) + "'" +
                       "   and " +
                       "NAME = '" + EscapeSql(levelName) + "'";

        // Each row describes one object in the level. With no rows, the preview stays empty.
        DataTable data = sqlDB.ExecuteQuery(query);

        foreach (DataRow row in data.Rows)
        {
            Sprite objectSprite = null;
            // Reset for each row, so an unrecognised name hides only its own row.
            showObject = true;
            if (row["Object_Name"].ToString() == "Brain")
            {
                objectSprite = Brain;
            }
            else if (row["Object_Name"].ToString() == "Target")
            {
                objectSprite = Target;
            }
            else if (row["Object_Name"].ToString() == "WhiteBox")
            {
                objectSprite = WhiteBox;
            }
            else if (row["Object_Name"].ToString() == "BirdCircle")
            {
                objectSprite = BirdCircle;
            }
            else if (row["Object_Name"].ToString() == "BirdLine")
            {
                objectSprite = BirdLine;
            }
            else if (row["Object_Name"].ToString() == "BlackBox")
            {
                objectSprite = BlackBox;
            }
            else if (row["Object_Name"].ToString() == "Arrow")
            {
                objectSprite = Arrow;
            }
            else if (row["Object_Name"].ToString() == "Fence")
            {
                objectSprite = Fence;
            }
            else if (row["Object_Name"].ToString() == "Wheel")
            {
                objectSprite = Wheel;
            }
            else if (row["Object_Name"].ToString() == "Triangle")
            {
                objectSprite = Triangle;
            }
            else if (row["Object_Name"].ToString() == "Ball")
            {
                // Rows named "Ball" use the Circle sprite.
                objectSprite = Circle;
            }
            else if (row["Object_Name"].ToString() == "BlackRect")
            {
                objectSprite = BlackRect;
            }
            else if (row["Object_Name"].ToString() == "WhiteRect")
            {
                objectSprite = WhiteRect;
            }
            else if (row["Object_Name"].ToString().Contains("Teleport"))
            {
                objectSprite = Teleport;
            }
            else {
                // Unrecognised names produce no image at all.
                showObject = false;
            }

            if (showObject)
            {
                GameObject imageOfGameObject = Instantiate(ImageTemplate);
                imageOfGameObject.name = row["Object_Name"].ToString();
                imageOfGameObject.GetComponent<Image>().sprite = objectSprite;

                RectTransform rt = imageOfGameObject.GetComponent<RectTransform>();
                // Parenting to LevelImage makes anchoredPosition relative to the preview rather
                // than the canvas.
                rt.SetParent(LevelImage.GetComponent<RectTransform>());
                // A sprite's world-unit bounds are scaled by the same multipliers as positions.
                // For example, a 1 by 1 unit sprite in a 300 by 420 preview becomes 50 by 50.
                float imageWidth = imageOfGameObject.GetComponent<Image>().sprite.bounds.size.x * XMultiplier;
                float imageHeight = imageOfGameObject.GetComponent<Image>().sprite.bounds.size.y * YMultiplier;
                rt.sizeDelta = new Vector2(imageWidth, imageHeight);


                // float.Parse uses the current culture and throws on non-numeric text, which ends
                // the coroutine before any later rows are placed.
                rt.localScale = new Vector3(float.Parse(row["ScaleX"].ToString()),
                                            float.Parse(row["ScaleY"].ToString()),
                                            float.Parse(row["ScaleZ"].ToString()));
                // This sets the world rotation, not the local rotation relative to LevelImage.
                rt.rotation = Quaternion.Euler(new Vector3(float.Parse(row["RotationX"].ToString()),
                                             float.Parse(row["RotationY"].ToString()),
                                             float.Parse(row["RotationZ"].ToString())));

                float positionX = float.Parse(row["PositionX"].ToString()) * XMultiplier;
                float positionY = float.Parse(row["PositionY"].ToString()) * YMultiplier;

                rt.anchoredPosition = new Vector2(positionX, positionY);
            }
        }
    }

}
