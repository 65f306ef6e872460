/*
 * Holds string flags for PIS/Cofins calculation and for excluding ICMS and FCP.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiTipoTransacao
    {
        public string CalculaPisCofins { get; set; }
        public string ExcluirICMS { get; set; }
        public string ExcluirFCP { get; set; }
    }
}
