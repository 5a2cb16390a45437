/*
 * Packs two to four values in [0,1] into one float. Each value is clamped, quantized to a fixed
 * bit width and shifted into its own field of an integer. Every overload fills at most 24 bits, so
 * the integer converts to float exactly.
 */
using UnityEngine;

public static class Packer
{
    /// <summary>
    /// 4张贴图打包成1张，将4张贴图的_MainTex属性放置到_SourceColor上，然后配合Flip使用。
    /// </summary>
    /// <param name="x">贴图1对应_Flip</param>
    /// <param name="y">贴图2对应_Flip</param>
    /// <param name="z">贴图3对应_Flip</param>
    /// <param name="w">贴图4对应_Flip</param>
    /// <returns>返回打包数据</returns>
    public static float ToFloat(float x, float y, float z, float w)
    {
        // Clamping keeps each factor within 6 bits (0..63), so it cannot spill into a neighbouring
        // field.
        x = x < 0 ? 0 : (1 < x ? 1 : x);
        y = y < 0 ? 0 : (1 < y ? 1 : y);
        z = z < 0 ? 0 : (1 < z ? 1 : z);
        w = w < 0 ? 0 : (1 < w ? 1 : w);
        // w takes bits 18-23, z 12-17, y 6-11 and x 0-5; e.g. x=0.5 with the rest 0 gives
        // FloorToInt(31.5)=31.
        return (Mathf.FloorToInt(w * 63) << 18) + (Mathf.FloorToInt(z * 63) << 12) + (Mathf.FloorToInt(y * 63) << 6) + Mathf.FloorToInt(x * 63);
    }

    /// <summary>
    /// 4张贴图打包成1张，将4张贴图的_MainTex属性放置到_SourceColor上，然后配合Flip使用。
    /// </summary>
    /// <returns>返回打包数据</returns>
    public static float ToFloat(Vector4 factor)
    {
        // Mathf.Clamp01 does the same clamping as the four-float overload.
        float x = Mathf.Clamp01(factor.x);
        float y = Mathf.Clamp01(factor.y);
        float z = Mathf.Clamp01(factor.z);
        float w = Mathf.Clamp01(factor.w);
        return (Mathf.FloorToInt(w * 63) << 18) + (Mathf.FloorToInt(z * 63) << 12) + (Mathf.FloorToInt(y * 63) << 6) + Mathf.FloorToInt(x * 63);
    }

    /// <summary>
    /// 贴图打包，生成一个图片，由3张灰度图合成1张rgba贴图。
    /// </summary>
    /// <param name="x">对应贴图的R值，值域范围[0,1]</param>
    /// <param name="y">对应贴图的G值，值域范围[0,1]</param>
    /// <param name="z">对应贴图的B值，值域范围[0,1]</param>
    /// <returns>返回打包数据</returns>
    public static float ToFloat(float x, float y, float z)
    {
        x = x < 0 ? 0 : (1 < x ? 1 : x);
        y = y < 0 ? 0 : (1 < y ? 1 : y);
        z = z < 0 ? 0 : (1 < z ? 1 : z);
        // Three 8-bit fields: x in bits 0-7, y in 8-15, z in 16-23, with 1 mapping to 255.
        return (Mathf.FloorToInt(z * 255) << 16) + (Mathf.FloorToInt(y * 255) << 8) + Mathf.FloorToInt(x * 255);
    }

    /// <summary>
    /// 贴图打包，生成一个图片，由2张灰度图合成1张rgba贴图。
    /// </summary>
    /// <param name="x">对应贴图的R值，值域范围[0,1]</param>
    /// <param name="y">对应贴图的G值，值域范围[0,1]</param>
    /// <returns>返回打包数据</returns>
    public static float ToFloat(float x, float y)
    {
        x = x < 0 ? 0 : (1 < x ? 1 : x);
        y = y < 0 ? 0 : (1 < y ? 1 : y);
        // Two 12-bit fields; e.g. x=0.5, y=1 gives 2047 + (4095 << 12) = 16775167.
        return (Mathf.FloorToInt(y * 4095) << 12) + Mathf.FloorToInt(x * 4095);
    }
}
