namespace MelveLin.DTO.Models.CRM.SMS
{
    public class EnviaSmsContatoModel
    {
        public string Providencia { get; set; }
        public string Contato { get; set; }
    }
}
