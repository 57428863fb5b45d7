using SLGSanGuo.DataClass;

/// <summary>
/// A kind of worker of WorkerDatas.
/// </summary>
public class Worker
{
	public WorkerData WorkerData;

	public Worker(WorkerData data)
	{
		WorkerData = data;
	}

	public WorkerId Id
	{
		get { return (WorkerId)WorkerData.ID; }
	}

	public string NameText
	{
		get { return TextManager.GetText("worker_name_" + WorkerData.ID); }
	}
}
