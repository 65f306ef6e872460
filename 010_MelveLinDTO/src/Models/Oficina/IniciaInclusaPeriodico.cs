namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Opens the "include periodic service" screen: the chassis whose due services are looked up
    /// and the labour codes already requested, comma-separated.
    /// </summary>
    public class IniciaInclusaPeriodico
    {
        public string Chassi { get; set; }
        public string Maodeobra { get; set; }
    }
}
