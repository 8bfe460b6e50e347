/*
 * Contract turning raw help text plus a variables object into a string.
 */
namespace Lanbevel.Utils.Wpf
{
    public interface IVariablesHandler
    {
        string TransformParameters(string rawHelp, object variables);
    }
}
