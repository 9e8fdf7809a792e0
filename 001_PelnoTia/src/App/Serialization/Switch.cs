namespace App.Serialization
{
	/// <summary>
	/// Notifies the behaviours with the arguments of the first ErrorCase whose code matches.
	/// </summary>
	internal class Switch
	{
		private readonly byte code;

		private bool handled;

		public Switch(byte code)
		{
			this.code = code;
		}

		/// <summary>
		/// arguments: the message, then its parameters.
		/// </summary>
		public Switch ErrorCase(ResultCodes caseCode, object[] arguments)
		{
			if (!handled && (byte)caseCode == code)
			{
				handled = true;
				object[] parameters = new object[arguments.Length - 1];
				System.Array.Copy(arguments, 1, parameters, 0, parameters.Length);
				MultiplayerPeer.NotifyAllBehaviours((PelnoTia.NormerelNetworkingMessage)arguments[0], parameters);
			}
			return this;
		}
	}
}
