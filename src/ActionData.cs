using UnityEngine;

//action to perform during a story, like adding a new story to play on another screen,
//adding information (only one for now) or displaying an image
[CreateAssetMenu(fileName = "ActionData", menuName = "Audace/New Action File", order = 1)]
public class ActionData : BaseIDData
{

}
