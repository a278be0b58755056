/*
 * Initializes the Soomla Profile service when this component starts.
 */
using UnityEngine;
using Soomla.Profile;
public class SoomlaInitialization : MonoBehaviour {

	void Start () {
		SoomlaProfile.Initialize();
	}
}
