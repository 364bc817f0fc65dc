/*
 * Wraps one achievement node from the brain tree and reads its key, category, tags and completed
 * flag from named properties. Progress is 1 once the node is marked completed. Otherwise it is the
 * mean progress of the requirement children, which are rebuilt from the node's children on every
 * access.
 */
using System.Collections.Generic;
using DeepThought;

public class Achievement
{
    private const string KEY_STRING = "key";
    private const string CATEGORY_STRING = "category";
    private const string TAGS_STRING = "tags";
    private const string COMPLETED_STRING = "completed";
    private const string LOCATION_STRING = "location";

    private Neuron achievementNeuron;

    public Achievement(Neuron achievementNeuron)
    {
        this.achievementNeuron = achievementNeuron;
    }

    public string Key
    {
        get
        {
            return achievementNeuron.getText(KEY_STRING);
        }
    }

    public string Name
    {
        get
        {
            return achievementNeuron.getName();
        }
    }

    public string Category
    {
        get
        {
            return achievementNeuron.getText(CATEGORY_STRING);
        }
    }

    public bool HasTag(string tag)
    {
        // The tags text is split on commas with no trimming, so a match must be exact. For
        // example, "boss, ice" holds " ice", not "ice".
        return new List<string>(achievementNeuron.getText(TAGS_STRING).Split(',')).Contains(tag);
    }

    /// <summary>
    /// Every child that has a location child counts as a requirement. The list is rebuilt each time
    /// the property is read.
    /// </summary>
    public List<AchievementRequirement> Requirements
    {
        get
        {
            List<AchievementRequirement> requirements = new List<AchievementRequirement>();
            foreach (Neuron child in achievementNeuron)
            {
                if (child.getChild(LOCATION_STRING) != null)
                {
                    requirements.Add(new AchievementRequirement(child));
                }
            }
            return requirements;
        }
    }

    /// <summary>
    /// Averages the requirement progress values. For example, requirements at 1, 0.5 and 0 give
    /// 0.5. An achievement with no requirements stays at 0 until it is marked completed.
    /// </summary>
    public float Progress
    {
        get
        {
            if (HasCompleted)
            {
                return 1.0f;
            }
            List<AchievementRequirement> requirements = Requirements;
            if (requirements.Count == 0)
            {
                return 0.0f;
            }
            float progress = 0.0f;
            foreach (AchievementRequirement requirement in requirements)
            {
                progress += requirement.Progress;
            }
            return progress / requirements.Count;
        }
    }

    public bool HasCompleted
    {
        get
        {
            return achievementNeuron.getBoolean(COMPLETED_STRING);
        }
        set
        {
            // Writes the flag through VerifyProperty with "false" passed, then sets its Boolean
            // value.
            achievementNeuron.VerifyProperty(COMPLETED_STRING, "false").Boolean = value;
        }
    }
}
