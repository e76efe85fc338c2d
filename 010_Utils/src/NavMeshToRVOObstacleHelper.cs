/*
 * Registers an eight-sided polygon around the object as an RVO obstacle while the component is
 * enabled, and unregisters it when disabled. Centre and radius come from an attached
 * NavMeshObstacle when present, otherwise from the object's transform and the radius field.
 * Movable objects also attach an ObstacleData with that centre and radius as userData.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavMeshToRVOObstacleHelper : MonoBehaviour {
    //имена слоя, по которому надо проверить меш
    public string surfacesToAffect = "Default";

    public class ObstacleData {
        public Vector3 center;
        public float radius;
    }

    [HideInInspector]
    public bool isAttachedToMovableObject = false;

    public float radius;
    public float height;

    private string[] surfacesArray = null;
    private Vector3[] circleVertices;

    private int[] registeredIds;

    private int[] polygonIDs = null;

    private NavMeshObstacle obstacle;


    void Init() {
        // The list is split only on the first Init, so later edits to surfacesToAffect are not
        // picked up. Empty names between commas are kept.
        if(surfacesArray == null) {
            surfacesArray = surfacesToAffect.Split(',');
        }

        obstacle = GetComponent<NavMeshObstacle>();
    }

    void Update() {

    }

    void OnEnable() {
        // Init must come first, because CreateCircle reads the obstacle that Init looks up.
        Init();

        CreateCircle();

        var d = new RVOObstacleManager.ObstacleDescription();
        d.points = circleVertices;
        d.surfaces = surfacesArray;

        if(isAttachedToMovableObject) {
            ObstacleData obstacleData = new ObstacleData();
            if (obstacle != null)
            {
                obstacleData.center = obstacle.gameObject.transform.position;
                obstacleData.radius = obstacle.radius;
            }
            else
            {
                obstacleData.center = this.transform.position;
                obstacleData.radius = radius;
            }
            d.userData = obstacleData;
        }

        // The manager returns an array of ids, all of which OnDisable releases.
        registeredIds = RVOObstacleManager.Instance.RegisterObstacle(d);
    }

    void OnDisable() {
        foreach(var ID in registeredIds) {
            RVOObstacleManager.Instance.UnregisterObstacle(ID);
        }
    }

    void CreateCircle() {
        Vector3 pos = transform.position;
        float r = radius;

        if (obstacle != null)
        {
            pos = obstacle.gameObject.transform.position;
            r = obstacle.radius;
        }

        // 45-degree steps give 8 vertices. Vertex i is Vector3.forward turned i times 45 degrees
        // about y. A radius of 2 at the origin starts at (0, 0, 2), then about (1.41, 0, 1.41).
        float angleDifDegrees = 45;
        Vector3 direction = Vector3.forward;
        int permCount = (int)(360 / angleDifDegrees);

        List<Vector3> vertices = new List<Vector3>();

        for(int i = 0; i < permCount; i++) {
            Quaternion rot = Quaternion.Euler(0, angleDifDegrees * i, 0);

            Vector3 offsetStep = (rot * direction).normalized;
            vertices.Add(pos + r * offsetStep);
        }

        GraphUtils.RedirectContourClockwise(vertices, false);

        circleVertices = new Vector3[permCount];
        vertices.CopyTo(circleVertices);
    }
}
