/*
 * Treats manageable objects as equal when their names match, so hash-based collections and LINQ
 * set operations keep one object per name. One shared instance is created on first use of
 * Instance.
 */
using System.Collections.Generic;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Chart
{
	internal class ManageableObjectNameComparer : IEqualityComparer<IManageableObject>
	{
		public static ManageableObjectNameComparer Instance
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Created lazily without locking; two threads racing here may each build one, and
				// since the comparer holds no state any instance behaves the same.
				return ManageableObjectNameComparer._instance ?? (ManageableObjectNameComparer._instance = new ManageableObjectNameComparer());
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool Equals(IManageableObject x, IManageableObject y)
		{
			// String == compares ordinally and case-sensitively.
			return x.Name == y.Name;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetHashCode(IManageableObject obj)
		{
			// Hashes the same Name that Equals compares, so equal objects always get equal hash
			// codes.
			return obj.Name.GetHashCode();
		}

		private static ManageableObjectNameComparer _instance;
	}
}
