// The game's enums. GetTeamId in RankingController numbers the teams in the order of Team.
namespace ObriRia { }

public enum GameTagObject { Null, ControllersContainer, PlayerRoot, Player, PlayerTurn, MainCamera, Coin, Wall, Ground, PoolContainer, PoolObject, TurnCurveList, GlebasRoot, Special_Jump, Special_Magnet, Special_Magnet_Collider, Special_Slowdown, Special_2x, Special_Blocker, WallSlide, ClippingCamera, PickCoinEffect, FrontCollisionObject, Ball, MoedaAnimActivator }

public enum PoolType { Coin, ManWall, Ambulance, GolfCart, Barrier_SlideUnder, Barrier_JumpOver, Barrier_SlideJump, Container, ContainerRamp, Ball }

public enum Quality { Low, High }

/// <summary>
/// LayoutScreen.Null has no layout object in Screen.LayoutOf.
/// </summary>
public enum LayoutScreen { Null, PickTeam, Home, Game, End, Ranking, Settings, Unlock }

public enum Soundtrack { Menu, Game }

public enum InputDirection { Null, Left, Right, Up, Down }

public enum Lane { Left, Middle, Right }

/// <summary>
/// The order is the number of quarter turns from +Z, as Screen.Ahead uses it: ForwardX is 90°,
/// NegativeZ 180°, NegativeX 270°.
/// </summary>
public enum LevelDirection { ForwardZ, ForwardX, NegativeZ, NegativeX }

public enum CollisionSide { Null, Left, Right }

public enum Character { Badu, Barrico, Jijo }

/// <summary>
/// Team numbers are saved in PlayerPrefs and sent to the ranking from 1 in this order, and the
/// names build shirt and score key names, so renaming or reordering changes both.
/// </summary>
public enum Team { ABC, Amarelo, America, Asa_de_Arapiraca, Azul, Branco, Chapecoense, Corinthians, Coritiba, CRB, Figueirense, Flamengo, Parana, Paranaense, SportRecife, Verde, Vitoria }

public enum GameSpecial { None, Escudo, SlowTime, DoubleCoin, DoubleJump, Magnet }

public enum GameAudioClip { Colisao, ColisaoLateral, Rasteira, Pulo, PuloMola }

public enum CameraPosition { PlayingGame, PlayerDead }
