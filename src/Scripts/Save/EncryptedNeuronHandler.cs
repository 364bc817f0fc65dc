/*
 * Stores a bool, int, float or string as the text data of an EncryptedNeuron, writing with
 * ToString and reading with TryParse. The safe* properties only forward to the get and set
 * methods. One constructor builds a new neuron from XML with the value as its data attribute; the
 * other wraps an existing neuron.
 */
using DeepThought;

public class EncryptedNeuronHandler
{
    EncryptedNeuron _encryptedNeuron;

    public EncryptedNeuronHandler(string value)
    {
        string xmlDef = string.Format("<EncryptedNeuron name=\"AES\" data=\"{0}\"/>", value);

        _encryptedNeuron = Neuron.generate(xmlDef) as EncryptedNeuron;
    }

    public EncryptedNeuronHandler(EncryptedNeuron encryptedNeuron)
    {
        _encryptedNeuron = encryptedNeuron;
    }

    #region safe property getter/setters
    public bool safeBool
    {
        get { return getBool(); }
        set { setBool(value); }
    }
    public int safeInt
    {
        get { return getInt(); }
        set { setInt(value); }
    }
    public float safeFloat
    {
        get { return getFloat(); }
        set { setFloat(value); }
    }
    public string safeString
    {
        get { return getString(); }
        set { setString(value); }
    }
    #endregion 
    #region direct setters/getters
    /// <summary>
    /// TryParse leaves false, 0 or 0f in the out value when the text does not parse, so empty or
    /// unparsable data reads as that default instead of throwing.
    /// </summary>
    public bool getBool()
    {
        bool value = false;
        bool.TryParse(_encryptedNeuron.getData(), out value);
        return value;
    }

    public int getInt()
    {
        int value = 0;
        int.TryParse(_encryptedNeuron.getData(), out value);
        return value;
    }

    public float getFloat()
    {
        float value = 0;
        float.TryParse(_encryptedNeuron.getData(), out value);
        return value;
    }

    public string getString()
    {
        return _encryptedNeuron.getData();
    }

    public void setBool(bool newValue)
    {
        _encryptedNeuron.setData(newValue.ToString());
    }

    public void setInt(int newValue)
    {
        _encryptedNeuron.setData(newValue.ToString());
    }

    public void setFloat(float newValue)
    {
        _encryptedNeuron.setData(newValue.ToString());
    }

    
    public void setString(string newValue)
    {
        _encryptedNeuron.setData(newValue);
    }
    #endregion
}
