using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Galvira.FinModel;
using Galvira.Forms;

namespace Galvira.BankingForms
{
	/// <summary>
	/// A plain form that shows an object's fields read-only: each public property of a plain type (text, number, amount,
	/// date, flag, enum) is one field, labelled with its name.
	/// </summary>
	public class ModelObjectPanel : FormPanelImpl
	{
		/// <summary>Properties that are the model's plumbing, not the object's data.</summary>
		private static readonly HashSet<string> g_vSkipped = new HashSet<string>(StringComparer.Ordinal)
		{
			"OID", "IsGhost", "IconName", "IconOverlay", "IconText", "ChoiceType", "IndentedDivider", "ListPrimaryText", "ListSecondaryText",
		};

		private readonly Type m_aType;
		private readonly List<(PropertyInfo, FormTextComponent)> m_vFields = new List<(PropertyInfo, FormTextComponent)>();

		/// <summary>
		/// Creates the form for objects of a type.
		/// </summary>
		/// <param name="aType">The objects' type</param>
		/// <param name="sTitle">The form's title</param>
		public ModelObjectPanel(Type aType, string sTitle)
		{
			m_aType = aType;
			FormTitle = sTitle;
		}

		/// <summary>
		/// Shows an object read-only through a host.
		/// </summary>
		/// <param name="aHost">The host</param>
		/// <param name="aObject">The object (nothing is shown for null)</param>
		/// <param name="sTitle">The form's title</param>
		public static void ShowReadOnly(IFormHost aHost, object aObject, string sTitle)
		{
			if (aHost == null || aObject == null)
			{
				return;
			}
			aHost.ShowForm(new ModelObjectPanel(aObject.GetType(), sTitle), aObject, FormMode.Show);
		}

		/// <summary>
		/// One read-only field per plain property.
		/// </summary>
		protected override void OnFormCreate()
		{
			foreach (PropertyInfo aProperty in m_aType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (aProperty.GetIndexParameters().Length > 0 || !aProperty.CanRead || g_vSkipped.Contains(aProperty.Name) || !_IsPlain(aProperty.PropertyType))
				{
					continue;
				}
				FormTextComponent aComp = AddTextComponent(_Label(aProperty.Name));
				aComp.Enabled = false;
				m_vFields.Add((aProperty, aComp));
			}
		}

		/// <summary>
		/// Shows the object's values.
		/// </summary>
		protected override void OnFormFillIn(object aObject)
		{
			foreach ((PropertyInfo aProperty, FormTextComponent aComp) in m_vFields)
			{
				object oValue = null;
				try
				{
					oValue = aProperty.GetValue(aObject);
				}
				catch (TargetInvocationException)
				{
				}
				aComp.Text = FormatValue(oValue);
			}
		}

		/// <summary>
		/// The text of a value: numbers with the decimals they have (at least two), dates without the time when it is midnight.
		/// </summary>
		public static string FormatValue(object oValue)
		{
			switch (oValue)
			{
				case null:
					return string.Empty;
				case decimal decValue:
					return ModelAmount.FormatAmount(decValue, Math.Max(2, (int)decValue.Scale));
				case DateTime dtValue:
					return dtValue.TimeOfDay == TimeSpan.Zero ? dtValue.ToShortDateString() : dtValue.ToString(CultureInfo.CurrentCulture);
				case bool fValue:
					return fValue ? Txt.Get("ModelObjectPanel_Yes") : Txt.Get("ModelObjectPanel_No");
				default:
					return Convert.ToString(oValue, CultureInfo.CurrentCulture);
			}
		}

		private static bool _IsPlain(Type aType)
		{
			aType = Nullable.GetUnderlyingType(aType) ?? aType;
			return aType == typeof(string) || aType.IsPrimitive || aType.IsEnum || aType == typeof(decimal) || aType == typeof(DateTime);
		}

		internal static string _Label(string sName)
		{
			StringBuilder aBuilder = new StringBuilder(sName.Length + 4);
			for (int i = 0; i < sName.Length; i++)
			{
				if (i > 0 && char.IsUpper(sName[i]) && !char.IsUpper(sName[i - 1]))
				{
					aBuilder.Append(' ');
				}
				aBuilder.Append(sName[i]);
			}
			return aBuilder.ToString();
		}
	}
}
