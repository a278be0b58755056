/*
 * On each cycle of a countdown, spawns the ball prefab at this object's position. In EditPlay it
 * spawns only when no Ball-tagged object exists and RecordSolution.create is true; in Play it
 * spawns whenever Targetyy.gameOver is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class CreationBall : MonoBehaviour {

	public GameObject ball;
	GameObject alreadyThere;
	float timeToCreate = 0.1f;
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		// Subtracting 0.1 per second from 0.1 makes each cycle last about one second, for example
		// about 60 frames at 60 fps.
		timeToCreate -= 0.1f * Time.deltaTime;
		if (timeToCreate <= 0) {
			alreadyThere = GameObject.FindGameObjectWithTag ("Ball");

			Scene currentScene = SceneManager.GetActiveScene ();
			if (currentScene.name == "EditPlay") {
				if (alreadyThere == null && RecordSolution.create == true) {
                    Instantiate(ball, gameObject.transform.position, Quaternion.identity);
				}
			} else if(currentScene.name == "Play"){
				if (Targetyy.gameOver == true) {
					Instantiate (ball, gameObject.transform.position, Quaternion.identity);
				}
			}
			timeToCreate = 0.1f;
		}
	}


}
