namespace MelveLin.DTO.Requests.Fabrica.Scania;

/// <summary>
/// Explicit values starting at 0, so a default-initialized field reads as Kafka.
/// </summary>
public enum ScaOrigem
{
    Kafka = 0,
    MelveLin = 1,
    WHI = 2
}
