// Stand-in for the salary system's framework: the background-task container, keeping each task's state.
using System;
using System.Collections;

namespace Salary.DataAccess
{
	public interface IBackgroundTask
	{
		Guid BackgroundTaskID { get; set; }
		void Run();
	}

	/// <summary>The state of a background task as the host shows it.</summary>
	public class BackgroundTaskState
	{
		public int Percent;
		public string Message = "";
		public bool Finished;
		public Exception Exception;
	}

	public class BackgroundTaskContainer
	{
		static Hashtable tasks = new Hashtable();

		public static BackgroundTaskState State(Guid id)
		{
			lock (tasks)
			{
				if (!tasks.Contains(id)) tasks[id] = new BackgroundTaskState();
				return (BackgroundTaskState)tasks[id];
			}
		}

		public static void SetPercent(Guid id, int percent) { State(id).Percent = percent; }
		public static void SetMessage(Guid id, string message) { State(id).Message = message; }
		public static void TaskFinished(Guid id) { State(id).Finished = true; State(id).Percent = 100; }
		public static void TaskException(Guid id, Exception e) { State(id).Exception = e; }
	}
}
