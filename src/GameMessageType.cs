/*
 * Names the kinds of game message. Values run from 0 in declaration order, so inserting a member
 * renumbers every later one.
 */
using UnityEngine;

public enum GameMessageType
{
	overtake,
	baddirectionovertake,
	distancemts,
	highspeedseconds,
	checkpoint,
	nightcheckpoint,
	baddirectionseconds,
	winrace,
	winnightrace,
	extremedie,
	buybike,
	changepaint,
	buydriver,
	initIngame,
	endIngame,
	changecamera,
	loadgame,
	shiftGear,
	drunkdriverspawn,
	finishStoryLevel,
	enteredRoadModule,
	give_dailygift
}
