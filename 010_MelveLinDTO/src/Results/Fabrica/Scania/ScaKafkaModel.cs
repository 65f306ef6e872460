namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaKafkaModel : ScaKafkaBaseModel
    {
        public long IdKafka { get; set; }
        public string KeyKafka { get; set; }
        public int IdEvento { get; set; }
        public string MensagemIntegracao { get; set; }
        public string MensagemKafka { get; set; }
    }
}
