using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// Tidies the model after the licence status changed: the notifications are made anew.
	/// </summary>
	public class PurgeTask
	{
		private readonly Model m_aModel;
		private readonly IFormHost m_aHost;

		/// <summary>
		/// Creates the task for a model.
		/// </summary>
		public PurgeTask(Model aModel, IFormHost aHost)
		{
			m_aModel = aModel;
			m_aHost = aHost;
		}

		/// <summary>
		/// Runs the task.
		/// </summary>
		public void Run()
		{
			if (m_aModel != null)
			{
				ModelLicense.Singleton?.ProduceNotifications(m_aModel);
				m_aModel.ProduceNotifications();
			}
		}
	}
}
