// Stand-in for DOTween's getter and setter delegates, through which a tween reads and writes the value it animates.
namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
