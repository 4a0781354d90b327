// Stands in for UnityEngine.Events.UnityAction<T0> (Unity's one-argument callback delegate).
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
}
