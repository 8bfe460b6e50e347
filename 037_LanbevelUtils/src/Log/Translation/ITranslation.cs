namespace Lanbevel.Utils.Log.Translation
{
    /// <summary>
    /// Translates a log message read by a distributor handler; created by TranslationFactory from
    /// a translation definition.
    /// </summary>
    public interface ITranslation
    {
        TranslationResult Translate(LogMessage logMessage);
    }

    // The members of these two are not known from the code.
    public enum TranslationStoreLoadEventResult
    {
    }

    internal class MessageToken
    {
    }
}
