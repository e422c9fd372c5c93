/*
 * Holds an empty static build entry point, so calling it does nothing.
 */
using UnityEngine;

class Autobuilder
{
	static void PerformBuild ()
	{
	}
}
