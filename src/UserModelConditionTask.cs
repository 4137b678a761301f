
/// <summary>
/// Satisfied when the base condition holds and the named task's status equals status.
/// </summary>
public class UserModelConditionTask : UserModelCondition {

	public string task;
	public TaskStatus status;

	public UserModelConditionTask()
	{ }

	public override bool IsSatisfy(UserModel user)
	{
		if(!base.IsSatisfy (user))
			return false;

		return user.GetTaskInfo(task).Status == status;
	}
}
