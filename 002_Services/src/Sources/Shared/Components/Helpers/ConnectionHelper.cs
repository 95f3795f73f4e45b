/*
 * Runs a user-supplied AppleScript once per selected connection as a batch action and reports the
 * outcome. CreateContext asks the UI for the script text, and Perform hands it to the private
 * runner, which prefixes a comment with the connection ID, executes it through NSAppleScript and
 * builds the result message from the returned descriptor and any error dictionary. UI updates are
 * batched for the duration of each Perform.
 */
using System;
using System.Text;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using System.Web;

namespace App.Connections
{
  public class AppleScriptBatchAction : ConnectionBatchAction
  {
    public AppleScriptBatchAction()
    {
      LargeIcon = ImageLoader.LoadImage(ImageKeys.BatchActionCustomAppleScriptSmall);
      Icon = ImageLoader.LoadImage(ImageKeys.BatchActionCustomAppleScriptLarge);
    }

    public override string Label
    {
      get
      {
        return Labels.mnuCustomAppleScript;
      }
    }

    /// <summary>
    /// Offered for every connection without checking its type or the arguments.
    /// </summary>
    public override bool IsApplicable(Connection c, BatchActionArgs cto)
    {
      return true;
    }

    /// <summary>
    /// Turns off closing the session after connect and registers the options for the post-close
    /// step.
    /// </summary>
    public override void Execute(ActionOptions info)
    {
      //disable close after connect
      AppServices.Dialogs.CloseSessionAfterConnect(false);
      //register onclose
      AppServices.Dialogs.PostClose(info);
    }


    public override ActionOutcome Perform(Connection c, BatchActionArgs cto)
    {
      ActionOutcome res = new ActionOutcome();
      res.ConnectionId = c.ID;
      res.Status = BatchActionResultStatus.None;

      // Opened before the work and closed in the finally block, so the batch is released even on
      // the early return or when the runner throws.
      AppServices.UiState.UiUpdates.OpenBatch();

      try
      {
        AppleScriptInput iCTSParameter = cto as AppleScriptInput;

        // Arguments of another type, or null, produce an Error result without running anything.
        if (iCTSParameter == null)
        {
          res.Message = ErrorMessages.NullParameter;
          res.Status = BatchActionResultStatus.Error;
          return res;
        }

        this._openCustomAppleScriptConnection(c, iCTSParameter, res);
      }
      finally
      {
        AppServices.UiState.UiUpdates.CloseBatch();
      }

      return res;
    }

    public override BatchActionArgs CreateContext(Connection[] connections)
    {
      string script = AppServices.Dialogs.GetAppleScriptTextFromUI();

      // Null or empty script text yields no context, so no arguments object is created.
      if (string.IsNullOrEmpty(script))
      {
        return null;
      }

      return new AppleScriptInput() { Script = script };
    }

    /// <summary>
    /// Renders a descriptor as text: a leaf becomes its quoted string value and a list becomes its
    /// items joined by commas in braces, recursing into nested lists; a list of "a" and "b" gives
    /// {"a","b"}, and null gives an empty string.
    /// </summary>
    private static string ProcessDescriptor(MonoMac.Foundation.NSAppleEventDescriptor desc)
    {
      if (desc == null)
        return string.Empty;
      if (desc.NumberOfItems < 1)
        return "\"" + desc.StringValue + "\"";

      string result = "{";
      // Descriptor items are indexed from 1, so the loop runs from 1 to NumberOfItems inclusive.
      for (int i = 1; i <= desc.NumberOfItems; i++)
      {
        result += ProcessDescriptor(desc.DescriptorAtIndex(i));
        if (i < desc.NumberOfItems)
          result += ",";
      }
      result += "}";
      return result;
    }

    private void _openCustomAppleScriptConnection(Connection c, AppleScriptInput cto, ActionOutcome res)
    {
      StringBuilder sb2 = new StringBuilder();
      // The script text starts with a block comment holding the connection ID, then a blank line,
      // then the user script.
      sb2.AppendLine("/*ConnectionID: " + c.ID + "*/");
      sb2.AppendLine();

      sb2.AppendLine(cto.Script);
      
      MonoMac.Foundation.NSAppleScript script = new MonoMac.Foundation.NSAppleScript(sb2.ToString());

      MonoMac.Foundation.NSAppleEventDescriptor descriptor = null;
      MonoMac.Foundation.NSDictionary dictionary = null;
      StringBuilder message = new StringBuilder();
      // An exception marks the result as Error and its message becomes the first line of the
      // result text.
      try
      {
        descriptor = script.ExecuteAndReturnError(out dictionary);
      }
      catch (Exception ex)
      {
        res.Status = BatchActionResultStatus.Error;
        StringBuilder line = message.AppendLine(ex.Message);
        res.Message = message.ToString();
      }

      // The rendered return value is appended after any exception text.
      if (descriptor != null)
      {
        string str = ProcessDescriptor(descriptor);
        if (!string.IsNullOrEmpty(str))
        {
          StringBuilder line = message.AppendLine(str);
          res.Message = message.ToString();
        }
      }

      // A non-empty error dictionary forces Error and appends the message, range and brief entries
      // that are present; a missing message entry is written as "Unknown error", and the brief has
      // "error: " removed.
      if (dictionary != null && dictionary.Count > 0)
      {
        res.Status = BatchActionResultStatus.Error;
        StringBuilder line = message.AppendLine("Execution error: " + (dictionary.ContainsKey(FrameworkStringConstants.StringConstant5) ? dictionary.ValueForKey(new MonoMac.Foundation.NSString(FrameworkStringConstants.StringConstant5)).ToString() : "Unknown error"));
        if (dictionary.ContainsKey(FrameworkStringConstants.StringConstant6))
          line = message.AppendLine("ErrorRange:" + dictionary.ValueForKey(new MonoMac.Foundation.NSString(FrameworkStringConstants.StringConstant6)).ToString());
        if (dictionary.ContainsKey(FrameworkStringConstants.StringConstant9))
          line = message.AppendLine("ErrorBrief:" + dictionary.ValueForKey(new MonoMac.Foundation.NSString(FrameworkStringConstants.StringConstant9)).ToString().Replace("error: ", string.Empty));
        res.Message = message.ToString();
      }
      else if (res.Status != BatchActionResultStatus.Error)
      {
        // Success is set only when neither an exception nor an error dictionary occurred;
        // otherwise the status stays Error.
        res.Status = BatchActionResultStatus.Success;
      }
    }

    public class AppleScriptInput : BatchActionArgs
    {
      public string Script { get; set; }
    }
  }
}
