/*
 * A brain-tree node that carries an Achievement wrapping itself, so the achievements facade can
 * find achievements among its children by type.
 */
using DeepThought;

public class AchievementNode : Neuron
{
    public Achievement AchievementReference;

    public AchievementNode(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
        AchievementReference = new Achievement(this);
    }
}
