/*
 * Adds a decimal TotalGeral and a list of ConsultaAtendimentoVendedorModel groups to the header
 * fields inherited from InfoRevendaModel.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class CancelamentoAtendimentoRelatorioRequest : InfoRevendaModel
    {
        public decimal TotalGeral { get; set; }

        public List<ConsultaAtendimentoVendedorModel> Vendedores { get; set; }
    }
}
