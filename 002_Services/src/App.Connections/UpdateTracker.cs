using System;

namespace App.Connections
{
	/// <summary>
	/// Groups changes of the settings: while an update runs, saving is put off until its end.
	/// </summary>
	public class UpdateTracker
	{
		private readonly object syncRoot = new object();
		private readonly Action saveAction;
		private int depth;
		private bool savePending;

		public UpdateTracker(Action saveAction)
		{
			this.saveAction = saveAction;
		}

		public void BeginUpdate()
		{
			lock (syncRoot)
			{
				depth++;
			}
		}

		public void EndUpdate()
		{
			bool save;
			lock (syncRoot)
			{
				if (depth == 0)
				{
					return;
				}

				depth--;
				save = depth == 0 && savePending;
				if (save)
				{
					savePending = false;
				}
			}

			if (save && saveAction != null)
			{
				saveAction();
			}
		}

		/// <summary>
		/// Puts a save off when an update runs; false when the caller may save now.
		/// </summary>
		internal bool DeferSave()
		{
			lock (syncRoot)
			{
				if (depth == 0)
				{
					return false;
				}

				savePending = true;
				return true;
			}
		}
	}
}
