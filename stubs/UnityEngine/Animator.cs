// Stand-in for the engine: Animator, plain. A bool set is written to the log.
namespace UnityEngine
{
	public partial class Animator : Behaviour
	{
		public void SetBool(string name, bool value) { Debug.Log("[anim] " + this.name + " " + name + " = " + value); }
	}
}
