/*
 * Lazily builds one shared Edit from the first path given and returns it on every call; later
 * paths are ignored.
 */
namespace BrataRex.Communication.Server.WebService.USER
{
	public class EDITFactory
	{
		private static Edit userSingleton = null;

		private EDITFactory()
		{
		}

		public static IEDIT GetInstance(string UserDBPath)
		{
			if (userSingleton == null)
			{
				userSingleton = new Edit(UserDBPath);
			}
			return userSingleton;
		}
	}
}
