/// <summary>
/// A condition on a user; by default IsSatisfy holds for every user.
/// </summary>
public class UserModelCondition
{
    public virtual bool IsSatisfy(UserModel user)
    {
        return true;
    }
}
