using System.IO;

namespace DrawTools.Properties
{
	/// <summary>
	/// The label format tables shipped with the program (Resources/*.txt, embedded).
	/// </summary>
	internal static class Resources
	{
		internal static string AveryA4 { get { return Read("AveryA4.txt"); } }
		internal static string AveryUS { get { return Read("AveryUS.txt"); } }

		private static string Read(string name)
		{
			using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("DrawTools.Resources." + name))
			using (StreamReader reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}
	}
}
