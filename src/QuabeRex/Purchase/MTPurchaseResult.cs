namespace QuabeRex.Purchase
{
	public enum MTPurchaseResult
	{
		Succ = 0,
		Success = Succ,
		SUCCESS = Succ,
		Finished = Succ,
		Failed = 1,
		Cancel = 2,
		Invalid = 3,
		ServerError = 4,
	}
}
