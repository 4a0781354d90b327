// Not a stand-in itself: lets the test project (Game.Tests) read what the SDK stand-ins in this
// folder keep in memory (their internal records: Facebook app events, AppsFlyer and Google
// Analytics events, Play Games achievements and scores, scheduled local notifications).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]
