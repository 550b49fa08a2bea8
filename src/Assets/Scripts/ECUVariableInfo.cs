/*
 * Plain record for one ECU variable: its name, its unit, whether it is a boolean, and its raw
 * value range as unsigned 16-bit bounds, all set by the constructor.
 */
using UnityEngine;

public class ECUVariableInfo
{
    public string name;
    public string variableUnit;

    public bool variableIsBool;
    public ushort minValue;
    public ushort maxValue;

    public ECUVariableInfo(string _name, string _variableUnit, bool _variableIsBool, ushort _minValue, ushort _maxValue)
    {
        this.name = _name;
        this.variableUnit = _variableUnit;
        this.variableIsBool = _variableIsBool;
        this.minValue = _minValue;
        this.maxValue = _maxValue;
    }
}
