using System.Text;

namespace Lanbevel.ComLog.Scripting {

  /// <summary>
  /// One single script entry in the script file
  /// </summary>
  public class ScriptEntry {

    public int Column { get; set; }

    public string Command { get; set; }

    public bool IsComment {
      get {
        // Command must be set before this is read, and the comment entries built from "//" text
        // keep that prefix so they match.
        return Command.StartsWith("//");
      }
    }

    public string[] Params { get; set; }
    public int Row { get; set; }

    public override string ToString() {
      var items = new StringBuilder();
      items.Append(Command + " (");
      // Params is null for comment entries, so no parameters are listed for them.
      for (int i = 0; Params != null && i < Params.Length; ++i) {
        items.Append(Params[i]);
        if (i < Params.Length - 1) {
          items.Append(", ");
        }
      }
      items.Append(")");

      return items.ToString();
    }
  }
}
