/*
 * Marker attribute for classes, allowed once per class and inherited by subclasses.
 */
using System;
using UnityEngine;

namespace ProGrids
{
	[AttributeUsage(AttributeTargets.Class,AllowMultiple=false,Inherited=true)]
	public class ProGridsConditionalSnapAttribute : Attribute
	{ public ProGridsConditionalSnapAttribute() : base() { } }
}
