/*
 * A PropertyAttribute with no members, usable as a marker on fields.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute {

	public EnumFlagsAttribute () { }
}
