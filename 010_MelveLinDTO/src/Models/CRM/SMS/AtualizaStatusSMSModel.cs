namespace MelveLin.DTO.Models.CRM.SMS
{
    /// <summary>
    /// SMS status update for a contact; SmsId is nullable, so an update can carry no SmsId, and
    /// Situacao is a single char.
    /// </summary>
    public class AtualizaStatusSMSModel
    {
        public int? SmsId { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public DateTime DtaHora { get; set; }
        public string Status { get; set; }
        public char Situacao { get; set; }
        public long Providencia { get; set; }
    }
}
