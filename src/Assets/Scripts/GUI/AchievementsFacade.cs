/*
 * Tracks every achievement node under this facade and tells listeners when achievement progress
 * changes. On the initialise message it registers itself, collects its achievement children with
 * their starting progress, and adds a relay under the root's tick relay list targeting itself. On
 * each tick message it compares current progress with the last value seen and sends update or
 * complete messages to registered neurons; AchievementNotification components also receive
 * complete messages. Save data can mark achievements complete, and completed keys can be written
 * back out as escaped XML text.
 */
using System.Collections.Generic;
using DeepThought;

public class AchievementsFacade : Neuron
{
    private const string COMPLETE_MESSAGE = "onAchievementComplete";
    private const string COMPLETE_FROM_SAVE_MESSAGE = "onAchievementCompleteFromSave";
    private const string UPDATE_MESSAGE = "onAchievementUpdate";
    private const string ACHIEVEMENT_NAME_STRING = "achievementName";

    /// <summary>
    /// The achievements list and the lastProgress map are filled together in intialise, so update
    /// can index lastProgress for every achievement.
    /// </summary>
    private List<Achievement> achievements = new List<Achievement>();
    private Dictionary<Achievement, float> lastProgress = new Dictionary<Achievement, float>();
    private List<Neuron> notificationObjects = new List<Neuron>();

    public AchievementsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
    }

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        // The base handler runs first, then the message name selects initialise or per-tick work.
        base.onMessage(messageItem, resultItem);
        switch(messageItem.getName())
        {
        case INITIALISE_STRING:
            intialise();
            break;
        case TICK_STRING:
            update();
            break;
        default:
            break;
        }
    }

    private void intialise()
    {
        Facades<AchievementsFacade>.Register(this);
        foreach (Neuron child in this)
        {
            AchievementNode node = child as AchievementNode;
            if (node != null)
            {
                achievements.Add(node.AchievementReference);
                // The starting progress is recorded here so the first tick reports only changes
                // made after initialisation, not the state already loaded.
                lastProgress[node.AchievementReference] = node.AchievementReference.Progress;
            }
        }
        var relay = Extensions.CreateNode(string.Format("{0}_relay", getName()), "relay", Facades<DeepThoughtRoot>.Instance.GetTickRelayList(), string.Empty) as Relay;
        relay.SetTarget(this);
    }

    /// <summary>
    /// Compares with exact float equality, so any change at all triggers a message. Once an
    /// achievement reaches 1 it is marked completed, its Progress stays at 1, and later ticks
    /// compare equal. The complete message therefore fires once.
    /// </summary>
    private void update()
    {
        foreach (Achievement achievement in achievements)
        {
            float progress = achievement.Progress;
            if (progress == lastProgress[achievement])
            {
                continue;
            }
            lastProgress[achievement] = progress;
            if (progress >= 1.0f)
            {
                achievement.HasCompleted = true;
                notify(COMPLETE_MESSAGE, achievement);
            }
            else
            {
                notify(UPDATE_MESSAGE, achievement);
            }
        }
    }

    private Neuron createMessage(string message, Achievement achievement)
    {
        // Builds a message node named after the message and stores the achievement's key under
        // achievementName.
        Neuron messageItem = Extensions.CreateNode(message, message, null, string.Empty);
        messageItem.VerifyProperty(ACHIEVEMENT_NAME_STRING, achievement.Key);
        return messageItem;
    }

    private void notify(string message, Achievement achievement)
    {
        Neuron messageItem = createMessage(message, achievement);
        // Listeners whose tree root no longer matches this facade's root are dropped before
        // sending.
        notificationObjects.RemoveAll(notificationObject => notificationObject.getRoot() != getRoot());
        foreach (Neuron notificationObject in notificationObjects)
        {
            notificationObject.onMessage(messageItem, null);
        }
        // Only live completions reach AchievementNotification components in the scene; completions
        // restored from a save do not.
        if (message == COMPLETE_MESSAGE)
        {
            foreach (AchievementNotification notification in UnityEngine.Object.FindObjectsOfType(typeof(AchievementNotification)))
            {
                notification.OnAchievementComplete(messageItem);
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first achievement with the key, or null.
    /// </summary>
    public Achievement GetAchievementByKey(string key)
    {
        foreach (Achievement achievement in achievements)
        {
            if (achievement.Key == key)
            {
                return achievement;
            }
        }
        return null;
    }

    public List<Achievement> GetAchievementsByCategory(string category)
    {
        List<Achievement> achievementsInCategory = new List<Achievement>();
        foreach (Achievement achievement in achievements)
        {
            if (achievement.Category == category)
            {
                achievementsInCategory.Add(achievement);
            }
        }
        return achievementsInCategory;
    }

    /// <summary>
    /// Replays the current state to the new listener before adding it. Completed achievements are
    /// sent as from-save completions and the rest as updates, so the listener starts in step with
    /// the others.
    /// </summary>
    public void RegisterNotificationObject(Neuron notificationObject)
    {
        foreach (Achievement achievement in achievements)
        {
            notificationObject.onMessage(createMessage(achievement.HasCompleted ? COMPLETE_FROM_SAVE_MESSAGE : UPDATE_MESSAGE, achievement), null);
        }
        notificationObjects.Add(notificationObject);
    }

    /// <summary>
    /// Each parsed node's name is used as an achievement key. Unknown keys and achievements already
    /// completed are skipped. Setting lastProgress to 1 stops the next tick from sending a second
    /// completion.
    /// </summary>
    public void AddSaveData(string achievementsXml, bool isFromSave)
    {
        foreach (Neuron completed in Neuron.generate(achievementsXml))
        {
            Achievement achievement = GetAchievementByKey(completed.getName());
            if (achievement == null || achievement.HasCompleted)
            {
                continue;
            }
            achievement.HasCompleted = true;
            lastProgress[achievement] = 1.0f;
            notify(isFromSave ? COMPLETE_FROM_SAVE_MESSAGE : COMPLETE_MESSAGE, achievement);
        }
    }

    /// <summary>
    /// Builds one completed element per completed achievement and then swaps the bracket and quote
    /// characters. For example, '[', ']' and '\'' turn one key K into "[achievements][completed
    /// name='K'/][/achievements]". With nothing completed the result is just the empty achievements
    /// pair.
    /// </summary>
    public string getCurrentPlayerAchievementsAsEscapedString(char openBracket, char closeBracket, char quotationMark)
    {
        string achievementsXml = "<achievements>";
        foreach (Achievement achievement in achievements)
        {
            if (achievement.HasCompleted)
            {
                achievementsXml += "<completed name=\"" + achievement.Key + "\"/>";
            }
        }
        achievementsXml += "</achievements>";
        return achievementsXml.Replace('<', openBracket).Replace('>', closeBracket).Replace('"', quotationMark);
    }
}
