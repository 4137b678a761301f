/// <summary>
/// Satisfied when the base condition holds and the tutorial's completion matches completed, true
/// meaning completed.
/// </summary>
public class UserModelConditionTutorialId : UserModelCondition {

	public int id;
	public bool completed;

	public UserModelConditionTutorialId()
	{ }

	public override bool IsSatisfy(UserModel user)
	{
		if(!base.IsSatisfy (user))
			return false;

		if(completed)
			return user.IsCompletedTutorialId(id);

		return !user.IsCompletedTutorialId(id);
	}
}
