namespace MelveLin.DTO.Models.CRM.SMS
{
    /// <summary>
    /// SMS send request for a Contato, with an optional Providencia.
    /// </summary>
    public class EnviaSmsContatoModel
    {
        public long? Providencia { get; set; }
        public long Contato { get; set; }
    }
}
