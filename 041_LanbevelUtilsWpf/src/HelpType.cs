/*
 * Help kinds to choose from: none, text, file, HTML, text-to-speech.
 */
namespace Lanbevel.Utils.Wpf
{
    public enum HelpType
    {
        None,
        Text,
        File,
        Html,
        TextToSpeech
    }
}
