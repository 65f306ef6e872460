/*
 * Extends BuscaSelRegistro with Empresa, Revenda, a long Contato of the same type as
 * ConsultaPropostaResult.Contato, and a MultiplaSelecao switch.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SelRegistroPropostasDuplicadas : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public bool MultiplaSelecao { get; set; }
    }
}
