using UnityEngine;

/// <summary>
/// One end of a teleport pair; otherTeleport is set by PlayObjects when the level is built.
/// </summary>
public class Teleport : MonoBehaviour {

    public GameObject otherTeleport;

    // ball teleports in either direction
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Ball")
        {
            if(PlayerData.GetInstance().IsSoundOn)
                gameObject.GetComponent<AudioSource>().Play();

            gameObject.GetComponent<Animation>().Play();
            otherTeleport.GetComponent<Animation>().Play();
            collider.transform.position = otherTeleport.transform.position;
            // Retagging the ball "Ball1" keeps the other end's trigger from sending it straight
            // back, since it arrives inside that trigger too and only takes "Ball"; the goal still
            // counts it, as it checks for both tags.
            collider.gameObject.tag = "Ball1";
        }
    }
}
