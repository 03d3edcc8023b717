/*
 * Turns an App Store receipt payload into purchase records by reading a tree of nested encoded
 * objects. AppleReceiptPayload parses the outer bytes, wraps each constructed child in an
 * AppleASN1Set (a type, version and value triple), and builds an AppleReceiptPurchase from the
 * value of every child whose type is 17. AppleReceiptPurchase parses those value bytes in turn,
 * wraps each of its children the same way, and switches on the type to fill its fields. Each
 * attribute's value is itself encoded, so it is parsed once more to get a string, an integer or a
 * date. All parsing happens in the constructors, so every object is read-only once built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using Galvira.Crypto;

namespace  Galvira.InAppPurchase
{
  public class AppleReceiptPurchase
  {
  	/// <summary>
  	/// Attribute type that AppleReceiptPayload compares against to find the children that hold one
  	/// purchase each.
  	/// </summary>
  	public const int TAG = 17; 
    /// <summary>
    /// Attribute type codes matched in _Parse; any child whose type is not listed here is skipped.
    /// </summary>
    private const int QUANTITYTAG                         = 1701;
    private const int PRODUCTIDENTIFIERTAG                = 1702;
    private const int TRANSACTIONIDENTIFIERTAG            = 1703;
	private const int ORIGINALTRANSACTIONIDENTIFIERTAG    = 1705;
    private const int PURCHASEDATETAG                     = 1704;
    private const int ORIGINALPURCHASEDATE                = 1706;
    private const int SUBSCRIPTIONEXPIRATIONDATE          = 1708;
    private const int SUBSCRIPTIONINTRODUCTORYPRICEPERIOD = 1719;
    private const int CANCELLATIONDATE					  = 1712;
    private const int WEBORDERLINEITEMID                  = 1711;
    	
  	private int m_nQuantity;
  	private string m_sProductIdentifier; 
  	private string m_sTrasactionIdentifier;
    private string m_sOriginalIdentifier; 
    private DateTime m_tPurchaseDate;
    private DateTime m_tOriginalPurchaseDate;
    private DateTime m_tSubscriptionExpirationDate;
	private int m_tSubscriptionIntroductoryPricePeriod;
    /// <summary>
    /// MinValue marks an absent date, and it is the same value the other DateTime fields get by
    /// default when their attribute is missing.
    /// </summary>
    private DateTime m_tCancellationDate = DateTime.MinValue;
        
    private int m_nWebOrderLineItemID;
       	          
    /// <summary>
    /// Parsed tree of this purchase's bytes, set in the constructor and read only by _Parse.
    /// </summary>
    private CryDataObject m_aItemsTree;
	/// <summary>
	/// Constructs a purchase based on the receipt data.
	/// </summary>
	/// <param name="vbByte">Byte array with receipt data (usually base64 decoded)</param>
	public AppleReceiptPurchase(byte[] vbByte)
	{
    	// The tree must be parsed before _Parse runs, because _Parse reads nothing but
    	// m_aItemsTree.
    	m_aItemsTree = CryDataObject.Parse(vbByte);
    	_Parse();
    } 
	/// <summary>
	/// The number of items purchased.
	/// </summary>
	public int Quantity
	{
		get { return m_nQuantity; }
	}
	/// <summary>
	/// The product identifier of the item that was purchased. This value corresponds to the productIdentifier property of the SKPayment object stored in the transaction's payment property.
	/// </summary>
	public string ProductIdentifier
	{
		get { return m_sProductIdentifier; }
	}
	/// <summary>
	/// The transaction identifier of the item that was purchased. This value corresponds to the transaction's transactionIdentifier property.
	/// </summary>
	public string TrasactionIdentifier
	{
		get { return m_sTrasactionIdentifier; }
	}
	/// <summary>
	/// The transaction identifier of the original purchase. This value corresponds to the original transaction's transactionIdentifier property. This field is only applicable for Auto-renewable subscriptions.
	/// </summary>
	public string OriginalIdentifier
	{
		get { return m_sOriginalIdentifier; }
	}
	/// <summary>
	/// The date and time that the item was purchased. This value corresponds to the transaction's transactionDate property.
	/// </summary>
	public DateTime PurchaseDate
	{
		get { return m_tPurchaseDate; }
	}
	/// <summary>
	/// For a transaction that restores a previous transaction, the date of the original transaction. This value corresponds to the original transaction's transactionDate property. This field is only applicable for Auto-renewable subscriptions.
	/// </summary>
	public DateTime OriginalPurchaseDate
	{
		get { return m_tOriginalPurchaseDate; }
	}
	
	public DateTime SubscriptionExpirationDate
	{
		get { return m_tSubscriptionExpirationDate; }
	}
	public int SubscriptionIntroductoryPricePeriod
	{
		get { return m_tSubscriptionIntroductoryPricePeriod; }
	}
	public DateTime CancellationDate
	{
		get { return m_tCancellationDate; }
	}
	
	public int WebOrderLineItemID
	{
		get { return m_nWebOrderLineItemID; }
	}	
	
	/// <summary>
	/// If the root is not constructed, every field keeps its default (0, null or MinValue). If a
	/// type appears twice, the later child overwrites the earlier value.
	/// </summary>
	private void _Parse()
	{
		if (!m_aItemsTree.IsConstructed) return;
		
    	foreach (CryDataObject aAttributeCryDataObject in m_aItemsTree.List)
    	{
    		AppleASN1Set aAppleASN1Set = new AppleASN1Set(aAttributeCryDataObject);
    		switch(aAppleASN1Set.Type)
    		{
    			case ORIGINALTRANSACTIONIDENTIFIERTAG:
    				m_sOriginalIdentifier = GetOctectString(aAppleASN1Set);
    			break;				
    			case PRODUCTIDENTIFIERTAG:
    				m_sProductIdentifier = GetOctectString(aAppleASN1Set);
    			break;
    			case QUANTITYTAG:
    				// The quantity is an integer encoded inside the value octets, so the value is
    				// parsed again before the integer is read.
    				m_nQuantity = CryDataObject.Parse(aAppleASN1Set.Value).GetIntegerValue();
    			break;
    			case TRANSACTIONIDENTIFIERTAG:
    				m_sTrasactionIdentifier = GetOctectString(aAppleASN1Set);
    			break;
    			case PURCHASEDATETAG:
    				m_tPurchaseDate = GetOctectDateTime(aAppleASN1Set);
    			break;
    			case ORIGINALPURCHASEDATE:
    				m_tOriginalPurchaseDate = GetOctectDateTime(aAppleASN1Set);
    			break;
    			case SUBSCRIPTIONEXPIRATIONDATE:
    				m_tSubscriptionExpirationDate = GetOctectDateTime(aAppleASN1Set);
    			break;
    			case SUBSCRIPTIONINTRODUCTORYPRICEPERIOD:	
    				m_tSubscriptionIntroductoryPricePeriod = CryDataObject.Parse(aAppleASN1Set.Value).GetIntegerValue();
    			break;
    			case CANCELLATIONDATE:
    				m_tCancellationDate = GetOctectDateTime(aAppleASN1Set);
    			break;
   				case WEBORDERLINEITEMID:
    				m_nWebOrderLineItemID = CryDataObject.Parse(aAppleASN1Set.Value).GetIntegerValue();
    			break;
    		}
    	}
	}	
	
	/// <summary>
	/// Multi-line dump for logging that leaves out PurchaseDate,
	/// SubscriptionIntroductoryPricePeriod and WebOrderLineItemID; InAppPurchaseReceiptImpl writes
	/// it to the console whenever the state is read.
	/// </summary>
	public override string ToString()
	{
		StringBuilder aBuilder = new StringBuilder();
		aBuilder.AppendLine("AppleInAppPurcase\r\n{");
    	aBuilder.AppendLine("ProductIdentifier " + ProductIdentifier);
    	aBuilder.AppendLine("SubscriptionExpirationDate " + SubscriptionExpirationDate.ToString());
    	aBuilder.AppendLine("CancellationDate " + CancellationDate.ToString());
    	
    	aBuilder.AppendLine("Quantity " + Quantity.ToString());
    	aBuilder.AppendLine("OriginalIdentifier " + OriginalIdentifier);
    	aBuilder.AppendLine("OriginalPurchaseDate " + OriginalPurchaseDate.ToString());
    	aBuilder.AppendLine("TrasactionIdentifier " + TrasactionIdentifier);
		aBuilder.AppendLine("\r\n}");
 	    return aBuilder.ToString();
	}
	
	/// <summary>
	/// Parses the value bytes as a nested object and decodes its content as UTF-8 text.
	/// </summary>
	private string GetOctectString(AppleASN1Set aAppleASN1Set)
	{
		return CryDataObject.Parse(aAppleASN1Set.Value).GetStringValue(Encoding.UTF8);
	}
	
	/// <summary>
	/// A null or empty string gives MinValue, the same as a missing attribute. Otherwise
	/// DateTime.Parse uses the current culture, and a string ending in Z comes back converted to
	/// local time. A string it cannot read throws FormatException, and that exception leaves the
	/// constructor.
	/// </summary>
	private DateTime GetOctectDateTime(AppleASN1Set aAppleASN1Set)
	{
		string sOctectString = GetOctectString(aAppleASN1Set);
		if(string.IsNullOrEmpty(sOctectString)) return DateTime.MinValue;
		return DateTime.Parse(sOctectString);
	}
  }

	/// <summary>
	/// Reads a constructed object as at least three children: an integer type, an integer version
	/// and the raw value bytes. If the source is not constructed, Type and Version stay 0 and Value
	/// stays null.
	/// </summary>
	public class AppleASN1Set
	{
		private CryDataObject m_aSouce;
		private Int32 nType;
		private Int32 nVersion;
		private byte[] nValue;
		
				
		public AppleASN1Set(CryDataObject aCryDataObject)
		{
			m_aSouce = aCryDataObject;
			_Parse();
		}
	    
		/// <summary>
		/// Parses the raw bytes first, because _Parse reads only m_aSouce.
		/// </summary>
		public AppleASN1Set(byte[] vbByte)
		{
  			m_aSouce = CryDataObject.Parse(vbByte);
			_Parse();
		}
				
		private void _Parse()
		{
			if(m_aSouce.IsConstructed)
			{
				CryDataObject aTypeCryDataObject = m_aSouce.List[0];
				nType = aTypeCryDataObject.GetIntegerValue();
				
				CryDataObject aVersionCryDataObject = m_aSouce.List[1];
				nVersion = aVersionCryDataObject.GetIntegerValue();

				CryDataObject aValueCryDataObject = m_aSouce.List[2];
				// Keeps the content bytes of the third child without decoding them, so callers
				// parse Value again to get the real data.
				nValue = aValueCryDataObject.Value;
     		}
		}
		
		public Int32 Type
		{
			get { return nType; }
		}
		
		public Int32 Version
		{
			get { return nVersion; }
		}
		
		public byte[] Value
		{
			get { return nValue; }
		}
		
		/// <summary>
		/// Gives back the source object the set was read from.
		/// </summary>
		public CryDataObject CryDataObject
		{
			get { return m_aSouce; }
		}
	}

  /// <summary>
  /// Reads the outer receipt and collects its purchases as soon as it is constructed.
  /// </summary>
  public class AppleReceiptPayload
  {
    private CryDataObject m_aAttributesTree;
    private AppleReceiptPurchase[] vInAppPurcases;
    
	public AppleReceiptPayload(byte[] vbByte)
	{
    	m_aAttributesTree = CryDataObject.Parse(vbByte);
    	vInAppPurcases = _PopulateInAppPurcase();
    }
    
    public AppleReceiptPurchase[] InAppPurcases
    {
    	get { return vInAppPurcases; }
    }
    
    /// <summary>
    /// A root that is not constructed gives an empty array, so InAppPurcases is never null.
    /// Children that are not constructed, or whose type is not AppleReceiptPurchase.TAG, are
    /// skipped, and receipt order is kept. Calling this again reparses and returns a new array but
    /// leaves the stored one unchanged.
    /// </summary>
    public AppleReceiptPurchase[] _PopulateInAppPurcase()
    {
    	if (!m_aAttributesTree.IsConstructed) 
    		return new AppleReceiptPurchase[] { };
    	
    	List<AppleReceiptPurchase> vItems = new List<AppleReceiptPurchase>();
    	
    	foreach (CryDataObject aAttributeCryDataObject in m_aAttributesTree.List)
    	{
    		if (aAttributeCryDataObject.IsConstructed)
    		{
    			AppleASN1Set aAppleAttributeASN1Set = new AppleASN1Set(aAttributeCryDataObject);
    			if (aAppleAttributeASN1Set.Type == AppleReceiptPurchase.TAG)
    			{
    				AppleReceiptPurchase aAppleReceiptPurcase = new AppleReceiptPurchase(aAppleAttributeASN1Set.Value);
    				vItems.Add(aAppleReceiptPurcase);
    			}
    		}
 		}
    	
    	return vItems.ToArray();
    }
	
	/// <summary>
	/// Writes each purchase's dump followed by blank lines, all inside braces.
	/// </summary>
	public override string ToString()
	{
		StringBuilder aBuilder = new StringBuilder();
		aBuilder.AppendLine("AppleReceiptPayload\r\n{");
    	foreach (AppleReceiptPurchase aAppleInAppPurcase in vInAppPurcases)
    	{
      		aBuilder.AppendLine(aAppleInAppPurcase.ToString());
      		aBuilder.AppendLine("\r\n");
      	}
		aBuilder.AppendLine("\r\n}");
 	    return aBuilder.ToString();
	}
  }
}
