namespace MelveLin.DTO.Models.CRM.SMS
{
    /// <summary>
    /// SMS send data: Mensagem, the phone split into DDI, DDD and Celular, a timestamp, origin text
    /// and an optional SmsId.
    /// </summary>
    public class EnvioSMSModel
    {
        public string Mensagem { get; set; }
        public int? SmsId { get; set; }
        public DateTime DtaHora { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DDD { get; set; }
        public string Celular { get; set; }
        public string ContatoOrigemSms { get; set; }
        public string DDI { get; set; }
    }
}
