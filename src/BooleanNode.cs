/*
 * Holds a single Boolean as a JSON value and answers every typed getter from it: the string getter
 * gives "true" or "false", and each numeric getter gives 1 for true and 0 for false. CreateMutable
 * hands the flag to a MutableBooleanValue, while CreateImmutable builds a fresh BooleanNode with
 * the same flag, so neither copy shares state with this one. Writing goes straight to the writer's
 * Boolean overload.
 */
#region Using directives

using System;

#endregion

internal class BooleanNode : NumericValueBase, IWritable
{
    private Boolean _value;

    public BooleanNode(Boolean value)
    {
        _value = value;
    }

    #region Public and Internal Methods

    protected Boolean GetValue()
    {
        return _value;
    }

    protected void SetValue(Boolean value)
    {
        _value = value;
    }

    #endregion

    #region Overridden Methods

    protected override IMutableJsonValue CreateMutable()
    {
        return new MutableBooleanValue(_value);
    }

    protected override IJsonValue CreateImmutable()
    {
        return new BooleanNode(_value);
    }

    protected override String GetString()
    {
        if(!_value)
            return "false";

        return "true";
    }

    /// <summary>
    /// The same 1/0 mapping is repeated for every integer width, so true read as Int64 or UInt64 is
    /// also 1.
    /// </summary>
    protected override int GetInt32()
    {
        if(!_value)
            return 0;

        return 1;
    }

    protected override uint GetUInt32()
    {
        if(!_value)
            return 0;

        return 1;
    }


    protected override Int64 GetInt64()
    {
        if(!_value)
            return 0;

        return 1;
    }

    protected override UInt64 GetUInt64()
    {
        if(!_value)
            return 0;

        return 1;
    }

    protected override Single GetSingle()
    {
        if(!_value)
            return 0;

        return 1;
    }

    protected override Double GetDouble()
    {
        if(!_value)
            return 0;

        return 1;
    }

    protected override Boolean GetBoolean()
    {
        return _value;
    }

    protected override Object GetObject()
    {
        return _value;
    }

    #endregion

    void IWritable.WriteTo(IJsonWriter writer)
    {
        writer.WriteValue(_value);
    }
}
