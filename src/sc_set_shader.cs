using UnityEngine;

/// <summary>
/// Shader settings; ClassSetShader names its shader kinds by this enum.
/// </summary>
public class sc_set_shader : MonoBehaviour
{
    public enum EnumSetShader
    {
    }
}
