/*
 * Bundles proposals and their revenue details with IRRF withholding settings, and derives the
 * total from the revenue lines.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiValidacaoPropostasGravacaoNotaFiscalModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public List<VeiPropostaControleFinanceiroVendaDiretaModel> Propostas { get; set; }
        public List<VeiDetalhePropostaControleFinanceiroVendaDiretaModel> Receitas { get; set; }
        public bool ReterIRRF { get; set; }
        public decimal PercentualIRRF { get; set; }
        public decimal ValorTotal
        {
            get
            {
                // Recomputed on every read by summing ValComissao over Receitas. Nullable Sum
                // skips nulls and returns 0 for an empty list, so .Value always has a value; for
                // example 100, null and 50 give 150. A null Receitas list throws.
                return Receitas.Select(x => x.ValComissao).ToList().Sum().Value;
            }
        }
        public int Departamento { get; set; }
    }



}
