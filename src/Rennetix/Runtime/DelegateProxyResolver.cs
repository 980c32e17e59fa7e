/*
 * Fills static delegate fields from metadata tokens: it resolves a type in the manifest module,
 * then sets each public field to a delegate of that type for a method derived from the field's
 * token.
 */
using System;
using System.Reflection;

namespace Rennetix.Runtime
{
	internal class DelegateProxyResolver
	{
		internal static Module ManifestModule;

		internal static void ResolveDelegates(int typeToken)
		{
			// A row number of 3 becomes TypeDef token 0x02000003.
			Type delegateType = ManifestModule.ResolveType(0x02000000 + typeToken);
			FieldInfo[] fields = delegateType.GetFields();
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				// Field token 0x04000005 plus 0x06000000 gives member-reference token 0x0A000005.
				MethodInfo method = (MethodInfo)ManifestModule.ResolveMethod(field.MetadataToken + 0x06000000);
				field.SetValue(null, Delegate.CreateDelegate(delegateType, method));
			}
		}

		public DelegateProxyResolver()
		{
		}

		static DelegateProxyResolver()
		{
			ManifestModule = typeof(DelegateProxyResolver).Assembly.ManifestModule;
		}

		internal delegate void ObjectCallback(object o);
	}
}
