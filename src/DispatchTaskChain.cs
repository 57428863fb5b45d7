/*
 * Links dispatch tasks into a singly linked sequence, runs them one after another, and collects
 * the heroes of every failed task. Call AddDispatchTask before Run. Run stores the finish callback
 * and starts the first task, and the last task reports back through OnAllTaskFinished.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class DispatchTaskChain
{
	private System.Action<List<Hero>> mFinishTaskCallback;
	private List<Hero> mFailedHeroList = new List<Hero>();
	private List<SingleBaseDispatchTask> mTaskList = new List<SingleBaseDispatchTask>();

	public void OnAllTaskFinished()
	{
		if (mFinishTaskCallback != null)
		{
			// Passes the chain's own list, so a later ClearAndReset empties the list the callback
			// received.
			mFinishTaskCallback(mFailedHeroList);
		}
	}

	public void OnTaskFailed(List<Hero> pFailedHeroList)
	{
		if (pFailedHeroList != null)
		{
			mFailedHeroList.AddRange(pFailedHeroList);
		}
	}

	public void AddDispatchTask(SingleBaseDispatchTask task)
	{
		if (task != null)
		{
			task.myTaskChain = this;
			if (mTaskList.Count > 0)
			{
				mTaskList[mTaskList.Count - 1].nextTask = task;
			}
			mTaskList.Add(task);
		}
	}

	public void ClearAndReset()
	{
		mFinishTaskCallback = null;
		mFailedHeroList.Clear();
		mTaskList.Clear();
	}

	public void Run(System.Action<List<Hero>> finishCallback)
	{
		mFinishTaskCallback = finishCallback;
		if (mTaskList.Count > 0)
		{
			mTaskList[0].Run();
		}
		else
		{
			// With no tasks, the callback runs at once with an empty list.
			OnAllTaskFinished();
		}
	}
}
