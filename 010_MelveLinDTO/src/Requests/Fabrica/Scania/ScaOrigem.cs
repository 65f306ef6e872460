/*
 * Scania processing origins, explicitly 0 to 14; Kafka is 0, so an unset field reads as Kafka.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania;

public enum ScaOrigem
{
    Kafka = 0,
    MelveLin = 1,
    WHI = 2,
    BACKEND = 3,
    API = 4,
    ScaKafka = 5,
    EntradaDd = 6,
    DD = 7,
    part = 8,
    SCA = 9,
    Atualizacao = 10,
    WorkerKafka = 11,
    SCA_KAFKA = 12,
    SCA_OS_ENVIAR = 13,
    SCA_WHI = 14
}
