namespace Due.ApplicationInfo
{
	/// <summary>
	/// Pacchetto di installazione restituito dal servizio di download
	/// </summary>
	public class Due_SoftwareInstallerPackage
	{
		public byte[] Content { get; set; }
		public string AlternativeContentUri { get; set; }

		public override string ToString()
		{
			return string.Format("Content={0} bytes, AlternativeContentUri={1}", Content == null ? 0 : Content.Length, AlternativeContentUri);
		}
	}
}
