/*
 * Snapshots the object this component is attached to into a LevelObjectData. saveTransform
 * identifies the object's kind from which script component it carries and records its world
 * transform; destroy drops the snapshot.
 */
using UnityEngine;

public class LevelObject : MonoBehaviour {

	public LevelObjectData levelObjectData;

   
    /// <summary>
    /// The chain stops at the first match, so an object carrying both BrainScript and ArrowScript
    /// is saved as Brain. If none match, ObjectName stays null and the type keeps its default value
    /// 0, brain.
    /// </summary>
    public void saveTransform()
	{
	
		// A new instance is made on each call, so a snapshot held elsewhere from an earlier call
		// is not changed.
		levelObjectData = new LevelObjectData ();
		if (GetComponent<BrainScript> () ) {
			levelObjectData.ObjectName = "Brain";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.brain;
		}
		else if(GetComponent<ArrowScript>() ) {
			levelObjectData.ObjectName = "Arrow";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.arrow;
		}

        else if (GetComponent<FenceScript>())
        {
            levelObjectData.ObjectName = "Fence";
            levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.fence;
        }

        else if (GetComponent<BlackBoxScript>()) {
			levelObjectData.ObjectName = "BlackBox";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.blackbox;
		}

		else if(GetComponent<BirdLineScript>() ) {
			levelObjectData.ObjectName = "BirdLine";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.birdLine;
		}
		else if(GetComponent<BirdCircleScript>() ) {
			levelObjectData.ObjectName = "BirdCircle";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.birdCircle;
		}
		else if (GetComponent<TargetScript> ()) {
			levelObjectData.ObjectName = "Target";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.target;
		}
		else if (GetComponentInChildren<Target1Script> ()) {
			levelObjectData.ObjectName = this.name ;
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.teleport1;
		}
		else if (GetComponentInChildren<Target2Script> ()) {
			levelObjectData.ObjectName = this.name   ;
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.teleport2;
		}
		else if(GetComponent<WhiteBoxScript>() ) {
			levelObjectData.ObjectName = "WhiteBox";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.whitebox;
		}
		else if(GetComponent<BlackRectScript>() ) {
			levelObjectData.ObjectName = "BlackRect";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.blackRect;
		}
		else if(GetComponent<WhiteRectScript>() ) {
			levelObjectData.ObjectName = "WhiteRect";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.whiteRect;
		}
		else if(GetComponent<WheelScript>() ) {
			levelObjectData.ObjectName = "Wheel";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.wheel;
		}
		else if(GetComponent<TriangleScript>() ) {
			levelObjectData.ObjectName = "Triangle";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.triangle;
		}
		else if(GetComponent<BallScript>() ) {
			levelObjectData.ObjectName = "Ball";
			levelObjectData.levelObjectType = LevelObjectData.LevelObjectType.ball;
		}
		

		
		
		// Position and rotation are world-space, and lossyScale is the scale seen in the world
		// after all parent scales are applied.
		levelObjectData.position = transform.position;
		levelObjectData.rotation = transform.rotation;
		levelObjectData.scale = transform.lossyScale;
		

		
	}
	/// <summary>
	/// Clears the snapshot; saveTransform builds a new one either way.
	/// </summary>
	public void destroy () {
		levelObjectData = null;
	}

}
