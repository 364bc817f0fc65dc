/*
 * Receives achievement-complete messages and, only in debug builds, logs the achievement name read
 * from a child node.
 */
using UnityEngine;
using DeepThought;

public class AchievementNotification:MonoBehaviour
{

    void Start()
    {
    }

    public void OnAchievementComplete(Neuron achievementMessage)
    {
        if (Debug.isDebugBuild)
            Debug.Log("Achievement "+achievementMessage.getChild("achievementName").Text+" Completed");
    }

}
