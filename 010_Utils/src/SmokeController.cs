/*
 * Restarts this object's stopped particle system during a physics step once its position is no
 * longer under the local player's fog.
 */
using UnityEngine;

public class SmokeController : MonoBehaviour 
{
  Player player = null;

	// Use this for initialization
  void Start () 
  {
    PlayersController pc = BattleControllers.GetPlayersController();
    player = pc.GetLocalPlayer();
  }
	
  void FixedUpdate () 
  {
    if(GetComponent<ParticleSystem>().isStopped == true)
    {
      if(player.IsPointUnderFog(this.transform.position) == false)
      {
        GetComponent<ParticleSystem>().Play();
      }
    }
  }
}
