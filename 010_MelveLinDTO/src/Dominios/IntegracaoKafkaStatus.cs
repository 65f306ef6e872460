namespace MelveLin.DTO.Dominios
{
    /// <summary>
    /// Values of SCA_KAFKA.STATUS for a message read from the Digital Dealer Kafka queue: 0 waits to be
    /// processed, 2 failed and waits for a retry (1, processed, is what AlteraRegistroScaKafkaSucesso
    /// writes by default).
    /// </summary>
    public static class IntegracaoKafkaStatus
    {
        public const int NaoProcessado = 0;
        public const int ErroIntegracao = 2;
    }
}
