// The game names the networking library's classes by the names below; each stands for the library's class.
global using MonobitNetwork = AlneTec.NormerelNetwork;
global using MonobitView = AlneTec.NormerelView;
global using MonobitPlayer = PelnoTia.NormerelPlayer;
global using MonobitTargets = PelnoTia.NormerelTargets;
global using MonobitStream = PelnoTia.NormerelStream;
global using MonobitMessageInfo = PelnoTia.NormerelMessageInfo;
global using Definitions = PelnoTia.Definitions;
