/*
 * Holds one lead in flat form with every field a nullable string, including CreatedTime, ReplyTime
 * and UpdateTime, so the type enforces no date format or range. SeriesCode and ModelCode carry the
 * same kinds of codes as the Priralor_ fields of CacContatoDmsModel.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class LeadReportModel
    {
        public string? LeadsNo { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? ModelCode { get; set; }
        public string? SeriesCode { get; set; }
        public string? ContactPref { get; set; }
        public string? Source { get; set; }
        public string? Description { get; set; }
        public string? CreatedTime { get; set; }
        public string? ZipCode { get; set; }
        public string? OrgCode { get; set; }
        public string? ReplyTime { get; set; }
        public string? Phone { get; set; }
        public string? Email { get; set; }
        public string? Country { get; set; }
        public string? State { get; set; }
        public string? City { get; set; }
        public string? PaymentMethod { get; set; }
        public string? UpdateTime { get; set; }
        public string? LeadStatus { get; set; }

    }
}
