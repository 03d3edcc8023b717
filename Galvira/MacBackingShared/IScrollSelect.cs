/*
 * Contract for selecting rows and scrolling to a row by object.
 */
namespace Galvira.MacBackingShared
{
   public interface IScrollSelect
   {
      void SelectRows(object[] aObject);
      void ScrollToRow(object aObject);
   }
}
