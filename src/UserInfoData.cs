namespace StarForce
{
    /// <summary>
    /// The logged-in user, as the login reply gave it.
    /// </summary>
    public class UserInfoData
    {
        public string Account { get; set; }
        public string Telephone { get; set; }
        public int UserId { get; set; }
        public string Facilitatorid { get; set; }
    }
}
