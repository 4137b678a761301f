/// <summary>
/// Satisfied when the base condition holds and the user's start prop count compares to num by
/// compareType. With a count of 3 and num 5, only NotEqual, Less and LessEqual pass.
/// </summary>
public class UserModelConditionStartProp : UserModelCondition {

	public StartPropType type;
	public int num;
	public CompareType compareType;

	public UserModelConditionStartProp()
	{ }

	public override bool IsSatisfy(UserModel user)
	{
		if(!base.IsSatisfy (user))
			return false;

		int cur = user.GetStartProp (type, true);
		if(cur < num)
		{
			return compareType == CompareType.NotEqual
				|| compareType == CompareType.Less
				|| compareType == CompareType.LessEqual;
		}
		else if(cur > num)
		{
			return compareType == CompareType.NotEqual
				|| compareType == CompareType.Greater
				|| compareType == CompareType.GreaterEqual;
		}

		return compareType == CompareType.Equal
			|| compareType == CompareType.LessEqual
			|| compareType == CompareType.GreaterEqual;
	}
}
