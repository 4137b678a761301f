using System;

public class PathHolder
{
	public static readonly PathHolder Instance = new PathHolder();

	public void Init()
	{
		throw new NotImplementedException();
	}
}
