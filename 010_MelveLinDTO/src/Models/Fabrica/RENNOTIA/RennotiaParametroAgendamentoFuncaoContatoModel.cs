/*
 * Holds the Empresa and Revenda key with the UrlFuncaoContato address, with no logic.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroAgendamentoFuncaoContatoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlFuncaoContato { get; set; }
    }
}
