namespace QuabeRex
{
	public static class ModelBinder<T>
	{
		public static void Invoke(string key, T changeValue = default(T))
		{
			ModelBinder.OnPropChanged(key, changeValue);
		}
	}
}
