/*
 * A serializable record of one saved level object: its name, its type code and its world
 * transform. The explicit enum numbers keep each type's stored value fixed.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelObjectData {
	
	public enum LevelObjectType {		// Object Types that are to be saved
		
		
		brain=0 ,
		target =1 ,
		teleport1=2 ,
		teleport2=3 ,
		birdLine=4 ,
		birdCircle=5 ,
		teleport=6 ,
		arrow=7 ,
		blackbox=8 ,
		whitebox=9 ,
		wheel=10,
		blackRect=11,
		whiteRect=12,
		triangle=13,
		ball=14,
        fence=15

	}
	public string ObjectName ;
	public LevelObjectType levelObjectType ;
	
	 //Transform
	public Vector3 position ;
	public Quaternion rotation ;
	public Vector3 scale ;
	
	
	
	
}
