/*
 * Helpers that look up the registered implementations of an interface and reduce a type set to its
 * most derived members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
public static class ReflectionUtils {
    /// <summary>
    /// 根据类型接口获取实现类型
    /// </summary>
    /// <returns>The types by interface.</returns>
    /// <param name="interfaceType">Interface type.</param>
    public static HashSet<Type> GetTypesByInterface(Type interfaceType) {
        // An unregistered interface gets a new empty set. A registered one returns the shared set
        // itself, so any change the caller makes also changes the table.
        if (ReflectionType.InterfaceTypes.ContainsKey(interfaceType)) {
            return ReflectionType.InterfaceTypes[interfaceType];    
        }
        return new HashSet<Type>();
    }

    public static HashSet<Type> FilterLeafNodeTypes(IEnumerable<Type> types, Type interfaceType) {
        HashSet<Type> result = new HashSet<Type>(types);

        // Each type's base chain is walked upward, removing every ancestor that still matches
        // interfaceType. The walk stops at the first non-matching base or at object, so with A : B
        // : C all matching, only A remains.
        foreach (var type in types) {
            var temp = type;
            while (temp.BaseType != typeof(object)) {
                temp = temp.BaseType;
                if (IsSubType(temp, interfaceType)) {
                    if (result.Contains(temp))
                        result.Remove(temp);
                } else {
                    break;
                }
            }
        }
        return result;
    }

    public static bool IsSubType(Type source, Type target) {
        // For a class target only strict subclasses count, so the class itself gives false. For an
        // interface target, any implementing type and the interface itself give true.
        if (target.IsClass) {
            return source.IsSubclassOf(target);
        }
        if (target.IsInterface) {
            return target.IsAssignableFrom(source);
        }
        return false;
    }

}
