namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaKafkaModel : ScaKafkaBaseModel
    {
        public string KeyKafka { get; set; }
        public int IdEvento { get; set; }
        public string MensagemIntegracao { get; set; }
        public string MensagemKafka { get; set; }

        /// <summary>
        /// The other SCA_KAFKA columns: when the message was stored, the branch it belongs to, the
        /// retry count and next retry time, STATUS (see MelveLin.DTO.Dominios.IntegracaoKafkaStatus)
        /// and the message header (the Digital Dealer organization id).
        /// </summary>
        public System.DateTime DtaLog { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Tentativa { get; set; }
        public System.DateTime? DtaBrirazoTentativa { get; set; }
        public int Status { get; set; }
        public string HeaderKafka { get; set; }
    }
}
