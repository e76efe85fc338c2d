/*
 * Wraps a StaticGameObject's GameObject in the base container and adds nothing else.
 */
using UnityEngine;

public class SGOComponentsContainer : GoComponentsContainer
{
    public SGOComponentsContainer( StaticGameObject sgo ) :base ( sgo.gameObject )
	{
    }
}
