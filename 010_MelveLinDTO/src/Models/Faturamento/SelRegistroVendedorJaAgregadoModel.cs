/*
 * Holds Empresa, Revenda and a long Contato, and does not extend BuscaSelRegistro.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorJaAgregadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
