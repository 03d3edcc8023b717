/*
 * Adds to the shared table-source base a banking form host and a Payments helper built from that
 * host on first request, so subclasses can open banking edit forms.
 */
using AppKit;
using CoreGraphics;
using Foundation;

using Galvira.AppBase;
using Galvira.FinModel;
using Galvira.Forms;
using Galvira.BankingForms;
using Galvira.BankingViews;
using Galvira.TableProcessing;
using Galvira.Mac;

namespace Galvira.MacBackingShared
{
    public abstract class BankingModelViewTableSource : BaseModelViewTableSource
    {
        IBankingFormHost m_aBankingFormHost = null;
        Payments m_aPayments = null;

		public BankingModelViewTableSource(IModelObjectView aModelObjectView, IBankingFormHost aBankingFormHost) :
            base(aModelObjectView, aBankingFormHost)
        {
            m_aBankingFormHost = aBankingFormHost;
		}

        public Payments Payments
        {
            get
            {
                // Created lazily on first access and reused afterwards, so every caller of this
                // property shares one Payments instance per table source.
                if (m_aPayments == null)
                {
                    m_aPayments = new Payments(m_aBankingFormHost);
                }
                return m_aPayments;
            }
        }
    }
}
