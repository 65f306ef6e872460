/*
 * Extends FinTituloChaveModel with an optional NroPagamento and a second title reference made of
 * Pgto-suffixed fields, each nullable, so any of them may be left unset.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTituloPagamentoHistoricoModel : FinTituloChaveModel
    {
        public int? NroPagamento { get; set; }

        public int? EmpresaPgto { get; set; }

        public int? RevendaPgto { get; set; }

        public long? TituloPgto { get; set; }

        public string DuplicataPgto { get; set; }

        public int? ClientePgto { get; set; }

        public string TipoPgto { get; set; }

        public int? NroPagamentoPgto { get; set; }
    }
}
