/*
 * Detects goals by checking, every frame, for tagged objects whose position lies inside the bounds
 * read from this object's collider at start. Any Actor found inside is killed. If the object also
 * has a Puck, the puck's last toucher is resolved to an ally name or "Player", recorded and
 * counted in red or blue stadium statistics by this object's name, and signals are sent. Instances
 * register in the static AllGoals list so ResetAllGoals can clear every goal's score.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class Goal : MonoBehaviour {
	public SignalSender onGoalSignals;
    public List<string> goalScorers = new List<string>();
    public List<string> affectedTags;

    private string[] tagsArray;
    public int goalsScored; 
    private Bounds goalBounds;
    private List<GameObject> targets = new List<GameObject>();

    /// <summary>
    /// ResetAllGoals prunes destroyed entries from this list.
    /// </summary>
    public static List<Goal> AllGoals = new List<Goal>();

    public static void ResetAllGoals() {
        for (int i = AllGoals.Count - 1; i >= 0; --i) {
            if (AllGoals[i] == null) {
                AllGoals.RemoveAt(i);
            }
            else {
                AllGoals[i].Reset();
            }
        }
    }

    public static void ClearInstances() {
        AllGoals.Clear();
    }

    void Start () {
        // The collider is disabled once its bounds are read; polling in Update takes the place of
        // trigger events.
        goalBounds = collider.bounds;
        collider.enabled = false;
        tagsArray = affectedTags.ToArray();
        
        // Prevents the same goal from being registered twice.
        if(AllGoals.Contains(this)) {
            return;
        }
        AllGoals.Add(this);
    }
	
	void Update () {
        targets.Clear();
        PrefabSpawner.FindGameObjectsWithTags(tagsArray, ref targets);

        for (int i = targets.Count - 1; i >= 0; --i) {
            // Inactive objects are ignored; an object that stays inside and active is handled
            // again on the next frame.
            if (goalBounds.Contains(targets[i].transform.position) && targets[i].activeInHierarchy) {
                onObjectEnteredGoal(targets[i]);
            }
        }
    }

    public void Reset() {
        goalsScored = 0;
        goalScorers.Clear();
        targets.Clear();
    }

    private void onObjectEnteredGoal(GameObject objectEnteredGoal) {
        Actor actorScript = objectEnteredGoal.GetComponent<Actor>();
        Puck puckScript = objectEnteredGoal.GetComponent<Puck>();        
       
        if (actorScript != null) {
            actorScript.takeDamage(int.MaxValue);
        }

        if (puckScript == null) {
            return;
        }

        string actorNameScored = puckScript.lastTouch;

        // Armour names are first mapped to their ally's name; a name equal to the current armour
        // then becomes "Player".
        if(AllyDefinition.isArmourAllyArmour(actorNameScored)) {
            AllyDefinition armourScoredDef = AllyManager.Instance.getAllyFromArmourName(actorNameScored);
            actorNameScored = armourScoredDef.allyName;
        }

        if(Facades<PlayerDataFacade>.Instance.currentArmour == actorNameScored) {
            actorNameScored = "Player";
        }
        Debug.Log("Goal: Actor [" + actorNameScored + "] has scored in the [" + name + "]!!!");

        goalsScored++;
        goalScorers.Add(actorNameScored);

        // The name checks ignore case; a goal whose name contains neither "red" nor "blue" updates
        // no stadium statistic.
        if(name.ToLower().Contains("red")) {
            Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Stadium", "redGoalsScored").modifyStat(1f);
        }
        else if (name.ToLower().Contains("blue")) {
            Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Stadium", "blueGoalsScored").modifyStat(1f);
        }

        // A hat-trick is recorded only when the count reaches exactly 3, not on later goals; Reset
        // sets the count back to zero.
        if(goalsScored == 3) {
            if(name.ToLower().Contains("red")) {
                Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Stadium", "redHat-Tricks").modifyStat(1f);
            }
            else if (name.ToLower().Contains("blue")) {
                Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Stadium", "blueHat-Tricks").modifyStat(1f);
            }
        }

        if (onGoalSignals != null) {
            onGoalSignals.SendSignals(this);
        }
    }
}
