/*
 * Extends RetornaDadosPecaOrdem's quantity and flag fields with the Empresa, Revenda and Contato
 * keys.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EnvioPecaBalcao : RetornaDadosPecaOrdem
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
