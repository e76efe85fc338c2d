/*
 * Wraps the native library named rvo as a lazily created singleton, passing each call straight
 * through to a matching extern. Callers get Instance, which runs RVOinit once, then add agents and
 * obstacles and keep the int ids they return for the setters, getters and removers. Positions and
 * velocities cross the boundary as separate x and y floats. Obstacle vertices are copied into a
 * pinned tmpVector array so the native side can read them through a raw pointer. DeInitialize
 * calls RVOdeinit and drops the instance, so the next Instance read builds and initializes a new
 * one.
 */
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Interop with RVO dll
/// </summary>
public class Simulator
{
    /// <summary>
    /// Each extern binds by its own method name to an export of the native library rvo, which is
    /// loaded on the first call to any of them.
    /// </summary>
    [DllImport("rvo")]
    private static extern void RVOinit();
    [DllImport("rvo")]
    private static extern void RVOsetAgentPriority(int id, int priority);
    [DllImport("rvo")]
    private static extern void RVOsetAgentRadius(int id, float radius);
    [DllImport("rvo")]
    private static extern void RVOsetAgentMaxSpeed(int id, float speed);
    [DllImport("rvo")]
    private static extern void RVOsetAgentPosition(int id, float x, float y);
    [DllImport("rvo")]
    private static extern void RVOsetAgentPrefVelocity(int id, float x, float y);
    [DllImport("rvo")]
    private static extern void RVOsetAgentSurface(int id, int surface);
    [DllImport("rvo")]
    private static extern void RVOdoStep();
    [DllImport("rvo")]
    private static extern void RVOsetTimeStep(float timestep);
    [DllImport("rvo")]
    private static extern void RVOsetAgentDefaults(  float neighborDist, int maxNeighbors, float timeHorizon, float timeHorizonObst,
                                                    float radius, float maxSpeed, float x, float y );
    [DllImport("rvo")]
    private static extern int RVOaddAgent(float x, float y);
    [DllImport("rvo")]
    private static extern void RVOremoveAgent(int agentID);
    [DllImport("rvo")]
    private static extern void RVOremoveObstacle(int id);
    [DllImport("rvo")]
    private static extern void RVOremoveDynamicObstacle(int id);
    /// <summary>
    /// Returns a tmpVector by value; the getters below copy its x and y fields into a Unity
    /// Vector2.
    /// </summary>
    [DllImport("rvo")]
    private static extern tmpVector RVOgetAgentPosition(int agentID);
    [DllImport("rvo")]
    private static extern tmpVector RVOgetAgentVelocity(int agentID);
    [DllImport("rvo")]
    private static extern float RVOgetTimeStep();
    /// <summary>
    /// Takes the address of count contiguous tmpVector items plus a surface id, and returns an int
    /// id for the new obstacle.
    /// </summary>
    [DllImport("rvo")]
    private static extern int RVOaddObstacle(System.IntPtr points, int count, int surfaceID);
    [DllImport("rvo")]
    private static extern int RVOaddDynamicObstacle(System.IntPtr points, int count, int surfaceID);
    [DllImport("rvo")]
    private static extern void RVOremoveAllDynamicObstacles();
    [DllImport("rvo")]
    private static extern void RVOprocessObstacles();
    [DllImport("rvo")]
    private static extern void RVOprocessDinamicObstacles();
    [DllImport("rvo")]
    private static extern void RVOclear();
    [DllImport("rvo")]
    private static extern void RVOdeinit();

    /// <summary>
    /// Null until Instance is first read, and null again after DeInitialize.
    /// </summary>
    static Simulator simulator;

    /// <summary>
    /// Singleton instance
    /// </summary>
    public static Simulator Instance
    {
        get {
            // The first read builds the object and calls RVOinit, and later reads return that same
            // object until DeInitialize resets the field.
            if ( simulator == null )
            {
                simulator = new Simulator();
                simulator.Initialize();
            }
            return simulator;
        }
    }

    /// <summary>
    /// Initilize simulator
    /// </summary>
    private void Initialize()
    {
        RVOinit();
    }

    public void setAgentPriority( int id, int priority )
    {
        RVOsetAgentPriority(id, priority);
    }

    public void setAgentRadius( int id, float radius )
    {
        RVOsetAgentRadius(id, radius);
    }

    public void setAgentMaxSpeed( int id, float speed )
    {
        RVOsetAgentMaxSpeed(id, speed);
    }

    public void setAgentPosition( int id, UnityEngine.Vector2 pos )
    {
        RVOsetAgentPosition(id, pos.x, pos.y);
    }

    public void setAgentPrefVelocity( int id, UnityEngine.Vector2 vel )
    {
        RVOsetAgentPrefVelocity(id, vel.x, vel.y);
    }

    public void setAgentSurface( int id, int surface )
    {
        RVOsetAgentSurface(id, surface);
    }

    public void setTimeStep( float timestep )
    {
        RVOsetTimeStep(timestep);
    }

    public void setAgentDefaults( float neighborDist, int maxNeighbors, float timeHorizon, float timeHorizonObst,
                                                    float radius, float maxSpeed, UnityEngine.Vector2 pos )
    {
        RVOsetAgentDefaults(neighborDist, maxNeighbors, timeHorizon, timeHorizonObst, radius, maxSpeed, pos.x, pos.y);
    }

    /// <summary>
    /// The int the native side returns is the id that every setAgent, getAgent and removeAgent call
    /// here expects.
    /// </summary>
    public int addAgent( UnityEngine.Vector2 pos )
    {
        return RVOaddAgent( pos.x, pos.y );
    }

    /// <summary>
    /// Remove agent
    /// </summary>
    public void removeAgent( int agentID )
    {
        RVOremoveAgent(agentID);
    }

    /// <summary>
    /// Remove obstacle
    /// </summary>
    public void removeObstacle( int id )
    {
        RVOremoveObstacle(id);
    }

    /// <summary>
    /// Remove dynamics obstacle
    /// </summary>
    public void removeDynamicObstacle( int id )
    {
        RVOremoveDynamicObstacle(id);
    }

    /// <summary>
    /// Copies the native x and y into a new Vector2, so changing the result does not move the
    /// agent.
    /// </summary>
    public UnityEngine.Vector2 getAgentPosition( int agentID )
    {
        tmpVector pos = RVOgetAgentPosition(agentID);
        return new UnityEngine.Vector2( pos.x, pos.y );
    }

    public UnityEngine.Vector2 getAgentVelocity( int agentID )
    {
        tmpVector vel = RVOgetAgentVelocity(agentID);
        return new UnityEngine.Vector2( vel.x, vel.y );
    }

    public float getTimeStep()
    {
        return RVOgetTimeStep();
    }

    /// <summary>
    /// Add obstacle
    /// </summary>
    public int addObstacle( UnityEngine.Vector2[] vertices, int surfaceID )
    {
        // Copies the vertices in order, so input (1,2),(3,4) gives vt_array[0] with x 1 and y 2,
        // vt_array[1] with x 3 and y 4, and count 2.
        int count = vertices.Length;
        GCHandle gcHandle;
        tmpVector[] vt_array = new tmpVector[vertices.Length];
        int i = 0;
        foreach ( UnityEngine.Vector2 v in vertices )
        {
            vt_array[i].x = v.x;
            vt_array[i].y = v.y;
            i++;
        }

        // Pinning stops the garbage collector from moving the array while native code reads it
        // through the raw address.
        gcHandle = GCHandle.Alloc( vt_array, GCHandleType.Pinned );
        try
        {
            return RVOaddObstacle( gcHandle.AddrOfPinnedObject(), count, surfaceID );
        }
        finally
        {
            // Unpins in finally, so the handle is released even if the native call throws.
            gcHandle.Free();
        }
    }

    /// <summary>
    /// Add dynamic obstacle
    /// </summary>
    public int addDynamicObstacle( UnityEngine.Vector2[] vertices, int surfaceID )
    {
        // Follows the same copy, pin and call path as addObstacle, and the final pin is held only
        // for the native call and released in finally.
        int count = vertices.Length;
        GCHandle gcHandle;
        tmpVector[] vt_array = new tmpVector[vertices.Length];

        gcHandle = GCHandle.Alloc( vt_array, GCHandleType.Pinned );
        int i = 0;
        foreach ( UnityEngine.Vector2 v in vertices )
        {
            vt_array[i].x = v.x;
            vt_array[i].y = v.y;
            i++;
        }

        gcHandle.Free();
        gcHandle = GCHandle.Alloc( vt_array, GCHandleType.Pinned );
        try
        {
            return RVOaddDynamicObstacle( gcHandle.AddrOfPinnedObject(), count, surfaceID );
        }
        finally
        {
            gcHandle.Free();
        }
    }

    /// <summary>
    /// Remove dynamic obstacles
    /// </summary>
    public void removeAllDynamicObstacles()
    {
        RVOremoveAllDynamicObstacles();
    }

    /// <summary>
    /// Process obstacles
    /// </summary>
    public void processObstacles()
    {
        RVOprocessObstacles();
    }

    /// <summary>
    /// Process dynamic obstacles
    /// </summary>
    public void processDynamicObstacles()
    {
        // Forwards to the export spelled RVOprocessDinamicObstacles, and the extern's name has to
        // match that export for DllImport to bind.
        RVOprocessDinamicObstacles();
    }

    /// <summary>
    /// Execute simulation step
    /// </summary>
    public void doStep()
    {
        RVOdoStep();
    }

    /// <summary>
    /// Clear obstacles and agents
    /// </summary>
    public void Clear()
    {
        // Keeps the singleton reference, so later calls reach the same object without a new
        // RVOinit.
        RVOclear();
    }

    /// <summary>
    /// Relese simulator from memory
    /// </summary>
    public void DeInitialize()
    {
        RVOdeinit();
        // Clearing the field makes the next Instance read create a fresh object and call RVOinit
        // again.
        simulator = null;
    }
}
