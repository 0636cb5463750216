/*
 * Declares impmode, a compile-time string constant naming a .dll file.
 */
using UnityEngine;

public class Plugin
{
	public const string impmode = "rs2_plugin.dll";
}
