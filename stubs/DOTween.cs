// Stand-in for the tweening library (DG.Tweening): GameController only imports the namespace.
namespace DG.Tweening
{
}
