/*
 * Byte-backed packet direction: Undefined is zero, and the two directions take one and two.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace StarForce
{
    public enum PacketType : byte
    {
        Undefined     = 0, //未定义  
        ClientToServer,    //客户端到服务端
        ServerToClient     //服务端到客户端
    }
}
