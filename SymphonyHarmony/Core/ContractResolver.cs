/*
 * Customizes Json.NET contract resolution so that Type objects are written as strings through
 * TypeConverter and DataObjectBase subclasses can supply their own member list; other types use
 * the default resolver.
 */
using System;
using System.Collections.Generic;
using Symphony.Conductor.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Core
{
    public class ContractResolver : DefaultContractResolver
    {
        public override JsonContract ResolveContract([In] Type objectType)
        {
            // Type instances at runtime belong to the internal System.RuntimeType class, so values
            // such as typeof(X) match here and get a string contract.
            if (objectType.FullName == "System.RuntimeType")
            {
                var primitiveContract = new JsonStringContract(typeof(Type));
                primitiveContract.Converter = new TypeConverter();
                return primitiveContract;
            }

            return base.ResolveContract(objectType);
        }
        protected override List<MemberInfo> GetSerializableMembers([In] Type objectType)
        {
			if (typeof(DataObjectBase).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo()))
			{
				// A public static field named SynergyMemberInfo, read with a null target, replaces
				// the default member discovery when present.
				var info = objectType.GetRuntimeField("SynergyMemberInfo");
				if (info != null)
				{
					return info.GetValue(null) as List<MemberInfo>;
				}
				else
				{
					return base.GetSerializableMembers(objectType);
				}
			}
			else
            {
                return base.GetSerializableMembers(objectType);
            }
        }
    }
}
