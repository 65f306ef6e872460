/*
 * Pairs an Empresa and Revenda key with a single address, UrlAltVeicular, and has no behaviour.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoAltVeicularModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlAltVeicular { get; set; }
    }
}
