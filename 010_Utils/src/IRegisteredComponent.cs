/*
 * Implementers return the Type of their registered component base class.
 */
using System;

public interface IRegisteredComponent
{
    Type GetRegisteredComponentBaseClassType();
}
