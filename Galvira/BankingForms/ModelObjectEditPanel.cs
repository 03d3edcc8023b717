using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// The form of a list object (payee, payer, invoice, mandate, category): one field per data property of its type,
	/// read-only when shown, editable when edited; a new object (FormMode.New) is added to the model on submit.
	/// </summary>
	public class ModelObjectEditPanel : FormPanelImpl
	{
		/// <summary>The fields of each type, in form order (the first one is mandatory).</summary>
		private static readonly Dictionary<Type, string[]> g_vFields = new Dictionary<Type, string[]>
		{
			[typeof(Payee)] = new[] { "Name", "IBAN", "BIC", "PayeeType", "UserCategory" },
			[typeof(Payer)] = new[] { "Name", "IBAN", "BIC", "MandateID", "UserCategory" },
			[typeof(Invoice)] = new[] { "Number", "Name", "Date", "DueDate", "Amount", "Currency", "Paid", "UserCategory" },
			[typeof(Mandate)] = new[] { "MandateID", "Name", "IBAN", "SignedDate", "LastUsed", "Single", "Hidden", "UserCategory" },
			[typeof(Category)] = new[] { "FullName", "Budget" },
		};

		private readonly Type m_aType;
		private readonly bool m_fReadOnly;
		private readonly bool m_fNew;
		private readonly List<(PropertyInfo, FormComponent)> m_vFields = new List<(PropertyInfo, FormComponent)>();

		/// <summary>Creates the form of objects of a type.</summary>
		/// <param name="aType">Payee, Payer, Invoice, Mandate or Category</param>
		/// <param name="sTitle">The form's title</param>
		/// <param name="nMode">Show = read-only; New = a new object, added on submit; else edited</param>
		public ModelObjectEditPanel(Type aType, string sTitle, FormMode nMode)
		{
			m_aType = aType;
			m_fReadOnly = nMode == FormMode.Show;
			m_fNew = nMode == FormMode.New;
			FormTitle = sTitle;
		}

		/// <summary>Shows an object in its form: read-only (Show), edited, or as a new object (New).</summary>
		public static void Show(IFormHost aHost, ModelObject aObject, FormMode nMode, string sTitle)
		{
			if (aHost == null || aObject == null)
			{
				return;
			}
			nMode = (nMode == FormMode.Show || nMode == FormMode.New) ? nMode : FormMode.OkCancel;
			if (aObject.Parent == null && nMode != FormMode.New)
			{
				nMode = FormMode.Show;	// e.g. a category the totals found only in the entries
			}
			aHost.ShowForm(new ModelObjectEditPanel(aObject.GetType(), sTitle, nMode), aObject, nMode);
		}

		/// <summary>One field per property: text, amount, yes/no, a choice for kinds; dates as text.</summary>
		protected override void OnFormCreate()
		{
			foreach (string sName in g_vFields[m_aType])
			{
				PropertyInfo aProperty = m_aType.GetProperty(sName);
				Type aValueType = Nullable.GetUnderlyingType(aProperty.PropertyType) ?? aProperty.PropertyType;
				string sLabel = (sName == "UserCategory") ? Txt.Get("ModelObjectEditPanel_Category") : ModelObjectPanel._Label(sName);
				FormComponent aComp;
				if (aValueType == typeof(decimal))
				{
					aComp = AddDecimalComponent(sLabel);
					((FormDecimalComponent)aComp).Decimals = 2;
				}
				else if (aValueType == typeof(bool))
				{
					aComp = AddCheckBoxComponent(sLabel, sLabel);
				}
				else if (aValueType.IsEnum)
				{
					FormSelectorComponent aSelector = AddSelectorComponent(sLabel);
					aSelector.AddStrings(Enum.GetNames(aValueType));
					aComp = aSelector;
				}
				else
				{
					aComp = AddTextComponent(sLabel);
				}
				aComp.Mandatory = m_vFields.Count == 0 || aProperty.PropertyType == typeof(DateTime);
				aComp.Enabled = !m_fReadOnly && (aProperty.SetMethod?.IsPublic == true || m_fNew);
				m_vFields.Add((aProperty, aComp));
			}
		}

		/// <summary>Shows the object's values.</summary>
		protected override void OnFormFillIn(object aObject)
		{
			foreach ((PropertyInfo aProperty, FormComponent aComp) in m_vFields)
			{
				object oValue = aProperty.GetValue(aObject);
				switch (aComp)
				{
					case FormDecimalComponent aDecimal: aDecimal.Text = (oValue == null) ? String.Empty : ((decimal)oValue).ToString("N" + aDecimal.Decimals, CultureInfo.CurrentCulture); break;
					case FormCheckBoxComponent aCheckBox: aCheckBox.Checked = (bool)oValue; break;
					case FormSelectorComponent aSelector: aSelector.SelectedIndex = Array.IndexOf(Enum.GetNames(oValue.GetType()), oValue.ToString()); break;
					default: aComp.Text = ModelObjectPanel.FormatValue(oValue); break;
				}
			}
		}

		/// <summary>Dates must be dates.</summary>
		protected override string OnFormValidate(object aObject)
		{
			foreach ((PropertyInfo aProperty, FormComponent aComp) in m_vFields)
			{
				if (aComp.Enabled && _IsDate(aProperty) && !String.IsNullOrWhiteSpace(aComp.Text) && !DateTime.TryParse(aComp.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out _))
				{
					return Txt.Format("ModelObjectEditPanel_NoDate", ModelObjectPanel._Label(aProperty.Name));
				}
			}
			return null;
		}

		/// <summary>Writes the fields into the object (one save), and adds a new object to the model.</summary>
		protected override void OnFormSubmit(object aObject, bool fAddObject, Action fnCloseForm)
		{
			ModelObject aModelObject = (ModelObject)aObject;
			if (!m_fReadOnly)
			{
				aModelObject.BeginUpdate();
				foreach ((PropertyInfo aProperty, FormComponent aComp) in m_vFields)
				{
					if (aComp.Enabled)
					{
						aProperty.SetValue(aModelObject, _ReadOut(aProperty, aComp));
					}
				}
				aModelObject.EndUpdate();
				if (m_fNew)
				{
					ModelObjects.Add(aModelObject.Model, aModelObject);
				}
			}
			fnCloseForm();
		}

		private static object _ReadOut(PropertyInfo aProperty, FormComponent aComp)
		{
			bool fEmpty = String.IsNullOrWhiteSpace(aComp.Text);
			switch (aComp)
			{
				case FormDecimalComponent aDecimal: return (fEmpty && aProperty.PropertyType != typeof(decimal)) ? null : (object)aDecimal.Amount;
				case FormCheckBoxComponent aCheckBox: return aCheckBox.Checked;
				case FormSelectorComponent aSelector: return Enum.Parse(aProperty.PropertyType, Enum.GetNames(aProperty.PropertyType)[Math.Max(0, aSelector.SelectedIndex)]);
			}
			if (_IsDate(aProperty))
			{
				return fEmpty ? null : (object)DateTime.Parse(aComp.Text, CultureInfo.CurrentCulture).Date;
			}
			return fEmpty ? null : aComp.Text.Trim();
		}

		private static bool _IsDate(PropertyInfo aProperty)
		{
			return (Nullable.GetUnderlyingType(aProperty.PropertyType) ?? aProperty.PropertyType) == typeof(DateTime);
		}
	}
}
