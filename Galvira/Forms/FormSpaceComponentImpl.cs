/*
 * Reserves empty vertical space in a form: it has no label or control, and both its height and its
 * minimum height are the spacer value from the constructor.
 */
using System;

using AppKit;

namespace Galvira.Forms
{
  public class FormSpaceComponentImpl : FormComponentImpl
  {
    public FormSpaceComponentImpl(FormPanelImpl aPanel, float fSpacer) : base(aPanel)
    {
      m_fSpacer = fSpacer;
    }

    public override string Text
    {
      get { return "Spacer"; }
      // Text always reads "Spacer", and assignments are ignored.
      set { }
    }

    public override bool HasReadOnlyView
    {
      get { return false; }
    }

    public override NSTextField GetLabel()
    {
      return null;
    }

    public override NSView GetControl()
    {
      return null;
    }

    protected override void SetAccessibilty()
    {
      base.SetAccessibilty();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      // Relayout so the form takes up or releases the gap.
      Form.Layout();

      base.OnVisibleChanged(e);
    }

    public override nfloat GetComponentHeight()
    {
      return m_fSpacer;
    }

    public override nfloat MinHeight
    {
      get { return m_fSpacer; }
    }

    private float m_fSpacer;
  }
}
