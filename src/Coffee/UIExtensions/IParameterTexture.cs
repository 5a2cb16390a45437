/*
 * Requires implementers to expose a settable integer parameterIndex and a read-only
 * ParameterTexture.
 */
using UnityEngine;

namespace Coffee.UIExtensions
{
    public interface IParameterTexture
    {
        int parameterIndex { get; set; }
        ParameterTexture ptex { get; }
    }
}
