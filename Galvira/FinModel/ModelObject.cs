using System;
using System.Globalization;
using System.Text.Json.Serialization;

namespace Galvira.FinModel
{
	/// <summary>
	/// The base of every object of the banking model: an id, the object that holds it, its icon, its category,
	/// and its cells in the tables (<see cref="GetTableValue"/>). Changes between BeginUpdate and EndUpdate are saved once.
	/// </summary>
	public abstract class ModelObject
	{
		[JsonInclude, JsonPropertyName("oID")]
		internal long m_nOID;

		[JsonInclude, JsonPropertyName("userCategory")]
		internal string m_sUserCategory;

		[JsonIgnore]
		internal Model m_aModel;

		[JsonIgnore]
		internal ModelObject m_aParent;


		/// <summary>The object's id in its model (0 while it is not added).</summary>
		[JsonIgnore]
		public long OID
		{
			get { return m_nOID; }
		}


		/// <summary>The model the object belongs to.</summary>
		[JsonIgnore]
		public Model Model
		{
			get { return m_aModel; }
		}


		/// <summary>The object or list that holds this object (null while it is not added to the model).</summary>
		[JsonIgnore]
		public ModelObject Parent
		{
			get { return m_aParent; }
		}


		/// <summary>True for a placeholder row that stands for no object (drawn dimmed).</summary>
		[JsonIgnore]
		public virtual bool IsGhost
		{
			get { return false; }
		}


		/// <summary>Name of the object's icon in the tables.</summary>
		[JsonIgnore]
		public virtual string IconName
		{
			get { return null; }
		}


		/// <summary>The overlay drawn over the icon.</summary>
		[JsonIgnore]
		public virtual ModelIconOverlay IconOverlay
		{
			get { return ModelIconOverlay.None; }
		}


		/// <summary>The tooltip of the icon.</summary>
		[JsonIgnore]
		public virtual string IconText
		{
			get { return null; }
		}


		/// <summary>The category the user gave the object ("Main:Sub"; null = none).</summary>
		[JsonIgnore]
		public virtual string UserCategory
		{
			get { return m_sUserCategory; }
			set
			{
				BeginUpdate();
				m_sUserCategory = String.IsNullOrWhiteSpace(value) ? null : value.Trim();
				EndUpdate();
			}
		}


		/// <summary>The icon name of the object's category.</summary>
		public string GetUserCategoryIconName()
		{
			Category aCategory = (m_aModel != null) ? m_aModel.Categories.Find(UserCategory) : null;
			return (aCategory != null) ? aCategory.IconName : "default";
		}


		/// <summary>The tooltip of the object's category icon: the category's full name, or the hint that there is none.</summary>
		public string GetUserCategoryToolTip()
		{
			return String.IsNullOrEmpty(UserCategory) ? Txt.Get("ModelObject_NoCategory") : UserCategory;
		}


		/// <summary>The value of a table cell: raw (string, decimal, DateTime, bool, or a boxed enum for the special columns "Chevron", "BudgetRating"); null for an unknown column.</summary>
		/// <param name="sColumn">Column id</param>
		public virtual object GetTableValue(string sColumn)
		{
			switch (sColumn)
			{
				case "Icon": return IconName;
				case "Category": return UserCategory;
				case "CategoryIcon": return GetUserCategoryIconName();
			}
			return null;
		}


		/// <summary>The text of a cell value (amounts with two decimals, dates short, the rest as text).</summary>
		/// <param name="aColumnInfo">The column (may be null)</param>
		/// <param name="oValue">A value from <see cref="GetTableValue"/></param>
		public string FormatTableValue(TableColumnInfo aColumnInfo, object oValue)
		{
			if (oValue == null)
			{
				return String.Empty;
			}
			if (oValue is decimal)
			{
				return ModelAmount.FormatAmount((decimal)oValue, 2);
			}
			if (oValue is DateTime)
			{
				DateTime tDate = (DateTime)oValue;
				return (tDate == DateTime.MinValue) ? String.Empty : tDate.ToString("d", CultureInfo.CurrentCulture);
			}
			if (oValue is bool)
			{
				return ((bool)oValue) ? "✓" : String.Empty;
			}
			return Convert.ToString(oValue, CultureInfo.CurrentCulture);
		}


		/// <summary>Starts a change of the object; nested calls are counted (an object not yet added to the model is not saved).</summary>
		public void BeginUpdate()
		{
			if (m_aModel != null && IsAttached)
			{
				m_aModel.BeginChange();
			}
		}


		/// <summary>Ends a change: at the outermost level, the model is saved and its views are told.</summary>
		public void EndUpdate()
		{
			if (m_aModel != null && IsAttached)
			{
				m_aModel.OnModified();
				m_aModel.EndChange();
			}
		}


		/// <summary>Sets a data field of the object as one change (BeginUpdate, the new value, EndUpdate): the setter of the model's properties.</summary>
		/// <param name="rField">The field</param>
		/// <param name="value">Its new value</param>
		protected void SetField<T>(ref T rField, T value)
		{
			BeginUpdate();
			rField = value;
			EndUpdate();
		}


		/// <summary>True when the object belongs to the model's data (changes are saved).</summary>
		internal virtual bool IsAttached
		{
			get { return m_aParent != null; }
		}


		/// <summary>Joins the object to its model and parent (on add and after reading).</summary>
		internal virtual void Attach(Model aModel, ModelObject aParent)
		{
			m_aModel = aModel;
			m_aParent = aParent;
			if (m_nOID == 0 && aModel != null)
			{
				m_nOID = aModel.NewOID();
			}
		}
	}
}
