/*
 * A static queue lets any code post log messages, and each Update of an instance writes at most
 * one of them through DebugExtension.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public  class UpdateLogController: MonoBehaviour {
    private static Queue<string> messages = new Queue<string>();
	
	public static void Log(string msg){
		messages.Enqueue(msg);
	}
	
    public void Update()
    {
		if(messages.Count > 0){
            DebugExtension.Log(messages.Dequeue());
        }
    }	
}
