using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelCompleteScript : MonoBehaviour
{
    public GameObject SaveLevelData;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GoHome());
    }
    
    /// <summary>
    /// Submits the default rating, then waits one second before returning to the menu. The Home
    /// button returns without waiting; the rating is already submitted.
    /// </summary>
    IEnumerator GoHome()
    {
        SaveLevelData.GetComponent<SaveLevelController>().SubmitRating(1, string.Empty, string.Empty, 0, 0, 0d);
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("MainMenu");
    }

    public void OnHomeButton()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void OnRetryButton()
    {
        // Reloads the Play scene without submitting a rating.
        SceneManager.LoadScene("Play");
    }
}
