/*
 * Builds and refreshes the achievement list on its parent dock. On initialise it clones a loader
 * template once per "default" achievement, names each entry after the achievement key, stacks them
 * vertically and, for tagged achievements, merges a row of sub-achievement labels; it then
 * registers with the achievements facade. Completion and update messages later find the entry by
 * that key and rewrite its progress text, the completion icon and the sub labels. Entries must
 * exist before those messages arrive, since the handlers look them up by key.
 */
using DeepThought;
using System.Collections.Generic;
using UnityEngine;

public class AchievementUI : Neuron
{
    private GUIScreenDock _dock;
    private GUILoader _template;

    public AchievementUI(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    { }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        switch(messageItem.getName())
        {
            // Completions replayed from saved data take the same path as live ones.
            case "onAchievementCompleteFromSave":
            case "onAchievementComplete":
                OnAchievementComplete(messageItem);
                break;
            case "onAchievementUpdate":
                OnAchievementUpdate(messageItem);
                break;
            case INITIALISE_STRING:
                Initialise();
                break;
            default:
                break;
        }
    }

    private void OnAchievementComplete( Neuron messageItem )
    {
        string key = (messageItem.getChild("achievementName")).Text;
        Achievement achievement = Facades<AchievementsFacade>.Instance.GetAchievementByKey(key);
        Neuron achievementEntry = _dock.getChild(achievement.Key);
        (achievementEntry.getChild("CompletedIcon").getChild("image")).Text = "Textures/Achievements/achiunlocked";
        // Progress is a 0–1 fraction shown as a whole percent, e.g. 0.456 becomes 46%.
        float progress = Mathf.Round(achievement.Progress * 100.0f);
        (achievementEntry.getChild("AchievementProgress").getChild("textid")).Text = progress.ToString() + "%";
        if (achievement.HasTag("showSubRequirements"))
        {
            refeshSubRequirement(achievementEntry, achievement);
        }
    }

    private void OnAchievementUpdate(Neuron messageItem)
    {
        string key = (messageItem.getChild("achievementName")).Text;
        Achievement achievement = Facades<AchievementsFacade>.Instance.GetAchievementByKey(key);
        Neuron achievementEntry = _dock.getChild(achievement.Key);
        float progress = Mathf.Round(achievement.Progress * 100.0f);
        (achievementEntry.getChild("AchievementProgress").getChild("textid")).Text = progress.ToString() + "%";
        if (achievement.HasTag("showSubRequirements"))
        {
            refeshSubRequirement(achievementEntry, achievement);
        }
    }

    private void refeshSubRequirement(Neuron guiObj, Achievement achi)
    {
        foreach (AchievementRequirement req in achi.Requirements)
        {
            // Only completed requirements that point to another achievement are marked; the label
            // named by the sub-achievement key was created in Initialise, so its text changes from
            // "key[ ]" to "key[X]".
            if (req.HasCompleted)
            {
                // Requirement locations are resolved from the root of the neuron tree.
                Neuron locatedNeuron = getRoot().getNeuron(req.Location);
                if (locatedNeuron.getType() == "achievement")
                {
                    AchievementNode node = (AchievementNode)locatedNeuron;
                    string subKey = node.AchievementReference.Key;
                    (guiObj.getChild("Subs").getChild(subKey).getChild("textid")).Text = subKey + "[X]";
                }
            }
        }
    }

    private void Initialise()
    {
        // The component expects to sit directly under a GUIScreenDock that holds the
        // AchievementLoader template.
        _dock = getParent() as GUIScreenDock;
        _template = _dock.getChild("AchievementLoader") as GUILoader;
        if (Debug.isDebugBuild) Debug.Log("Initialising " + _dock.getName());
        List<Achievement> achiList = Facades<AchievementsFacade>.Instance.GetAchievementsByCategory("default");

        for (int i = 0; i < achiList.Count; i++)
        {
            // The newly loaded entry is read back from the template's Root; renaming it to the key
            // is what lets the message handlers find it.
            _template.LoadUnder(_dock);
            GUIObject newGObj = _template.Root as GUIObject;
            newGObj.setName(achiList[i].Key);
            (newGObj.getChild("AchievementName").getChild("textid")).Text = achiList[i].Key;
            // Rows stack by index with a 2-unit gap, e.g. with height 60 they sit at yoffsets 0,
            // 62, 124.
            newGObj.getChild("bounds").getChild("yoffset").Number = i * (newGObj.getChild("bounds").getChild("height").Number + 2f);

            if (achiList[i].HasTag("showSubRequirements"))
            {
                // The markup builds a hidden "Subs" container holding one left-aligned label per
                // sub-achievement.
                string subtext = "<uiobj name=\"Subs\" zdepth=\"15.0\" active=\"false\"><anchor name=\"anchor\" left=\"true\" top=\"true\" right=\"false\" bottom=\"false\" anchorModeH=\"center\" anchorModeV=\"center\"/>" +
                "<rect name=\"bounds\" xoffset=\"0\" yoffset=\"10\" width=\"502\" height=\"32\"/>";
                float offset = 0;

                foreach (AchievementRequirement req in achiList[i].Requirements)
                {
                    Neuron locatedNeuron = getRoot().getNeuron(req.Location);
                    if (locatedNeuron.getType() == "achievement")
                    {
                        AchievementNode node = (AchievementNode)locatedNeuron;
                        string subKey = node.AchievementReference.Key;
                        subtext += "<uiobj name=\"" + subKey + "\" zdepth=\"15.0\" textid=\"" + subKey + "[ ]\" textfont=\"Arial_32\" textalign=\"left\" textanchor=\"top\" textscale=\"1\"><anchor name=\"anchor\" left=\"true\" top=\"true\" right=\"false\" bottom=\"false\" anchorModeH=\"center\" anchorModeV=\"center\"/>" +
                        "<rect name=\"bounds\" xoffset=\"" + (10f + offset) + "\" yoffset=\"30\" width=\"502\" height=\"32\"/></uiobj>";
                        // Sub labels sit at xoffset 10, 210, 410 and so on.
                        offset += 200.0f;
                    }
                }
                subtext += "</uiobj>";
                newGObj.merge(subtext);
            }
        }
        // Registering comes last, after every entry exists.
        Facades<AchievementsFacade>.Instance.RegisterNotificationObject(this);
    }

}
