using System;

namespace Galvira.Forms
	{
	/// <summary>
	/// Base of every menu entry: a command, a menu (strip) or a divider.
	/// Holds what a menu or toolbar shows of it: caption, access key, description, icon and shortcut.
	/// </summary>
	public abstract class CommandInfo : IDisposable
		{
		/// <summary>
		/// The kinds of menu entries.
		/// </summary>
		public enum CommandType
			{
			/// <summary>A command that runs something.</summary>
			Command,
			/// <summary>A line between groups of commands.</summary>
			Divider,
			/// <summary>A menu that holds other commands (a <see cref="CommandStrip"/>).</summary>
			Menu,
			/// <summary>A command shown as a button.</summary>
			Button,
			/// <summary>A command that acts on the selected object.</summary>
			Action,
			/// <summary>A separator in a context menu.</summary>
			Separator,
			/// <summary>A strip of commands shown as a group of buttons.</summary>
			Strip,
			/// <summary>A sub-menu of a context menu.</summary>
			Submenu,
			}

		private readonly string m_sID;
		private readonly CommandType m_nType;
		private string m_sName;
		private string m_sCaptionAccessText;
		private string m_sAutoCaptionAccessText;
		private string m_sDescription;
		private string m_sIconName;
		private CommandShortcutKey m_nShortcutKeys;
		private bool m_fOpensDialog;

		/// <summary>
		/// Creates a menu entry with its ID and kind.
		/// </summary>
		protected CommandInfo(string sID, CommandType nType)
			{
			m_sID = sID;
			m_nType = nType;
			}

		/// <summary>
		/// Releases the listeners of the entry.
		/// </summary>
		public virtual void Dispose()
			{
			// This drops the listeners so the entry no longer holds them.
			NameChanged = null;
			IconChanged = null;
			}

		/// <summary>
		/// Raised when <see cref="Name"/> changes.
		/// </summary>
		public event EventHandler NameChanged;

		/// <summary>
		/// Raised when <see cref="IconName"/> changes.
		/// </summary>
		public event EventHandler IconChanged;

		/// <summary>
		/// The ID of the entry (unique within its menus).
		/// </summary>
		public string ID
			{
			get { return m_sID; }
			}

		/// <summary>
		/// The kind of the entry.
		/// </summary>
		public CommandType Type
			{
			get { return m_nType; }
			}

		/// <summary>
		/// The caption as shown, without the access key marker "_".
		/// </summary>
		public string Name
			{
			get { return m_sName; }
			set
				{
				// The event is raised only on a real change.
				if (value != m_sName)
					{
					m_sName = value;
					OnNameChanged(EventArgs.Empty);
					}
				}
			}

		/// <summary>
		/// The caption with its access key marked by a "_" before the key ("_Open…", "Re_name…").
		/// Setting it also sets <see cref="Name"/> (the caption without the marker).
		/// </summary>
		public string CaptionAccessText
			{
			// The caption's own access text wins over the one the menu chose.
			get { return m_sCaptionAccessText ?? m_sAutoCaptionAccessText; }
			set
				{
				m_sCaptionAccessText = value;
				// Name goes through its setter, so NameChanged is raised only when the stripped
				// caption differs.
				Name = RemoveAccessMarker(value);
				}
			}

		/// <summary>
		/// True if the caption names its own access key.
		/// </summary>
		public bool HasCaptionAccessText
			{
			// Only the caption's own text counts here; a text with only "__" pairs has no key.
			get { return GetAccessKey(m_sCaptionAccessText) != '\0'; }
			}

		/// <summary>
		/// The caption with an access key chosen by the menu (<see cref="CommandStrip.AssignCaptionAccessKeys"/>).
		/// </summary>
		public string AutoCaptionAccessText
			{
			get { return m_sAutoCaptionAccessText; }
			set { m_sAutoCaptionAccessText = value; }
			}

		/// <summary>
		/// True if the access key of the caption (its own or the one the menu chose) is the given character.
		/// </summary>
		public bool MatchCaptionAccessKey(char chAccessKey)
			{
			// This falls back to the menu's choice when the caption names no key.
			char chKey = GetAccessKey(HasCaptionAccessText ? m_sCaptionAccessText : m_sAutoCaptionAccessText);
			if (chKey == '\0')
				{
				return false;
				}
			// The match ignores case, using the invariant culture.
			return char.ToUpperInvariant(chKey) == char.ToUpperInvariant(chAccessKey);
			}

		/// <summary>
		/// A longer text that explains the entry (tool tip).
		/// </summary>
		public string Description
			{
			get { return m_sDescription; }
			set { m_sDescription = value; }
			}

		/// <summary>
		/// The name of the entry's icon, or null.
		/// </summary>
		public string IconName
			{
			get { return m_sIconName; }
			set
				{
				if (value != m_sIconName)
					{
					m_sIconName = value;
					OnIconChanged(EventArgs.Empty);
					}
				}
			}

		/// <summary>
		/// The keyboard shortcut of the entry.
		/// </summary>
		public CommandShortcutKey ShortcutKeys
			{
			get { return m_nShortcutKeys; }
			set { m_nShortcutKeys = value; }
			}

		/// <summary>
		/// True if the entry opens a dialog (its caption ends with "…" in a menu).
		/// </summary>
		public bool OpensDialog
			{
			get { return m_fOpensDialog; }
			set { m_fOpensDialog = value; }
			}

		/// <summary>
		/// Raises <see cref="NameChanged"/>.
		/// </summary>
		protected virtual void OnNameChanged(EventArgs e)
			{
			NameChanged?.Invoke(this, e);
			}

		/// <summary>
		/// Raises <see cref="IconChanged"/>.
		/// </summary>
		protected virtual void OnIconChanged(EventArgs e)
			{
			IconChanged?.Invoke(this, e);
			}

		/// <summary>
		/// The text without its access key marker; "__" stands for a plain "_".
		/// </summary>
		private static string RemoveAccessMarker(string sText)
			{
			if (string.IsNullOrEmpty(sText))
				{
				return sText;
				}
			var aBuilder = new System.Text.StringBuilder(sText.Length);
			for (int nIndex = 0; nIndex < sText.Length; nIndex++)
				{
				if (sText[nIndex] == '_')
					{
					// Every single "_" is dropped, not just the first, and "__" yields one "_".
					// "Re_name…" becomes "Rename…", and "Save__As" becomes "Save_As".
					if (nIndex + 1 < sText.Length && sText[nIndex + 1] == '_')
						{
						aBuilder.Append('_');
						nIndex++;
						}
					continue;
					}
				aBuilder.Append(sText[nIndex]);
				}
			return aBuilder.ToString();
			}

		/// <summary>
		/// The character after the first single "_" of the text, or '\0'.
		/// </summary>
		private static char GetAccessKey(string sText)
			{
			if (string.IsNullOrEmpty(sText))
				{
				return '\0';
				}
			// The loop stops before the last character, so a trailing "_" names no key. "A__B_c"
			// gives 'c'.
			for (int nIndex = 0; nIndex < sText.Length - 1; nIndex++)
				{
				if (sText[nIndex] == '_')
					{
					if (sText[nIndex + 1] == '_')
						{
						// This skips the second "_" of a pair so it isn't read as a marker.
						nIndex++;
						continue;
						}
					return sText[nIndex + 1];
					}
				}
			return '\0';
			}
		}
	}
