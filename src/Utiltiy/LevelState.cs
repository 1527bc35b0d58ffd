/*
 * Process-wide level state: a cleared flag, a fail counter, an arrow flag, bike and vehicle flags,
 * the current level number and a pointer position. The cleared flag and fail counter are private
 * and change only through their methods. The public fields, including CurrentLevel, which
 * PlayerMovement branches on, can be written directly.
 */
using UnityEngine;

namespace Utiltiy
{
	public static class LevelState
	{
		private static bool level;
		private static int failCounter;
		public static bool needarrow = true;
		public static bool bike;
		public static bool vehicle;
		public static int CurrentLevel;
		public static Vector3 pointer;

		public static void MakelevelCleared ()
		{
			level = true;
		}

		public static void levelUncleared ()
		{
			level = false;
		}

		public static  bool levelCleared ()
		{
			return level;
		}

		public static bool isArrowNeeded ()
		{
			return needarrow;
		}

		public static void makeArrowNeeded ()
		{
			needarrow = true;
		}

		public static void ArrowNotNeeded ()
		{
			needarrow = false;
		}

		public static void increasefailCounter ()
		{
			failCounter++;
		}

		public static int getfailCounter ()
		{
			return failCounter;
		}

		public static void resetfailCounter ()
		{
			failCounter = 0;
		}
	}
}
