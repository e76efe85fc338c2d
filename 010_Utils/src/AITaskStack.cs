/*
 * Keeps an object's movement tasks as a stack whose top is the active task. Pushing pauses the
 * previous top and starts the new one. Popping stops the top and resumes the one beneath. Purging
 * refills an emptied stack with the owner's default task. The owner is held only by weak
 * reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AITaskStack
{
    private readonly WeakReference                  ownerRef;
    private readonly Stack<AITaskBase>              movementTasks = new Stack<AITaskBase>();

    public AITaskStack(ObvoNexGameObject obj)
    {
        ownerRef = new WeakReference(obj);
    }

    private ObvoNexGameObject GetOwner()
    {
        return ownerRef.Target as ObvoNexGameObject;
    }

    public void Push(AITaskBase task)
    {
        AITaskBase lastTask = null;
        if (movementTasks.Count > 0)
            lastTask = movementTasks.Peek();

        // The new task is pushed before the old one is paused, so Peek already returns the new
        // task while Pause runs.
        movementTasks.Push(task);

        if (lastTask != null)
            lastTask.Pause();

        task.Start();
    }

    public void Pop()
    {
        // Stack<T>.Pop throws InvalidOperationException when the stack is empty, so pops must not
        // outnumber pushes.
        AITaskBase task = movementTasks.Pop();
        task.Stop();
        if (movementTasks.Count > 0)
            movementTasks.Peek().Resume();
    }

    public AITaskBase Peek()
    {
        AITaskBase result = null;

        if (movementTasks != null && movementTasks.Count > 0)
        {
            result = movementTasks.Peek();
        }

        return result;
    }

    /// <summary>
    /// Example: with three tasks and tasksLeftOver 1, two are popped, each stopped and the next
    /// resumed; with 0, the stack empties and the default task is pushed and started.
    /// </summary>
    public void Purge(int tasksLeftOver = 0)
    {
        while (movementTasks.Count > tasksLeftOver)
        {
            Pop();
        }
        if (movementTasks.Count == 0)
            Push(GetOwner().GetDefaultMovementTask());
    }

    public void Clear()
    {
        Purge(0);
    }

    public void ReplaceTasksWithBehavior(UnitBehaviorBase newBehavior)
    {
        bool bFirst = true;
        Stack<AITaskBase> newTasks = new Stack<AITaskBase>();
        // Tasks come off top first and land reversed in newTasks; the second loop reverses them
        // again, restoring the original order. Only the top task's replacement is left
        // unsuspended, and each old task is detached.
        while (movementTasks.Count > 0)
        {
            AITaskBase task = movementTasks.Pop();
            AITaskBase newTask = newBehavior.GetCorrespondingTask(task);
            newTasks.Push(newTask);
            task.Detach();
            if (!bFirst)
                newTask.Suspend();
        
            bFirst = false;
        }
        movementTasks.Clear();
        while (newTasks.Count > 0)
        {
            movementTasks.Push(newTasks.Pop());
        }
    }
}
