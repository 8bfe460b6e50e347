namespace Lanbevel.Utils.Log.ParameterMapping
{
    /// <summary>
    /// Maps the value of a translation parameter to its new value.
    /// </summary>
    public interface IParameterMapping
    {
        string MapValue(string parameterValue);
    }
}
