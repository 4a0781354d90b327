// Stand-in for UnityEngine.Serialization (Unity engine core): the game only names the namespace in `using`;
// its one Unity type, FormerlySerializedAs (an old name of a serialized field), keeps the namespace present.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		readonly string m_oldName;

		public FormerlySerializedAsAttribute(string oldName)
		{
			m_oldName = oldName;
		}

		public string oldName
		{
			get { return m_oldName; }
		}
	}
}
