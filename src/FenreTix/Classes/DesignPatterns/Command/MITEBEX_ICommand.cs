namespace FenreTix.Classes.DesignPatterns.Command
{
	/// <summary>
	/// Command that takes a parameter and returns nothing.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ICommand<ParamType>
	{
		void Execute(ParamType param);
	}
	/// <summary>
	/// Command that returns a result of type ReturnType.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ICommand<ParamType, ReturnType>
	{
		/// <summary>
		/// Executes the command sent to the receiver
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		ReturnType Execute(ParamType param);
	}
	/// <summary>
	/// Command run on behalf of an identity of type IdentityType.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_ICommand<ParamType, ReturnType, IdentityType>
	{
		/// <summary>
		/// Executes the command sent to the receiver with a Security Identity
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		ReturnType Execute(ParamType param, IdentityType identity);
	}
}
