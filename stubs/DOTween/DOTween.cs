// Stand-in for DOTween (DG.Tweening tweening library): the game only imports the namespace, so this
// placeholder is all there is.
namespace DG.Tweening
{
	public static class DOTween { }
}
