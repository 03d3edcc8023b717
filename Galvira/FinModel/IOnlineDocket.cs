namespace Galvira.FinModel
{
	/// <summary>
	/// The docket of an online exchange: where its progress lines are shown while it runs. The exchanges come with the
	/// online banking issue; the banking window hands out the docket.
	/// </summary>
	public interface IOnlineDocket
	{
	}
}
