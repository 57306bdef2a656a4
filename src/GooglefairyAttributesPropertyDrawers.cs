/*
 * Two inspector attributes, each storing a type and a property name so that a field can be drawn
 * as a string popup or an int popup.
 */
using System;
using UnityEngine;

public class ListToStringPopupAttribute : PropertyAttribute
{
    public Type myType;
    public string propertyName;

    /// <summary>
    /// The constructor only copies its two arguments into the public fields.
    /// </summary>
    public ListToStringPopupAttribute(Type _myType, string _propertyName)
    {
        myType = _myType;
        propertyName = _propertyName;
    }
}

public class ListToIntPopupAttribute : PropertyAttribute
{
    public Type myType;
    public string propertyName;

    public ListToIntPopupAttribute(Type _myType, string _propertyName)
    {
        myType = _myType;
        propertyName = _propertyName;
    }
}
