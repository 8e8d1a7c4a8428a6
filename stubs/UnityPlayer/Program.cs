// Stand-in for the Unity player: the start of the game. Loads the first scene, then reads the
// commands listed in the README from standard input, one a line, and runs frames as they ask.
using System;

namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Session session = new Session();
			session.Boot();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!session.Execute(line)) return 0;
			}
			session.Execute("quit");
			return 0;
		}
	}
}
