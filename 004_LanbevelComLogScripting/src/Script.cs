/*
 * Loads a line-based text script into a list of parsed entries and runs it on a background thread,
 * one entry at a time. LoadScript splits each line on ';' into command entries plus a trailing
 * comment entry. StartScript launches ExecuteScript, which keeps asking ExecuteCommand for the
 * index of the next entry. The run ends when that index is -1 or past the end, or when StopScript
 * sets the abort flag. Loop counters, the variable table and the start index are shared between
 * the caller's thread and the worker. Status changes, SEND messages and LOG text reach callers
 * through the three events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace Lanbevel.ComLog.Scripting {
  /// <summary>
  /// The one instance of the script
  /// </summary>
  public class Script {

    /// <summary>
    /// Event arguments for the LogCallback-function
    /// </summary>
    public class LogCallbackArgs : EventArgs {

      public LogCallbackArgs(string info) {
        Info = info;
      }

      public string Info { get; private set; }
    }

    /// <summary>
    /// Event format of the LogCallback-function
    /// </summary>
    public delegate void LogCallbackHandler(object source, LogCallbackArgs e);

    /// <summary>
    /// Event arguments for the ScriptStatusChangedHandler-function
    /// </summary>
    public class ScriptStatusChangedArgs : EventArgs {

      public Status Status { get; set; }
    }

    /// <summary>
    /// Event format of the ScriptStatusChangedHandler-function
    /// </summary>
    public delegate void ScriptStatusChangedHandler(object source, ScriptStatusChangedArgs e);

    /// <summary>
    /// Event arguments for the SendCallbackHandler-function
    /// </summary>
    public class SendCallbackArgs : EventArgs {

      public string Msg { get; set; }
    }

    /// <summary>
    /// Event format of the SendCallback-function
    /// </summary>
    public delegate void SendCallbackHandler(object source, SendCallbackArgs e);

    /// <summary>
    /// States of the script
    /// </summary>
    public enum Status {
      None,
      Started,
      Paused,
      Stopped,
      Ended
    }


    private readonly static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(Script));

    /// <summary>
    /// Set by StopScript from the caller's thread and polled by the worker between commands and
    /// inside SLEEP; ExecuteScript clears it at the start of each run.
    /// </summary>
    private bool abortScript;
    /// <summary>
    /// Start index for the next run; StopScript and the end of each run reset it to 0.
    /// </summary>
    private int commandIndex = 0;
    private BindingList<ScriptEntry> commandList = new BindingList<ScriptEntry>();
    private Thread executeScriptThread;
    /// <summary>
    /// Remaining iteration counts of the open LOOP blocks, innermost last; LOOP pushes a count,
    /// ENDLOOP decrements and pops it.
    /// </summary>
    private List<int> loopStack = new List<int>();
    private Status currentStatus;
    /// <summary>
    /// Holds the name and value pairs used by VARIABLE, VARIABLEADD and [name] replacement in SEND;
    /// nothing in this class clears it, so values survive reloads and reruns.
    /// </summary>
    private Dictionary<string, string> variables = new Dictionary<string, string>();

    public event LogCallbackHandler LogCallback;

    public event ScriptStatusChangedHandler ScriptStatusChanged;

    public event SendCallbackHandler SendCallback;

    /// <summary>
    /// Property defining the status of the script
    /// </summary>
    public Status CurrentStatus {
      get {
        return currentStatus;
      }
      set {
        // Events fire only on an actual change, on whichever thread assigns the value, which for
        // the assignments in ExecuteScript is the worker thread.
        if (currentStatus != value) {
          currentStatus = value;
          RaiseScriptStatusChanged(currentStatus);
        }
      }
    }

    /// <summary>
    /// check if script is executing
    /// </summary>
    public bool IsExecuting {
      get {
        // A paused script still has a live thread but does not count as executing.
        return (CurrentStatus == Status.Started);
      }
    }

    /// <summary>
    /// Load scriptfile to BindingList for processing
    /// </summary>
    public void LoadScript(string fileName) {
      Logger.InfoFormat("SCRIPT: loading script '{0}' ...", fileName);
      try {
        // The file is opened before the list is cleared, so a missing file leaves the previously
        // loaded entries intact; any error is only logged.
        using (var reader = new StreamReader(fileName)) {
          int row = 0;
          commandList.Clear();
          string line;
          while ((line = reader.ReadLine()) != null) {
            ++row;
            string comment = string.Empty;
            // A "//" at position 0 is not split off; the line is parsed like commands, and its
            // first entry's Command starts with "//", so IsComment treats it as a comment.
            int commentStart = line.IndexOf("//");
            if (commentStart > 0) {
              comment = line.Substring(commentStart).TrimStart();
              // Keeps everything before "//", so "SEND(x)//c" keeps "SEND(x)".
              line = line.Substring(0, commentStart);
            }
            // Every ';' segment becomes an entry, so "LOOP(3); SEND([A]) // x" gives LOOP ["3"],
            // SEND ["[A]"] and then the comment "// x"; a trailing ';' adds an entry with an empty
            // Command.
            string[] commands = line.Split(';');
            foreach (var commandLine in commands) {
              int paranthesisStart = commandLine.IndexOf('(');
              // Only the first ')' counts, so text after it is dropped, and a '(' at position 0
              // makes the whole segment the command.
              int paranthesisEnd = commandLine.IndexOf(')');
              string cmd = string.Empty;
              string pars = string.Empty;
              if ((paranthesisStart > 0) && (paranthesisEnd > paranthesisStart)) {
                cmd = commandLine.Substring(0, paranthesisStart).Trim();
                pars = commandLine.Substring(paranthesisStart + 1, paranthesisEnd - paranthesisStart - 1);
              }
              else {
                cmd = commandLine.Trim();
                pars = string.Empty;
              }
              var cmdEntry = new ScriptEntry();
              cmdEntry.Command = cmd.Trim().ToUpperInvariant();
              // Split always yields at least one element, so Params[0] exists for every
              // non-comment entry, even as "" for commands without parentheses; parameters are not
              // trimmed.
              cmdEntry.Params = pars.Split(',');
              cmdEntry.Row = row;
              cmdEntry.Column = 0;
              commandList.Add(cmdEntry);
            }
            if (comment != string.Empty) {
              // Comment entries share the row of that line's commands and come after them; their
              // Params stay null.
              var cmdEntry = new ScriptEntry();
              cmdEntry.Command = comment.TrimStart();
              cmdEntry.Row = row;
              cmdEntry.Column = 0;
              commandList.Add(cmdEntry);
            }
          }
        }
        Logger.InfoFormat("SCRIPT: loading script '{0}' ... done!", fileName);
      }
      catch (Exception ex) {
        Logger.ErrorFormat("SCRIPT: ERROR loading script '{0}': {1}", fileName, ex.Message);
      }
    }

    /// <summary>
    /// pause script
    /// </summary>
    public void PauseScript() {
      CurrentStatus = Status.Paused;
    }

    /// <summary>
    /// Helperfunction to replace fix defines with stored strings.
    /// </summary>
    public string ReplaceUnnamedByFix(Match m) {
      // For matches of the pattern in ReplaceDefinesInMessage this test always passes.
      if (m.Value.StartsWith("[") && m.Value.EndsWith("]")) {
        string variableName = m.Value.Substring(1, m.Value.Length - 2);
        // Lookup is case-sensitive; an unknown name such as "[B]" stays unchanged in the message.
        if (variables.ContainsKey(variableName)) {
          return variables[variableName];
        }
        else {
          return m.Value;
        }
      }
      else {
        return m.Value;
      }
    }

    /// <summary>
    /// start or continue script
    /// </summary>
    public void StartScript() {
      if (executeScriptThread != null && executeScriptThread.IsAlive) {
        if (CurrentStatus == Status.Paused) {
          // Resuming only flips the status; the paused thread continues on its own.
          CurrentStatus = Status.Started;
          return;
        }
        else {
          // A live thread that is not paused is aborted, and a new run begins from commandIndex.
          executeScriptThread.Abort();
        }
      }
      // ExecuteScript clears abortScript itself, so an earlier StopScript does not stop the new
      // run.
      executeScriptThread = new Thread(ExecuteScript);
      executeScriptThread.IsBackground = true;
      executeScriptThread.Start();
    }

    /// <summary>
    /// stop script
    /// </summary>
    public void StopScript() {
      // The worker notices the flag at its next loop check, and ScriptSleep checks it between 100
      // ms chunks; the worker's own Stopped assignment then raises no second event.
      abortScript = true;
      loopStack.Clear();
      commandIndex = 0;
      CurrentStatus = Status.Stopped;
    }

    /// <summary>
    /// Adds a (hex-)amount to a variable
    /// </summary>
    private void AddToVariable(string variable, string deltaString) {
      if (string.IsNullOrEmpty(variable) || string.IsNullOrEmpty(deltaString)) {
        return;
      }
      bool negative = false;
      // HexNumber parsing accepts no sign, so a leading '-' is stripped here and applied as
      // subtraction.
      if (deltaString.Trim().StartsWith("-")) {
        negative = true;
        deltaString = deltaString.Trim().Substring(1);
      }
      string varName = variable;
      int delta;
      // Only existing variables change; an unparsable delta does nothing.
      if (int.TryParse(deltaString, System.Globalization.NumberStyles.HexNumber, null, out delta) && variables.ContainsKey(varName)) {
        // The old length is kept as the minimum width: "0A" plus "1" gives 11, written as "0B";
        // "FF" plus "1" grows to "100".
        int digits = variables[varName].Length;
        int currentValue;
        // If the stored value is not hex, currentValue stays 0 from TryParse and the delta is
        // skipped, so "zz" becomes "00".
        if (int.TryParse(variables[varName], System.Globalization.NumberStyles.HexNumber, null, out currentValue)) {
          if (negative) {
            currentValue -= delta;
          }
          else {
            currentValue += delta;
          }
        }
        // A negative result prints as its 32-bit two's complement, so "00" minus "1" gives
        // "FFFFFFFF".
        variables[varName] = currentValue.ToString("X" + digits);
      }
    }

    /// <summary>
    /// writes a given variable to the Dictionary
    /// </summary>
    /// <param name="define">string, separated by '='. First part is name of variabloe, second part is the value.</param>
    private void AddVariableToDictionary(string define) {
      if (string.IsNullOrEmpty(define)) {
        return;
      }
      string[] keyValuePair = define.Split('=');
      // A value containing '=' splits into more parts and the define is ignored; an existing name
      // is overwritten.
      if (keyValuePair.Length != 2) {
        return;
      }
      string myKey = keyValuePair[0].Trim();
      string myValue = keyValuePair[1].Trim();
      if (variables.ContainsKey(myKey)) {
        variables[myKey] = myValue;
      }
      else {
        variables.Add(myKey, myValue);
      }
    }

    /// <summary>
    /// Runs one entry and returns the index to run next, or -1 to end the run; any exception, such
    /// as an out-of-range index, is logged and the following entry comes next.
    /// </summary>
    private int ExecuteCommand(BindingList<ScriptEntry> commandList, int index) {
      int nextCommand;
      try {
        // Comment entries have null Params, so they must return before any case reads Params[0].
        if (commandList[index].IsComment) {
          return index + 1;
        }

        var entry = commandList[index];
        if (Logger.IsDebugEnabled) {
          Logger.DebugFormat("SCRIPT: script executing command: '{0}'", entry);
        }

        switch (entry.Command) {
          case "SEND":
            // Only the first comma-separated parameter is sent, so "SEND(a,b)" sends "a".
            string msg = entry.Params[0];
            msg = ReplaceDefinesInMessage(msg);
            RaiseSendCallback(msg);
            nextCommand = index + 1;
            break;
          case "LOG":
            RaiseLogCallback(entry.Params[0]);
            nextCommand = index + 1;
            break;
          case "SLEEP":
            int delay = 0;
            // An unparsable delay gives 0, since TryParse writes 0 on failure.
            int.TryParse(entry.Params[0], out delay);
            ScriptSleep(delay);
            nextCommand = index + 1;
            break;
          case "BREAK":
            // -1 makes ExecuteScript end with status Ended rather than Stopped.
            nextCommand = -1;
            break;
          case ":LABEL":
            nextCommand = index + 1;
            break;
          case "GOTO":
            int labelIndex = 0;
            // Searches from the first entry for a Command equal to ":LABEL " plus the parameter
            // and continues after it; if none matches, the run ends.
            while (labelIndex < commandList.Count && commandList[labelIndex].Command != ":LABEL " + entry.Params[0]) {
              ++labelIndex;
            }
            if (labelIndex < commandList.Count) {
              nextCommand = labelIndex + 1;
            }
            else {
              nextCommand = -1;
            }
            break;
          case "LOOP":
            int count = 1;
            // TryParse writes 0 on failure, so a non-numeric count skips the body just like
            // LOOP(0).
            int.TryParse(entry.Params[0], out count);
            nextCommand = index + 1;
            if (count == 0) {
              // The scan starts at this LOOP (depth 1), and nested LOOPs raise the depth; the
              // ENDLOOP that brings it back to 0 is the match, and without one execution falls
              // into the body.
              int depth = 0;
              int i = 0;
              while (index + i < commandList.Count) {
                if (commandList[index + i].Command == "LOOP") {
                  ++depth;
                }

                if (commandList[index + i].Command == "ENDLOOP") {
                  --depth;
                  if (depth <= 0) {
                    nextCommand = index + i + 1;
                    break;
                  }
                }

                ++i;
              }
            }
            else {
              loopStack.Add(count);
            }
            break;
          case "ENDLOOP":
            // An ENDLOOP with no open loop ends the run.
            if (loopStack.Count <= 0) {
              nextCommand = -1;
              break;
            }
            // LOOP(3) pushes 3, and ENDLOOP turns it into 2, then 1, jumping back each time; the
            // third ENDLOOP makes it 0, pops it and continues, so the body runs three times. A
            // negative count is never decremented, so its body repeats until StopScript.
            if (loopStack[loopStack.Count - 1] > 0) {
              --loopStack[loopStack.Count - 1];
            }
            if (loopStack[loopStack.Count - 1] == 0) {
              loopStack.RemoveAt(loopStack.Count - 1);
              nextCommand = index + 1;
            }
            else {
              // Walks backwards, counting inner ENDLOOP and LOOP pairs, to the matching LOOP; it
              // then jumps to the entry after it, so the counter is not pushed again.
              int depth = 0;
              int i;
              for (i = index - 1; i >= 0; --i) {
                if (commandList[i].Command == "ENDLOOP") {
                  ++depth;
                }

                if (commandList[i].Command == "LOOP") {
                  if (depth == 0) {
                    break;
                  }
                  else {
                    --depth;
                  }
                }
              }
              if (i >= 0) {
                nextCommand = i + 1;
              }
              else {
                nextCommand = -1;
              }
            }
            break;
          case "VARIABLE":
            AddVariableToDictionary(entry.Params[0]);
            nextCommand = index + 1;
            break;
          case "VARIABLEADD":
            if (entry.Params.Length > 1) {
              AddToVariable(entry.Params[0], entry.Params[1]);
            }
            nextCommand = index + 1;
            break;
          default:
            // Empty commands from blank lines or a trailing ';' are skipped without an error.
            if (!string.IsNullOrEmpty(entry.Command)) {
              Logger.ErrorFormat("SCRIPT: unknown command '{0}' ...", entry);
            }
            nextCommand = index + 1;
            break;
        }
      }
      catch (Exception exp) {
        Logger.Error("Exception in method \"ExecuteCommand\": " + exp);
        nextCommand = index + 1;
      }
      return nextCommand;
    }

    private void ExecuteScript(object parameters) {
      Logger.Info("SCRIPT: executing script...");
      int index = commandIndex;
      abortScript = false;
      CurrentStatus = Status.Started;
      while (!abortScript) {
        // While paused, the worker polls every 100 ms without advancing, so a pause takes effect
        // only between commands, not during a SLEEP.
        if (CurrentStatus == Status.Paused) {
          Thread.Sleep(100);
        }
        else {
          int next = ExecuteCommand(commandList, index);
          // An empty script ends here at once, because ExecuteCommand fails on index 0, logs the
          // error and returns 1.
          if (next == -1 || next >= commandList.Count) {
            break;
          }
          index = next;
        }
      }

      if (abortScript) {
        CurrentStatus = Status.Stopped;
        Logger.Info("SCRIPT: script aborted!");
      }
      else {
        CurrentStatus = Status.Ended;
        Logger.Info("SCRIPT: script ended!");
      }
      // Loop counters and the start index are reset on both outcomes, so the next StartScript
      // begins at the first entry.
      loopStack.Clear();
      commandIndex = 0;
    }

    private ScriptEntry GetNextCommand() {
      // Advances commandIndex past comment entries and returns null once it passes the end.
      while (commandList[commandIndex].IsComment) {
        ++commandIndex;
        if (commandIndex >= commandList.Count) {
          return null;
        }
      }

      return commandList[commandIndex];
    }

    private void RaiseLogCallback(string info) {
      var args = new LogCallbackArgs(info);
      // Raising is a no-op when there are no subscribers.
      if (LogCallback != null) {
        LogCallback(this, args);
      }
    }

    private void RaiseScriptStatusChanged(Status status) {
      var args = new ScriptStatusChangedArgs();
      args.Status = status;
      if (ScriptStatusChanged != null) {
        ScriptStatusChanged(this, args);
      }
    }

    private void RaiseSendCallback(string msg) {
      var args = new SendCallbackArgs();
      args.Msg = msg;
      if (SendCallback != null) {
        SendCallback(this, args);
      }
    }

    /// <summary>
    /// wait until delay is exceeded, checking for abortScript every 100 ms
    /// </summary>
    /// <param name="delay">time to wait in ms</param>
    private void ScriptSleep(int delay) {
      // A delay of 250 ms gives two 100 ms sleeps with abort checks between them, plus a final 50
      // ms that always runs.
      int waitCount = delay / 100;
      int fracWait = delay % 100;
      for (int i = 0; !abortScript && i < waitCount; ++i) {
        Thread.Sleep(100);
      }
      Thread.Sleep(fracWait);
    }
    /// <summary>
    /// search and evaluate any defines within the given string. Replaces any recognized define with its value.
    /// </summary>
    private string ReplaceDefinesInMessage(string msg) {
      // The lazy pattern takes the shortest bracketed run, so "[A][B]" yields two matches, each
      // replaced by ReplaceUnnamedByFix, while "[]" is not matched.
      msg = Regex.Replace(msg, @"\[.+?\]", new MatchEvaluator(ReplaceUnnamedByFix));
      return msg;
    }
  }
}
