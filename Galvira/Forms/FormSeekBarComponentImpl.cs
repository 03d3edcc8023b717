/*
 * Wraps an NSSlider as an integer form component. The base component's MinValue, MaxValue,
 * Increment and Value are pushed into the slider by the On...Changed overrides. When the user
 * moves the slider, the Activated event writes its position back into Value.
 */
using System;
using AppKit;
using Foundation;

namespace Galvira.Forms
{
public class FormSeekBarComponentImpl : FormSeekBarComponent
{
	public FormSeekBarComponentImpl(FormPanelImpl aPanel) : base(aPanel)
	{
		m_aSeekBar = new NSSlider();

		// The range is copied at construction and again whenever OnRangeChanged fires.
		m_aSeekBar.MinValue = MinValue;
		m_aSeekBar.MaxValue = MaxValue;

		SetComponentView(m_aSeekBar, null, null, null);

		SetAccessibilty();
		m_aSeekBar.Activated += Slider_ValueChanged;
	}
	protected override void Dispose(bool fDisposing)
    {
        if (m_aSeekBar != null)
        {
			// Removing the handler keeps later slider activations from writing into a disposed
			// component.
			m_aSeekBar.Activated -= Slider_ValueChanged;
        }

		base.Dispose(fDisposing);
    }

    public override bool HasReadOnlyView => false;

    protected override void OnEnabledChanged(EventArgs e)
    {
        m_aSeekBar.Enabled = EffectiveEnabled;

        base.OnEnabledChanged(e);
    }

    public override nfloat GetComponentHeight()
    {
        m_aSeekBar.SizeToFit();

        return m_aSeekBar.Frame.Height;
    }

    public override NSView GetControl()
    {
        return m_aSeekBar;
    }

    protected override void SetAccessibilty()
    {
        base.SetAccessibilty();
    }

    protected override void OnRangeChanged(EventArgs e)
	{
		m_aSeekBar.MinValue = MinValue;
		m_aSeekBar.MaxValue = MaxValue;

		base.OnRangeChanged(e);
	}

	protected override void OnIncrementChanged(EventArgs e)
	{
		// Increment becomes the slider's alternate step value.
		m_aSeekBar.AltIncrementValue = Increment;

		base.OnIncrementChanged(e);
	}

    protected override void OnValueChanged(EventArgs e)
    {
        m_aSeekBar.DoubleValue = Value;

        base.OnValueChanged(e);
    }

    void Slider_ValueChanged(object sender, EventArgs arg)
	{
		// The slider's double value is truncated to an integer, so 4.9 becomes 4.
		Value = (int)m_aSeekBar.DoubleValue;
	}

    NSSlider m_aSeekBar;
}
}
