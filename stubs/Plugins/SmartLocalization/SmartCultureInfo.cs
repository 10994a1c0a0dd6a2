// Stand-in for SmartLocalization's SmartCultureInfo: one language the game's texts are shipped in.
namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public string nativeName;

		public SmartCultureInfo(string languageCode, string nativeName)
		{
			this.languageCode = languageCode;
			this.nativeName = nativeName;
		}
	}
}
