/*
 * Holds the Empresa and Revenda key with the UrlImplemento address, with no logic.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoImplementoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlImplemento { get; set; }
    }
}
