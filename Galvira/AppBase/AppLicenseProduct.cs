namespace Galvira.AppBase
	{
	/// <summary>
	/// A product that a licence key is for; a key's first group names it.
	/// </summary>
	public class AppLicenseProduct
		{
		/// <summary>
		/// A product with its key prefix and name.
		/// </summary>
		public AppLicenseProduct(string sKeyPrefix, string sName)
			{
			KeyPrefix = sKeyPrefix;
			Name = sName;
			}

		/// <summary>The first group of this product's keys.</summary>
		public string KeyPrefix { get; }

		/// <summary>The product's name.</summary>
		public string Name { get; }
		}
	}
