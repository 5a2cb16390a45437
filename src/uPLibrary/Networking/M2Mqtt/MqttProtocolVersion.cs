namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// Support MQTT Protocol Version (changed in v3.1.1)
    /// </summary>
    public enum MqttProtocolVersion
    {
        /// <summary>
        /// MQTT v3.1
        /// </summary>
        Version_3_1 = 0x03,
        /// <summary>
        /// MQTT v3.1.1
        /// </summary>
        Version_3_1_1 = 0x04
    }

    /// <summary>
    /// Implicit values run 0 to 4; None is what an unset field holds.
    /// </summary>
    public enum MqttSslProtocols
    {
        None,
        SSLv3,
        TLSv1_0,
        TLSv1_1,
        TLSv1_2
    }
}
