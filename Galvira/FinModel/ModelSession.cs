using System;
using System.Linq;

namespace Galvira.FinModel
{
	/// <summary>
	/// The session of the open wallet in the banking window: its model, the account choice selected in the sidebar
	/// and the account tabs that choice supports. One session at a time (<see cref="Singleton"/>).
	/// </summary>
	public class ModelSession : IDisposable
	{
		private static ModelSession g_aSingleton;

		private readonly Model m_aModel;
		private AcctChoice m_aSelectedAcctChoice;


		private ModelSession(Model aModel)
		{
			m_aModel = aModel;
			m_aSelectedAcctChoice = new AllAccts(aModel);
		}


		/// <summary>Starts the session of a model (ends the previous one); all accounts are selected.</summary>
		/// <param name="aModel">The opened model</param>
		public static void Create(Model aModel)
		{
			g_aSingleton?.Dispose();
			g_aSingleton = new ModelSession(aModel);
		}


		/// <summary>The running session (null while no wallet is open in the banking window).</summary>
		public static ModelSession Singleton
		{
			get { return g_aSingleton; }
		}


		/// <summary>Raised when the selected account choice changes.</summary>
		public event EventHandler<ModelSessionSelectionChangeEventArgs> SelectedAcctsChanged;


		/// <summary>The session's model.</summary>
		public Model Model
		{
			get { return m_aModel; }
		}


		/// <summary>True when the window runs send and receive right after it opens.</summary>
		public bool RundrufOnStart { get; set; }


		/// <summary>The account choice selected in the sidebar (all accounts at the start).</summary>
		public AcctChoice SelectedAcctChoice
		{
			get { return m_aSelectedAcctChoice; }
		}


		/// <summary>The one selected account, or null when the choice is not a single account.</summary>
		public Acct SingleAcct
		{
			get
			{
				Acct[] vAccts = m_aSelectedAcctChoice.GetChosenAccts();
				return (vAccts.Length == 1) ? vAccts[0] : null;
			}
		}


		/// <summary>The account tabs the selected accounts have: statement, payments, standing orders and files always; paychecks, portfolio and assets where an account holds some.</summary>
		public ViewID SupportedViews
		{
			get
			{
				ViewID nViews = ViewID.Statement | ViewID.Payments | ViewID.StandingOrders | ViewID.Files;
				Acct[] vAccts = m_aSelectedAcctChoice.GetChosenAccts();
				if (vAccts.Any(a => a.m_vPayChecks.Count > 0))
				{
					nViews |= ViewID.Checks;
				}
				if (vAccts.Any(a => a.m_vPortfItems.Count > 0 || a.m_vPortfTxns.Count > 0))
				{
					nViews |= ViewID.Portfolio | ViewID.PortfolioTxns;
				}
				if (vAccts.Any(a => a.m_vAssets.Count > 0))
				{
					nViews |= ViewID.Assets;
				}
				return nViews;
			}
		}


		/// <summary>True when the sidebar draws the row selected: the selected choice itself, or an account of a selected set.</summary>
		/// <param name="aChoice">A sidebar row</param>
		public bool IsHighlight(AcctChoice aChoice)
		{
			if (aChoice == null)
			{
				return false;
			}
			if (_IsSame(aChoice, m_aSelectedAcctChoice))
			{
				return true;
			}
			return m_aSelectedAcctChoice is AcctSet && aChoice is Acct && m_aSelectedAcctChoice.GetChosenAccts().Contains((Acct)aChoice);
		}


		/// <summary>Selects all accounts.</summary>
		public void SelectAllAccts()
		{
			_Select(new AllAccts(m_aModel));
		}


		/// <summary>Selects an account, a group, all accounts or a set of accounts.</summary>
		/// <param name="aChoice">The choice</param>
		public void SelectAcctChoice(AcctChoice aChoice)
		{
			_Select(aChoice ?? new AllAccts(m_aModel));
		}


		/// <summary>Adds an account to the selection or takes it out (Cmd-click); a group or all accounts is selected alone.</summary>
		/// <param name="aChoice">The row clicked</param>
		public void ToggleAcctChoice(AcctChoice aChoice)
		{
			Acct aAcct = aChoice as Acct;
			if (aAcct == null)
			{
				SelectAcctChoice(aChoice);
				return;
			}
			System.Collections.Generic.List<Acct> vAccts = (m_aSelectedAcctChoice is Acct || m_aSelectedAcctChoice is AcctSet)
				? m_aSelectedAcctChoice.GetChosenAccts().ToList()
				: new System.Collections.Generic.List<Acct>();
			if (!vAccts.Remove(aAcct))
			{
				vAccts.Add(aAcct);
			}
			if (vAccts.Count == 0)
			{
				SelectAllAccts();
			}
			else if (vAccts.Count == 1)
			{
				_Select(vAccts[0]);
			}
			else
			{
				_Select(new AcctSet(m_aModel, vAccts.ToArray()));
			}
		}


		/// <summary>Ends the session: saves the model (the wallet's owner closes the wallet).</summary>
		public void Dispose()
		{
			if (g_aSingleton == this)
			{
				g_aSingleton = null;
			}
			m_aModel.Save();
		}


		private void _Select(AcctChoice aChoice)
		{
			m_aSelectedAcctChoice = aChoice;
			SelectedAcctsChanged?.Invoke(this, new ModelSessionSelectionChangeEventArgs(aChoice));
		}


		private static bool _IsSame(AcctChoice aOne, AcctChoice aOther)
		{
			if (aOne == aOther)
			{
				return true;
			}
			return aOne.ChoiceType == AcctChoiceType.All && aOther.ChoiceType == AcctChoiceType.All;
		}
	}
}
