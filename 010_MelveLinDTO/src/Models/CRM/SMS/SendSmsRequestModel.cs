namespace MelveLin.DTO.Models.CRM.SMS
{
    /// <summary>
    /// Outgoing SMS request with lowercase fields; schedule is a non-nullable DateTime,
    /// DateTime.MinValue when unset, and all others are strings.
    /// </summary>
    public class SendSmsRequestModel
    {
        public string account { get; set; }
        public string code { get; set; }
        public string msg { get; set; }
        public string mobile { get; set; }
        public string id { get; set; }
        public System.DateTime schedule { get; set; }
        public string from { get; set; }
    }
}
