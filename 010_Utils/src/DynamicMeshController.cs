using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Контроллер динамических мешей.
/// </summary>
public class DynamicMeshController
{
    /// <summary>
    /// Кэш динамических мешей.
    /// </summary>
    private Dictionary<Mesh, DynamicMesh> dynamicMeshes = new Dictionary<Mesh, DynamicMesh>();

    /// <summary>
    /// Возвращает динамический меш по исходному мешу.
    /// </summary>
    /// <param name="arg">Исходный меш.</param>
    /// <returns>Динамический меш.</returns>
    public DynamicMesh GetDynamicMesh(Mesh arg)
    {
        DynamicMesh result;
        // There is exactly one DynamicMesh per source mesh. Later calls with the same mesh return
        // the cached instance, so callers share it.
        if (!dynamicMeshes.TryGetValue(arg, out result))
        {
            // The constructor is non-public and takes a single Mesh, so it is found by reflection
            // using the static parameter-type array.
            ConstructorInfo constructor = typeof(DynamicMesh).GetConstructor(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic, null, typesArray, null);
            // The shared argument array is overwritten before every Invoke. This avoids allocating
            // a new object[] on each cache miss.
            meshesArray[0] = arg;
            result = (DynamicMesh)constructor.Invoke(meshesArray);
            dynamicMeshes.Add(arg, result);
        }
        return result;
    }

    /// <summary>
    /// Обновляет состояние динамических мешей.
    /// </summary>
    public void UpdateDynamicMeshes()
    {
        // Adding meshes through GetDynamicMesh during this loop would modify the dictionary and
        // make the enumeration throw InvalidOperationException.
        foreach (var dynamicMesh in dynamicMeshes.Values)
        {
            dynamicMesh.Update();
        }
    }

    /// <summary>
    /// Опорный массив типов параметров конструктора динамического меша.
    /// </summary>
    private static Type[] typesArray = new Type[] {typeof (Mesh)};

    /// <summary>
    /// Опорный массив аргументов конструктора динамического меша.
    /// </summary>
    private static Mesh[] meshesArray = new Mesh[1];
}
