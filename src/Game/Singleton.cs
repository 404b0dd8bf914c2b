/*
 * Each constructed T overwrites the shared static slot for that T, so Instance returns the most
 * recently created object.
 */
namespace Game
{
	//--------------------------------------
	// 普通单例基类：new 时登记自己
	//--------------------------------------
	public class Singleton<T> where T : class
	{
		public static T instance;

		public static T Instance { get { return instance; } }

		protected Singleton()
		{
			instance = this as T;
		}
	}
}
