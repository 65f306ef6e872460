namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaKafkaBaseModel
    {
        /// <summary>
        /// Key of the SCA_KAFKA row (ID_KAFKA).
        /// </summary>
        public long IdKafka { get; set; }
    }
}
