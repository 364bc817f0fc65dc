/*
 * Measures one achievement requirement by looking up the node named by its location text, starting
 * from the tree root.
 */
using DeepThought;
using UnityEngine;

public class AchievementRequirement
{
    private const string LOCATION_STRING = "location";
    private const string TARGET_STRING = "target";

    private Neuron requirementNeuron;

    public AchievementRequirement(Neuron requirementNeuron)
    {
        this.requirementNeuron = requirementNeuron;
    }

    public string Location
    {
        get
        {
            return requirementNeuron.getText(LOCATION_STRING);
        }
    }

    /// <summary>
    /// A missing location gives 0. If the location is another achievement node, the result is 1
    /// when that achievement is completed and 0 otherwise. Any other node gives its number divided
    /// by the target, clamped to 0..1. For example, 3 of a target 4 gives 0.75, and 6 of 4 gives 1.
    /// </summary>
    public float Progress
    {
        get
        {
            Neuron located = requirementNeuron.getRoot().tryGetNeuron(Location);
            if (located == null)
            {
                return 0.0f;
            }
            AchievementNode node = located as AchievementNode;
            if (node != null)
            {
                return node.AchievementReference.HasCompleted ? 1.0f : 0.0f;
            }
            return Mathf.Clamp01(located.Number / requirementNeuron.VerifyProperty(TARGET_STRING, "1").Number);
        }
    }

    public bool HasCompleted
    {
        get
        {
            // True only at full progress, so a partly met numeric requirement is not complete.
            return Progress >= 1.0f;
        }
    }
}
