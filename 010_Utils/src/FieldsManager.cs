/*
 * Turns the public instance fields of one bound type into name, type-name and value string
 * triples, and writes such triples back onto objects of that type. GetFieldsDescriptions yields
 * triples whose value is empty. A caller fills in the value as text and passes each triple to
 * SetFieldValueForObject, which finds the field by name and parses the text into that field's own
 * type. Only int, string, bool and float are converted.
 */
using System.Collections.Generic;
using System.Reflection;
using System;

public class FieldsManager 
{
    public class FieldDescription
    {
        public string name = String.Empty;
        public string type = String.Empty;
        public string value = String.Empty;

        public FieldDescription()
        {
        }

        public FieldDescription(string name, string type, string value)
        {
            this.name = name;
            this.type = type;
            this.value = value;
        }

        public FieldDescription(FieldInfo fieldInfo)
        {
            name = fieldInfo.Name;
            // FieldType.Name is the short name without a namespace, so an int field reports
            // "Int32".
            type = fieldInfo.FieldType.Name;
            value = String.Empty;
        }

        public override bool Equals(object obj)
        {
            FieldDescription field = obj as FieldDescription;
            // Delegates to the overloaded ==, where a non-FieldDescription argument has become
            // null and so compares unequal to this instance.
            return this == field;    
        }

        public static bool operator == (FieldDescription descr1, FieldDescription descr2)
        {
            // Casting to object makes the null checks compare references instead of calling this
            // operator again.
            object descr1AsObject = descr1 as object;
            object descr2AsObject = descr2 as object;

            if ((descr1AsObject == null) || (descr2AsObject == null))
            {
                return (descr1AsObject == descr2AsObject);
            }

            // Two descriptions are equal only when name, type and value all match as
            // case-sensitive strings.
            return (descr1.name.Equals(descr2.name)) && (descr1.type.Equals(descr2.type)) && (descr1.value.Equals(descr2.value));
        }

        public static bool operator != (FieldDescription descr1, FieldDescription descr2)
        {
            return !(descr1 == descr2);
        }
    }

    private Type boundType;

    public FieldsManager(Type typeToAttach)
    {
        boundType = typeToAttach;
    }

    public FieldDescription[] GetFieldsDescriptions()
    {
        List<FieldDescription> res = new List<FieldDescription>();
        // Public instance fields of the bound type.
        FieldInfo[] fields = boundType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField);

        foreach(FieldInfo field in fields)
        {
            FieldDescription fieldDescription = new FieldDescription(field);
            res.Add(fieldDescription);
        }

        FieldDescription[] resultArray = new FieldDescription[res.Count];
        res.CopyTo(resultArray);
        return resultArray;
    }

    public void SetFieldValueForObject(FieldDescription description, object obj)
    {
        FieldInfo field = boundType.GetField(description.name);
        // The type is taken from the field itself.
        Type type = field.FieldType;
        object dataObject = FieldsManager.CreateDataObjectOfType(type, description.value);
        // obj must be an instance of the bound type or a subclass of it for SetValue to accept it.
        field.SetValue(obj, dataObject);
    }

    private static object CreateDataObjectOfType(Type type, string value)
    {
        object resultObj = null;

        if(type == typeof(int))
        {
            resultObj = int.Parse(value);
        }
        else
        if(type == typeof(string))
        {
            resultObj = value;
        }
        else
        if(type == typeof(bool))
        {
            resultObj = bool.Parse(value);
        }
        else
        if(type == typeof(float))
        {
            // float.Parse follows the current culture, so text such as "1.5" depends on the
            // locale's decimal separator.
            resultObj = float.Parse(value);
        }

        // Any other field type falls through and yields null.
        return resultObj;
    }
}
