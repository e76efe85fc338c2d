/*
 * Scene component holding navigation-mesh build settings: a comma-separated list of surface names
 * and per-layer base heights. Init copies the heights into layersHeightDict for lookup by name.
 * Access goes through a singleton held by a WeakReference. A missing or dead instance is found
 * again with FindObjectOfType and initialised on first use, and Deinit drops the reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NavMeshBuilder : MonoBehaviour {
    //инстанс. WeakReference для поддержки destroy извне
    static WeakReference instance = null;

    //список имен слоев для постройки мешей
    [SerializeField]
    public string surfacesList = "Default";

    [Serializable]
    public class NavMeshLayerInfo {
        public string name;
        public float baseHeight;

        public NavMeshLayerInfo() {

        }

        public NavMeshLayerInfo(string name, float baseHeight) {
            this.name = name;
            this.baseHeight = baseHeight;
        }
    }
    //число слоев
    public int surfacesCount = 1;
    //массив объектов SurfacesTag, по которым проходит построение
    public List<GameObject> surfacesObjects = new List<GameObject>();
    //высоты слоев
    public List<NavMeshLayerInfo> layersHeights = new List<NavMeshLayerInfo>();
    public Dictionary<string, float> layersHeightDict = new Dictionary<string, float>();

    public float minimalRadius = 0.1f;
    //доступ к синглтону
    public static NavMeshBuilder Instance {
        get {
            // Either a null reference or one whose target has been collected triggers a fresh
            // scene search.
            if (instance == null || !instance.IsAlive) {
                NavMeshBuilder tmpInstance = FindObjectOfType<NavMeshBuilder>();
                tmpInstance.Init();
                Instance = tmpInstance;
                return tmpInstance;
            }

            return (instance.Target as NavMeshBuilder);
        }
        private set {
            instance = new WeakReference(value);
        }
    }

    public string[] GetSurfacesNamesArray() {
        // Empty entries are dropped, so "A,,B" gives two names; surrounding spaces are not
        // trimmed.
        return surfacesList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }

    void Start () {
        Init();
        Instance = this;
	}

    void Init() {
        // The dictionary is cleared first so repeated Init calls rebuild it rather than add to it.
        // A repeated layer name makes Dictionary.Add throw.
        layersHeightDict.Clear();
        for(int i = 0; i < layersHeights.Count; i++) {
            layersHeightDict.Add(layersHeights[i].name, layersHeights[i].baseHeight);
        }
    }

    public static void Deinit() {
        instance = null;
    }
}
