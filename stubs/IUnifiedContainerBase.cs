// Stand-in for the IUnified asset's base class: the serialized object reference that
// src/IUnified.cs keeps in step with its interface reference.
using System;

namespace IUnifiedContainerBase
{
	[Serializable]
	public abstract class IUnifiedContainerBase
	{
		[UnityEngine.SerializeField]
		protected UnityEngine.Object ObjectField;
	}
}
