using System;
using AppKit;

namespace Galvira.MacBackingShared;

/// <summary>
/// Pairs an image with a tool tip and a vertical offset for a table cell; the constructor sets only
/// image and tool tip, so VOffset starts at zero.
/// </summary>
public class ModelTableViewImage {
	private NSImage m_aImage;
	private String m_sToolTip;
	private Int32 m_nOffset;

	public ModelTableViewImage(NSImage aImage, String sToolTip) {

		m_aImage = aImage;
		m_sToolTip = sToolTip;

	}

	public NSImage Image {
		get { return m_aImage; }
		set { m_aImage = value; }
	}

	public String ToolTip {
		get { return m_sToolTip; }
		set { m_sToolTip = value; }
	}

	public Int32 VOffset {
		get { return m_nOffset; }
		set { m_nOffset = value; }
	}
}
