/*
 * A central table mapping an interface to the set of types registered as its implementations. It
 * holds one entry: the data model interface with three types.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 具有接口结构的模块，为方便项目中统一管理，集中于此
/// </summary>
public static class ReflectionType{
    public static readonly Dictionary<Type,HashSet<Type>> InterfaceTypes = new Dictionary<Type, HashSet<Type>>{
        {
            typeof(IDataModel),
            new HashSet<Type>{typeof(ActivityUserDataModel),typeof(CharacterInfoUserModel),typeof(DailyPassLevelCountUserModel)}
        },

    };
}
