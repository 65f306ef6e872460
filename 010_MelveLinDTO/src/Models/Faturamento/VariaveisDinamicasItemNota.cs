/*
 * Carries note-level state that most item requests and results here pass along. It includes the
 * client, transaction, supplier UF, note number, series and contador. It also holds totals for
 * weight, Afrmm, Siscomex and ValDespAduaneira, along with several bool and char flags.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VariaveisDinamicasItemNota
    {

        public int? CodCliente { get; set; }
        public string Transacao { get; set; }
        public string UFFornecedor { get; set; }
        public bool PedeCodTributacao { get; set; }
        public int? Fonte { get; set; }
        public long? Contato { get; set; }
        public bool UsarIntegracaoWMS { get; set; }
        /// <summary>
        /// These totals sit beside the per-item ValPesoLiquido, ValAfrmm, ValTxsiscomex and
        /// ValDespAduaneira amounts that ValPesoLiquidoExitRequest and its result exchange.
        /// </summary>
        public decimal? ValPesoLiquidoTotal { get; set; }
        public decimal? ValAfrmmTotal { get; set; }
        public decimal? TaxaSiscomexTotal { get; set; }
        public decimal? ValDespAduaneiraTotal { get; set; }

        /// <summary>
        /// CodTributacao is a non-nullable int, unlike the nullable CodtributacaoItem fields, so an
        /// unset value reads as 0.
        /// </summary>
        public int CodTributacao { get; set; }

        public char? TipoIndustrializacao { get; set; }

        public decimal? VlrTotal { get; set; }

        public bool CalcIpi { get; set; }

        public string Serie { get; set; }

        public int Contador { get; set; }

        public long NotaFiscal { get; set; }

        public char? ControleRecebimentoCompra { get; set; }

        public bool Devolucao { get; set; }

        public double QdeInicial { get; set; }
        /// <summary>
        /// These three Ckb fields repeat ones in PreparaAlterarInserirItemNotaEntradaRequest, and
        /// they are also nullable chars.
        /// </summary>
        public char? CkbUsarEsteVlrFrete { get; set; }
        public char? CkbCustoMedio { get; set; }
        public char? CkbAjusteEstorno { get; set; }
    }
}
