namespace DrawTools
{
	/// <summary>
	/// Where a sequence takes its codes from: a counter, or the entries of a text file.
	/// </summary>
	public enum counterMode
	{
		counter,
		textfileData
	}
}
