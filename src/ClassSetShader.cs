using System;
using UnityEngine;

/// <summary>
/// Marks the class so Unity can serialize its public fields.
/// </summary>
[Serializable]
public class ClassSetShader
{
	public Material[] material;

	public sc_set_shader.EnumSetShader hight_shader;

	public sc_set_shader.EnumSetShader low_shader;
}
