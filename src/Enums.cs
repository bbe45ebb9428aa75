/*
 * Shared enumerations for game settings, UI anchoring, camera and game state, match endings,
 * network packets, highway pieces, interpolation and weather. Each member takes an int value from
 * zero in declaration order, so adding or reordering members changes any value already stored or
 * compared by number.
 */
using UnityEngine;

public enum AdNetwork{
	Chartboost,
	Alternate,
	Split,
	Vungle
}

public enum AnchorAxis{
	X,
	Y
}

public enum AnchorSide{
	ScreenTop,
	ScreenRight,
	ScreenBottom,
	ScreenLeft
}

public enum Axis{
	XAxis,
	YAxis,
	ZAxis
}

public enum ButtonType{
	NewGame,
	Store,
	LocalScores,
	Singleplayer,
	PoliceOutrun,
	Multiplayer,
	MoreGames,
	Quit
}

public enum CameraState{
	Moving,
	FollowingPlayer,
	Crashing
}

public enum CameraType{
	First, 
	Third,
	Birdseye
}

public enum DisconnectReason{
	OpponentLeft,
	Timeout
}

public enum EndGameType{
	Crashed,
	FinishedOnline,
	OpponentQuit,
	ConnectionTooSlow,
	Quit,
	Reset
}

public enum GameState{
	Playing,
	Crashing,
	EndGame
}

public enum GameType{
	Arcade,
	ArcadeMultiplayer,
	Fugitive
}

public enum HighwaySegmentType{
	Straight,
	CurveRight,
	CurveLeft
}

/// <summary>
/// Same members as Vector3InterpolationFunction, but the two are separate types and need a cast to
/// convert.
/// </summary>
public enum InterpolationFunction{
	Lerp,
	Hermite,
	Berp
}

public enum MatchEnd{
	Crash,
	HighScore,
	PlayerLeft
}

/// <summary>
/// Both peers must keep the same order, since packets are told apart by these values.
/// </summary>
public enum PacketType{
	DISCONNECT,
	OPPONENT_READY,
	OPPONENT_READY_ACK,
	MATCH_START_TIME,
	TIME_REQUEST,
	CLOCK_SYNC,
	OPPONENT_IN_GAME,
	PRE_SPAWN_OBJECTS,
	SPAWN_OBJECT,
	INCREASE_SPEED,
	MOTORCYCLE_UPDATE,
	SCORE,
	CRASH,
	OPPONENT_WANTS_REMATCH
}

public enum ScoreboardType{
	MainLeaderboard,
	LocalLeaderboard,
	Stats
}

/// <summary>
/// Has the same members as AnchorAxis; members of the two types are not interchangeable without a
/// cast.
/// </summary>
public enum StretchAxis{
	X,
	Y
}

public enum Vector3InterpolationFunction{
	Lerp,
	Hermite,
	Berp
}

public enum WeatherState{
	Day,
	Rainy,
	Night
}
