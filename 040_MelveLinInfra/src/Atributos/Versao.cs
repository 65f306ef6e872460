namespace MelveLin.Infra.Atributos
{
    /// <summary>
    /// Versions a route can be enabled for through versoesHabilitadas (the Braritia jobcard routes use TMA 6.1.2).
    /// </summary>
    public enum Versao
    {
        TMA_6_1_2 = 612
    }
}
