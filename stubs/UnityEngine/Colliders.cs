// Stand-in for UnityEngine's Collider and Collider2D: there is no physics; the host sends the
// trigger messages itself with GameObject.SendMessage.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class Collider2D : Behaviour
    {
    }
}
