using UnityEngine;
using System.Collections.Generic;

//Use to store objects + their distance in the list
public class GameObjectAndDistance {
	//The Object in question
	public GameObject origin;
	public GameObject objectInQuestion;
	private Actor actorScript;
	/// <summary>
	/// -1 only until the constructor runs; it always overwrites it with a value of zero or more.
	/// </summary>
	public float squareDistanceToObject = -1;
	
	//Constructor
	public GameObjectAndDistance (GameObject objectInQuestion, GameObject origin ){
		this.origin = origin;
		this.objectInQuestion = objectInQuestion;
		
		//Some actors put the projectiles near the core (x,y,z) so use that position instead
		Actor originActor = origin.GetComponent<Actor>();
		Actor targetActor = objectInQuestion.GetComponent<Actor>();
		// Actors with a coreTransform are measured from that point instead of their root
		// transform, on both ends.
		Vector3 positionA = originActor == null || originActor.coreTransform == null ? origin.transform.position : originActor.coreTransform.position;
		Vector3 positionB = targetActor == null || targetActor.coreTransform == null ? objectInQuestion.transform.position : targetActor.coreTransform.position;
		
		// Only x and z count and the result stays squared, so no square root is taken: 3 apart in
		// x and 4 in z gives 25.
		float xDistance = positionA.x - positionB.x;
		float zDistance = positionA.z - positionB.z;
		squareDistanceToObject = (xDistance * xDistance) + (zDistance * zDistance);
	}
}


public class SortList
{
	/// <summary>
	/// isAcending true puts the nearest first; false puts the farthest first.
	/// </summary>
	public static List<GameObjectAndDistance> SortListByDistance(List<GameObject> listToSort, GameObject origin, bool isAcending)
	{
		List<GameObjectAndDistance> gameObjectDistances = new List<GameObjectAndDistance>();
		
		// The input is read backwards, so items start in reverse order; the bubble sort only swaps
		// on strict inequality, so equal distances keep that reversed order.
		for(int i = listToSort.Count - 1; 0 <= i; i--) {
			
			GameObjectAndDistance itemToAdd = new GameObjectAndDistance(listToSort[i], origin);
			gameObjectDistances.Add(itemToAdd);
		}
		
		bool isSortedAcending = true;
		//Sort by distance with a very basic bubble sort
		do {
			// Passes repeat until one makes no swap; an empty or one-item list ends after a single
			// pass.
			isSortedAcending = true;
			for (int i = 0; i < gameObjectDistances.Count - 1; i++) {

				//Sort (Acesending order)
				if ((isAcending && gameObjectDistances[i].squareDistanceToObject > gameObjectDistances[i + 1].squareDistanceToObject)
					|| (!isAcending && gameObjectDistances[i].squareDistanceToObject < gameObjectDistances[i + 1].squareDistanceToObject) ) {
					
					GameObjectAndDistance temp = gameObjectDistances[i];
					gameObjectDistances[i] = gameObjectDistances[i + 1];
					gameObjectDistances[i + 1] = temp;
					//Not sorted
					isSortedAcending = false;
				}
				
			}
		} while (!isSortedAcending);
		
		return gameObjectDistances;
	}
	
	//Finds entrys below or exactly the specified range
	public static List<GameObjectAndDistance> GetTargetsInRange(List<GameObject> listToSort, GameObject origin, float range)
	{
		// Squared comparison avoids a root: range 5 admits squared distances up to 25, including
		// exactly 5.
		float squareRange = range * range;
		List<GameObjectAndDistance> result = new List<GameObjectAndDistance>();
		
		// The result is unsorted and in reverse input order.
		for(int i = listToSort.Count - 1; 0 <= i; i--) {
			GameObjectAndDistance itemToTest = new GameObjectAndDistance(listToSort[i], origin);
			
			//If matches rnage add it
			if(itemToTest.squareDistanceToObject <= squareRange) {
				result.Add(itemToTest);
			}
		}
		
		return result;
	}
	
	
	//Finds entrys below or exactly the specified range
	public static List<GameObjectAndDistance> GetTargetsInRangeSorted(List<GameObject> listToSort, GameObject origin, float range, bool isAcending)
	{
		float squareRange = range * range;
		List<GameObjectAndDistance> result = new List<GameObjectAndDistance>();
		
		for(int i = listToSort.Count - 1; 0 <= i; i--) {
			GameObjectAndDistance itemToTest = new GameObjectAndDistance(listToSort[i], origin);
			
			//If matches rnage add it
			if(itemToTest.squareDistanceToObject <= squareRange) {
				result.Add(itemToTest);
			}
		}
	
		// Lists of 0 or 1 items are already in order.
		if(result.Count > 1) // dont sort if < 2 items in list
		{
		bool isSortedAcending = true;
		//Sort by distance with a very basic bubble sort
		do {
			isSortedAcending = true;
			for (int i = 0; i < result.Count - 1; i++) {

				//Sort (Acesending order)
				if ((isAcending && result[i].squareDistanceToObject > result[i + 1].squareDistanceToObject)
					|| (!isAcending && result[i].squareDistanceToObject < result[i + 1].squareDistanceToObject)) {
					GameObjectAndDistance temp = result[i];
					result[i] = result[i + 1];
					result[i + 1] = temp;
					//Not sorted
					isSortedAcending = false;
				}
				
			}
		} while (!isSortedAcending);
		}
		
		return result;
	}
}
