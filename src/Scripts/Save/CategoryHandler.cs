/*
 * Tracks which names from a fixed set are switched on, stored as the string values of a
 * StatNeuron. Turning names on merges them in through a temporary CSV stat. Turning names off
 * rewrites the list without them. Reading a flag is a membership test on that list.
 */
using System.Linq;
using DeepThought;
using UnityEngine;

/*
 * 
 * Stores Categories in a CSV format.
 * 
 */
public class CategoryHandler
{
    StatNeuron _categoryRootNeuron;
    string[] _categoryNames;

    public CategoryHandler(StatNeuron categoryRootNeuron, string[] categoryNames)
    {
        _categoryRootNeuron = categoryRootNeuron;
        _categoryNames = categoryNames;
    }

    public string[] getCategories(bool doReturnOnlyAvalibleCategories = false)
    {
        if (!doReturnOnlyAvalibleCategories)
        {
            // Returns the constructor's array itself, not a copy, so changes by callers affect
            // this handler.
            return _categoryNames;
        }
        return _categoryRootNeuron.GetStringValues();
    }

    public void setBoolForCategory(string categoryName, bool newValue)
    {
        setBoolForCategories(new[] {categoryName}, new[] {newValue});
    }

    public void setBoolForCategories(string[] categoryNames, bool[] newValues)
    {
        if (categoryNames.Length != newValues.Length)
        {
            Debug.LogError("CategoryHandler: String and bool array length mismatch");
            return;
        }

        // Both arrays are sized for the worst case, and trueIndex and falseIndex count each filled
        // prefix. Example: names a, b, c with values true, false, true give trueValues a, c and
        // falseValues b.
        string []trueValues = new string[categoryNames.Length];
        string[] falseValues = new string[categoryNames.Length]; int falseIndex = 0; int trueIndex = 0;

        for (int i = 0; i < categoryNames.Length; i ++ )
        {
            if (newValues[i])
            {
                trueValues[trueIndex++] = categoryNames[i];
            }
            else
            {
                falseValues[falseIndex++] = categoryNames[i];
            }
        }


        if(trueIndex > 0)
        {
            string xmlDef = "<stat rule=\"Increment\" type=\"csv\" name=\"armour\" values=\"";
            // Only the filled prefix is joined, so unused null slots never reach the XML.
            xmlDef += string.Join(",", trueValues, 0, trueIndex) + "\"/>";
            var tempStat = Neuron.generate(xmlDef) as StatNeuron;
            _categoryRootNeuron.ModifyCSVStat(tempStat);
        }

        // False values apply after true ones, so a name passed as both in one call ends up
        // removed.
        if (falseIndex > 0)
        {
            string[] currentlyAvalibleCategories = getCategories(true);
            System.Collections.Generic.List<string> availibleCategories = new System.Collections.Generic.List<string>(currentlyAvalibleCategories.Length);

            for (int j = 0; j < currentlyAvalibleCategories.Length; j ++)
            {
                bool alreadyContained = false;
                foreach (string falseValue in falseValues)
                {
                    if (falseValue == currentlyAvalibleCategories[j])
                    {
                        alreadyContained = true;
                        break;
                    }
                }
                if (!alreadyContained)
                {
                    availibleCategories.Add(currentlyAvalibleCategories[j]);
                }
            }

            _categoryRootNeuron.SetStringValues(availibleCategories.ToArray());
        }
    }

    /// <summary>
    /// True only when the name is among the stored values; unknown names read false.
    /// </summary>
    public bool getBoolForCategory(string categoryName)
    {
        string[] availibleCategories = getCategories(true);

        foreach (string availibleCategory in availibleCategories)
        {
            if (availibleCategory == categoryName)
            {
                return true;
            }
        }

        return false;
    }
}
