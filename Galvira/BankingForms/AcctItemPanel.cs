using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of an account's paycheck, depot position, depot transaction, asset or file: its fields, labelled; an
	/// asset's fields and a file's title are edited when the form edits; a new file (not yet in the model) is added to
	/// its account on submit.
	/// </summary>
	public class AcctItemPanel : FormPanelImpl
	{
		/// <summary>The fields of each type in form order ("*" = the user may edit it); a name without a property is the object's table value.</summary>
		private static readonly Dictionary<Type, string[]> g_vFields = new Dictionary<Type, string[]>
		{
			[typeof(AcctPayCheck)] = new[] { "Date", "Employer", "Gross", "Net" },
			[typeof(AcctPortfItem)] = new[] { "Name", "ISIN", "Quantity", "Price", "PriceDate", "PurchasePrice", "Currency", "Value", "Gain" },
			[typeof(AcctPortfTxn)] = new[] { "Date", "Name", "ISIN", "Quantity", "Price", "Currency", "Value" },
			[typeof(AcctAsset)] = new[] { "Name*", "Date*", "Value*", "Currency*" },
			[typeof(AcctFile)] = new[] { "FileTitle*", "FileName", "FileType", "Date", "Size" },
		};

		private readonly Type m_aType;
		private readonly FormMode m_nMode;
		private readonly List<(string, PropertyInfo, FormTextComponent)> m_vFields = new List<(string, PropertyInfo, FormTextComponent)>();

		/// <summary>Creates the form of objects of a type.</summary>
		/// <param name="aType">AcctPayCheck, AcctPortfItem, AcctPortfTxn, AcctAsset or AcctFile</param>
		/// <param name="sTitle">The form's title</param>
		/// <param name="nMode">Show = read-only, else the marked fields are edited</param>
		public AcctItemPanel(Type aType, string sTitle, FormMode nMode)
		{
			m_aType = aType;
			m_nMode = nMode;
			FormTitle = sTitle;
		}

		/// <summary>Shows an object in its form through a host (nothing for null).</summary>
		public static void Show(IFormHost aHost, ModelObject aObject, FormMode nMode, string sTitle)
		{
			if (aHost != null && aObject != null)
			{
				nMode = (aObject.Parent == null) ? FormMode.New : (nMode == FormMode.Show ? FormMode.Show : FormMode.OkCancel);
				aHost.ShowForm(new AcctItemPanel(aObject.GetType(), sTitle, nMode), aObject, nMode);
			}
		}

		/// <summary>One text field per field of the type.</summary>
		protected override void OnFormCreate()
		{
			foreach (string sField in g_vFields[m_aType])
			{
				string sName = sField.TrimEnd('*');
				FormTextComponent aComp = AddTextComponent(ModelObjectPanel._Label(sName));
				aComp.Enabled = m_nMode != FormMode.Show && sField.EndsWith("*", StringComparison.Ordinal);
				aComp.Mandatory = aComp.Enabled && m_vFields.Count == 0;
				m_vFields.Add((sName, m_aType.GetProperty(sName), aComp));
			}
		}

		/// <summary>Shows the object's values.</summary>
		protected override void OnFormFillIn(object aObject)
		{
			foreach ((string sName, PropertyInfo aProperty, FormTextComponent aComp) in m_vFields)
			{
				object oValue = (aProperty != null) ? aProperty.GetValue(aObject) : ((ModelObject)aObject).GetTableValue(sName);
				aComp.Text = (oValue is decimal dValue && sName == "Quantity") ? dValue.ToString("0.######", CultureInfo.CurrentCulture) : ModelObjectPanel.FormatValue(oValue);
			}
		}

		/// <summary>Amounts and dates that are edited must be amounts and dates.</summary>
		protected override string OnFormValidate(object aObject)
		{
			foreach ((string sName, PropertyInfo aProperty, FormTextComponent aComp) in m_vFields)
			{
				if (aComp.Enabled && _Parse(aProperty, aComp.Text) == null && aProperty.PropertyType != typeof(string))
				{
					return Txt.Format("AcctItemPanel_Invalid", ModelObjectPanel._Label(sName));
				}
			}
			return null;
		}

		/// <summary>Writes the edited fields into the object (one save); a new file joins its account.</summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			ModelObject aModelObject = (ModelObject)aObject;
			if (m_nMode != FormMode.Show)
			{
				aModelObject.BeginUpdate();
				foreach ((string sName, PropertyInfo aProperty, FormTextComponent aComp) in m_vFields)
				{
					if (aComp.Enabled)
					{
						aProperty.SetValue(aModelObject, _Parse(aProperty, aComp.Text));
					}
				}
				aModelObject.EndUpdate();
				if (aModelObject is AcctFile aFile && aFile.Parent == null)
				{
					aFile.Acct?.Files.Add(aFile);
				}
			}
			fnCloseForm();
		}

		private static object _Parse(PropertyInfo aProperty, string sText)
		{
			sText = sText?.Trim() ?? string.Empty;
			if (aProperty.PropertyType == typeof(decimal))
			{
				decimal dValue = ModelAmount.ParseAmount(sText);
				return dValue == decimal.MinValue ? null : (object)dValue;
			}
			if (aProperty.PropertyType == typeof(DateTime))
			{
				return BankingFormsHelper.TryParseDate(sText, out DateTime tDate) ? tDate : null;
			}
			return sText.Length == 0 ? null : sText;
		}
	}
}
