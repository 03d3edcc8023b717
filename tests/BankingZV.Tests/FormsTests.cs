/*
 * Drives small forms, a two-page wizard, a menu command and a confirmation alert through TestHost,
 * which replays scripted console commands such as clicks, typing and picks in place of a user.
 * Each test starts the host with its script, makes the blocking form or application call, then
 * checks the edited objects or the recorded output.
 */
using System;
using AppKit;
using Galvira.Forms;
using Xunit;

namespace BankingZV.Tests
{
	/// <summary>
	/// The forms library (part 001) as a program uses it, answered on the console.
	/// </summary>
	public class FormsTests
	{
		/// <summary>The object a test form edits.</summary>
		class Person
		{
			public string Name;
			public string City;
		}

		/// <summary>A form with a mandatory name and a choice of city.</summary>
		class PersonPanel : FormPanelImpl
		{
			FormTextComponent m_aNameComp;
			FormSelectorComponent m_aCityComp;

			protected override void OnFormCreate()
			{
				AddHeader("Person");
				m_aNameComp = AddTextComponent("Name");
				m_aNameComp.Mandatory = true;
				m_aCityComp = AddSelectorComponent("City");
				m_aCityComp.AddStrings(new[] { "Basel", "Bern", "Chur" });
			}

			protected override void OnFormFillIn(object aObject)
			{
				m_aNameComp.Text = ((Person)aObject).Name;
			}

			/// <summary>
			/// Copies both fields back into the edited Person when the form is read out; City comes
			/// from the selector's current text.
			/// </summary>
			protected override void OnFormReadOut(object aObject)
			{
				((Person)aObject).Name = m_aNameComp.Text;
				((Person)aObject).City = m_aCityComp.Text;
			}
		}

		/// <summary>A two-page wizard that records how it ended.</summary>
		class TwoStepWizard : FormWizard
		{
			public string Ended;

			protected override FormPanel OnCreatePanel(int nPanelNumber)
			{
				return new StepPanel(nPanelNumber);
			}

			/// <summary>
			/// Panel numbers start at 0: panel 0 leads to panel 1, and panel 1 returns -1, so there
			/// is no further page after it.
			/// </summary>
			public override int OnWizardNext(int nPanelNumber)
			{
				return nPanelNumber < 1 ? nPanelNumber + 1 : -1;
			}

			public override void WizardOK() { Ended = "OK"; }

			public override void WizardCancel() { Ended = "Cancel"; }
		}

		class StepPanel : FormPanelImpl
		{
			readonly int m_nStep;

			public StepPanel(int nStep) { m_nStep = nStep; }

			/// <summary>
			/// Shows Finish on the second page (index 1), whose header reads Step 2, and Next on
			/// the first.
			/// </summary>
			public override FormWizardButton FormWizardRightButton
			{
				get { return m_nStep == 1 ? FormWizardButton.Finish : FormWizardButton.Next; }
			}

			protected override void OnFormCreate()
			{
				AddHeader("Step " + (m_nStep + 1));
			}
		}

		/// <summary>A menu with one command.</summary>
		class GreetStrip : CommandStrip
		{
			public GreetStrip(GreetCommand aCommand) : base("Greet", null)
			{
				Name = "Greet";
				Add(aCommand);
			}
		}

		class GreetCommand : CommandMain
		{
			public int Executed;

			/// <summary>
			/// The menu path used in the test matches this Name, with its space, rather than the
			/// id.
			/// </summary>
			public GreetCommand() : base("SayHello", null)
			{
				Name = "Say Hello";
			}

			public override void Execute() { Executed++; }
		}

		[Fact]
		public void ShowForm_SubmitsOnlyOnceTheMandatoryFieldIsFilled()
		{
			// The first OK click comes while the mandatory name is still empty and is refused,
			// which the output's opening '? disabled: OK' records; only the second click, after a
			// name is typed, submits.
			var aOutput = TestHost.Start("click OK", "type #9 Alice", "click OK");
			var aPerson = new Person();
			var aPanel = new PersonPanel();
			bool fSubmitted = false;
			aPanel.FormSubmitted += (sender, e) => fSubmitted = true;

			FormHostHelper.ShowForm(aPanel, aPerson, FormMode.OkCancel);

			Assert.StartsWith("? disabled: OK", aOutput.ToString());
			Assert.True(fSubmitted);
			Assert.Equal("Alice", aPerson.Name);
		}

		[Fact]
		public void Selector_ChoiceIsReadBack()
		{
			TestHost.Start("type #9 Bob", "rightclick #12", "pick Bern", "click OK");
			var aPerson = new Person();

			FormHostHelper.ShowForm(new PersonPanel(), aPerson, FormMode.OkCancel);

			Assert.Equal("Bern", aPerson.City);
		}

		[Fact]
		public void Wizard_GoesNextBackAndFinishes()
		{
			var aOutput = TestHost.Start("click Next", "show", "click Back", "show", "click Next", "click Finish");
			var aWizard = new TwoStepWizard();

			FormResult nResult = FormWizardController.ShowModal(aWizard, new CoreGraphics.CGSize(600, 600), "Steps");

			string sShown = aOutput.ToString();
			int nStep2 = sShown.IndexOf("\"Step 2\"");
			// Step 2 must appear in the output and Step 1 after it, which shows that Back returned
			// to the first page before Finish ran WizardOK.
			Assert.True(nStep2 >= 0 && sShown.IndexOf("\"Step 1\"", nStep2) > nStep2, sShown);
			Assert.Equal("OK", aWizard.Ended);
			Assert.Equal(FormResult.OK, nResult);
		}

		[Fact]
		public void CommandStrip_MenuItemExecutesTheCommand()
		{
			TestHost.Start("menu Greet/Say Hello");
			var aCommand = new GreetCommand();
			var aMainMenu = new NSMenu("Main");
			aMainMenu.AddItem(new MacCommandStrip(new GreetStrip(aCommand)).MenuItem);
			NSApplication.SharedApplication.MainMenu = aMainMenu;

			NSApplication.RunConsole();

			Assert.Equal(1, aCommand.Executed);
		}

		[Fact]
		public void ShowConfirm_AnswersThroughTheAlert()
		{
			TestHost.Start();
			var aWindow = new NSWindow { Title = "Main" };
			aWindow.MakeKeyAndOrderFront(null);
			string sAnswers = "";

			// Each alert is answered by the console command that follows it, so the cancel action
			// runs first and the OK action second.
			FormHostHelper.ShowConfirm(aWindow, "Delete?", "Delete the wallet?", () => sAnswers += "ok ", () => sAnswers += "cancel ");
			NSApplication.ConsoleCommand("click Cancel");
			FormHostHelper.ShowConfirm(aWindow, "Delete?", "Delete the wallet?", () => sAnswers += "ok ", () => sAnswers += "cancel ");
			NSApplication.ConsoleCommand("click OK");

			Assert.Equal("cancel ok ", sAnswers);
		}
	}
}
