namespace uPLibrary.Networking.M2Mqtt.Messages
{
    /// <summary>
    /// Flow of sending message for QoS level 2
    /// </summary>
    public enum MqttMsgFlow
    {
        /// <summary>
        /// ToPublish is 0x00, so a default flow value reads as ToPublish.
        /// </summary>
        ToPublish = 0x00,
        ToAcknowledge = 0x01
    }
}
