/*
 * Declares a fixed set of named profiling scopes as static fields; each is built by NewScope,
 * which sets its short name and records it in the shared scopes list in declaration order. Callers
 * bracket a section with Open and Close on the matching scope, as the animator and road code do.
 */
using System.Collections;

public class ProfilerScope
{
		public string name;

		public void Open ()
		{
		}

		public void Close ()
		{
		}
}

public class Profiler
{
		static ArrayList scopes = new ArrayList ();
		public static int tikCounter = 0;

		public static ProfilerScope level = NewScope ("lv");
		public static ProfilerScope levelEnemies = NewScope ("Eu");
		public static ProfilerScope levelRemoveEnemies = NewScope ("Er");
		public static ProfilerScope insertEnemies = NewScope ("Ea");
		public static ProfilerScope levelUI = NewScope ("ui");
		public static ProfilerScope input = NewScope ("in");
		public static ProfilerScope animator = NewScope ("Au");
		public static ProfilerScope animatorAction = NewScope ("Ar");
		public static ProfilerScope road = NewScope ("rd");
		public static ProfilerScope debugOutput = NewScope ("db");

		static ProfilerScope NewScope (string name)
		{
				ProfilerScope ps = new ProfilerScope ();
				ps.name = name;
				scopes.Add (ps);
				return ps;
		}
}
