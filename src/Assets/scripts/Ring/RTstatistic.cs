/*
 * Pairs one response-time figure with an integer count. RingEffort reads RT from these by index,
 * and Reset sets both values back to zero.
 */
using System;

[Serializable]
public class RTstatistic
{
    public float _RT;
    public int _value;

    public RTstatistic()
    {
        _RT = 0;
        _value = 0;
    }

    public RTstatistic(float rt, int count)
    {
        _RT = rt;
        _value = count;
    }

    public float RT
    {
        get { return _RT; }
        set { this._RT = value; }
    }

    public int Value
    {
        get { return _value; }
        set { this._value = value; }
    }

    // reset all the value
    public void Reset()
    {
        _RT = 0;
        _value = 0;
    }
}
