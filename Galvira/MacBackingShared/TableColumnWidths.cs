/*
 * Gathers fixed width values for table columns in one place: four minimum widths and a larger set
 * of default widths, each named after the column it sizes. The class is static and not public, and
 * its constants are internal, so they are shared only within this assembly.
 */
namespace Galvira.MacBackingShared
{
   static class TableColumnWidths
   {
      /// <summary>
      /// Each minimum width pairs with the default width of the same suffix. For example, PURPOSE
      /// has a minimum of 140 and a default of 182.
      /// </summary>
      internal const int MINIMUMWIDTH_PAYEEPAYERNAME = 96;
      internal const int MINIMUMWIDTH_PURPOSE = 140;
      internal const int MINIMUMWIDTH_PORTFITEM_NAME = 96;
      internal const int MINIMUMWIDTH_OUTBOX_ORDERTEXT = 96;

      /// <summary>
      /// Defaults for general columns such as names, amounts, dates, account and bank identifiers,
      /// and payment references.
      /// </summary>
      internal const int DEFAULTWIDTH_ADDRESS = 48;
      internal const int DEFAULTWIDTH_ACCTNAME = 108;
      internal const int DEFAULTWIDTH_ACCTNO = 86;
      internal const int DEFAULTWIDTH_AMOUNT = 108;
      internal const int DEFAULTWIDTH_BANKCODE = 104;
      internal const int DEFAULTWIDTH_BANKNAME = 48;
      internal const int DEFAULTWIDTH_BIC = 90;
      internal const int DEFAULTWIDTH_CATEGORY = 108;
      internal const int DEFAULTWIDTH_COUNTRYCODE = 26;
      internal const int DEFAULTWIDTH_CREDITORID = 86;
      internal const int DEFAULTWIDTH_CURRENCYCODE = 36;
      internal const int DEFAULTWIDTH_DATE = 80;
      internal const int DEFAULTWIDTH_ENDTOENDID = 86;
      internal const int DEFAULTWIDTH_ENTRYTEXT = 86;
      internal const int DEFAULTWIDTH_IBAN = 176;
      internal const int DEFAULTWIDTH_INDEX = 36;
      internal const int DEFAULTWIDTH_ISIN = 86;
      internal const int DEFAULTWIDTH_MANDATEID = 86;
      internal const int DEFAULTWIDTH_NOTES = 90;
      internal const int DEFAULTWIDTH_LOCALINSTRUMENT = 48;
      internal const int DEFAULTWIDTH_OID = 74;
      internal const int DEFAULTWIDTH_ORDERID = 86;
      internal const int DEFAULTWIDTH_ORIGINATORID = 86;
      internal const int DEFAULTWIDTH_BANKREF = 86;
      internal const int DEFAULTWIDTH_PAYEEPAYERNAME = 90;
      internal const int DEFAULTWIDTH_PURPOSE = 182;
      internal const int DEFAULTWIDTH_SEQUENCETYPE = 48;
      internal const int DEFAULTWIDTH_SVCLVL = 40;
      internal const int DEFAULTWIDTH_TEXTKEY = 26;
      internal const int DEFAULTWIDTH_TEXTKEYEXT = 40;

      /// <summary>
      /// Defaults for portfolio item columns.
      /// </summary>
      internal const int DEFAULTWIDTH_PORTFITEM_INTERESTRATE = 40;
      internal const int DEFAULTWIDTH_PORTFITEM_NAME = 160;
      internal const int DEFAULTWIDTH_PORTFITEM_PRICE = 64;
      internal const int DEFAULTWIDTH_PORTFITEM_QUANTITY = 100;
      internal const int DEFAULTWIDTH_PORTFITEM_YIELD = 64;

      /// <summary>
      /// Defaults for outbox order columns.
      /// </summary>
      internal const int DEFAULTWIDTH_OUTBOX_ORDERREFERENCE = 36;
      internal const int DEFAULTWIDTH_OUTBOX_ORDERSTATE = 80;
      internal const int DEFAULTWIDTH_OUTBOX_ORDERTAG = 80;
      internal const int DEFAULTWIDTH_OUTBOX_ORDERTEXT = 160;
      internal const int DEFAULTWIDTH_OUTBOX_ORDERTYPEABBR = 36;
      internal const int DEFAULTWIDTH_OUTBOX_ORDERTYPETEXT = 80;

      /// <summary>
      /// Defaults for the standing order and statement entry columns.
      /// </summary>
      internal const int DEFAULTWIDTH_STANDINGORDER_DETAILS = 72;
      internal const int DEFAULTWIDTH_STMTENTRY_PRIMANOTA = 64;
      internal const int DEFAULTWIDTH_STMTENTRY_RECEIPT = 64;

      /// <summary>
      /// Defaults for payee columns.
      /// </summary>
      internal const int DEFAULTWIDTH_PAYEE_COMMENT = 120;
      internal const int DEFAULTWIDTH_PAYEE_CUSTOMERID = 100;

      /// <summary>
      /// Defaults for contact columns.
      /// </summary>
      internal const int DEFAULTWIDTH_CONTACTNAME = 120;
      internal const int DEFAULTWIDTH_CONTACTUSERID = 120;
      internal const int DEFAULTWIDTH_CONTACTPROTOCOL = 120;
   }
}
