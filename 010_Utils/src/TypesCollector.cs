/*
 * Scans the assembly of a given type for related concrete classes: either its base classes or its
 * subclasses, in both cases including the type itself. Interfaces are always skipped, and abstract
 * classes appear only when allowAbstract is true. Types defined in other assemblies are never
 * returned.
 */
using System;
using System.Collections.Generic;

public static class TypesCollector
{
    public static Type[] CollectAncestorsOfType<TChildType>(bool allowAbstract = false)
    {
        Type type = typeof(TChildType);
        Type[] types = TypesCollector.CollectAncestorsOfType(type, allowAbstract);
        return types;
    }

    public static Type[] CollectAncestorsOfType(Type childType, bool allowAbstract = false) 
    {
        List<Type> res = new List<Type>();
        Type[] types = childType.Assembly.GetTypes();

        foreach(Type type in types)
        {
            bool abstractCheck = allowAbstract ? true : !type.IsAbstract;

            // IsAssignableFrom(childType) holds for childType and for each class it derives from.
            // For Dog : Animal both Dog and Animal match, while System.Object is found only if it
            // lives in the same assembly.
            if( type.IsAssignableFrom(childType) && (!type.IsInterface) && abstractCheck )
            {
                //Тип подходит, поэтому подходят также его потомки - проверка не нужна!
                res.Add(type);
            }
        }

        Type[] resultArray = new Type[res.Count];
        res.CopyTo(resultArray);

        return resultArray;
    }

    public static Type[] CollectDescendantsOfType<TBaseType>(bool allowAbstract = false)
    {
        Type type = typeof(TBaseType);

        return CollectDescendantsOfType(type, allowAbstract);
    }

    public static Type[] CollectDescendantsOfType(Type baseType, bool allowAbstract = false)
    {
        List<Type> res = new List<Type>();
        Type[] types = baseType.Assembly.GetTypes();

        foreach (Type type in types)
        {
            bool abstractCheck = allowAbstract ? true : !type.IsAbstract;

            // This is the reverse check: baseType.IsAssignableFrom(type) matches baseType itself
            // and every class that derives from it.
            if (baseType.IsAssignableFrom(type) && (!type.IsInterface) && abstractCheck)
            {
                //Тип подходит, поэтому подходят также его потомки - проверка не нужна!
                res.Add(type);
            }
        }

        Type[] resultArray = new Type[res.Count];
        res.CopyTo(resultArray);

        return resultArray;
    }
}
