/*
 * Holds an agent logger reference; its Unity callbacks do nothing.
 */
using UnityEngine;

public class RVOAgentLoggerComponent : MonoBehaviour
{
	private RVOAgent.RVOAgentLogger logger;

	void Start()
	{

	}

	void Update()
	{

	}
}
