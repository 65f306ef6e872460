/*
 * Row returned by the FI commission search: the invoice identity, its entry or exit date, the
 * proposal, negotiation and sequence, and three decimal amounts. Column names bind each property
 * to its result column. This matters where the names differ, as with NumeroNotaVenda reading
 * NUMERO_NOTA_FISCAL.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaComissaoFIModalResponseModel
    {

        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaVenda { get; set; }

        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaVenda { get; set; }

        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Nullable, so a row without a date maps to null instead of DateTime.MinValue.
        /// </summary>
        [Column("DTA_ENTRADA_SAIDA")]
        public DateTime? DtaEntradaSaida { get; set; }

        [Column("PROPOSTA")]
        public string Proposta { get; set; }

        [Column("NEGOCIACAO")]
        public long Negociacao{ get; set; }

        [Column("SEQUENCIA")]
        public long Sequencia { get; set; }

        [Column("VAL_RETORNO")]
        public decimal ValRetorno { get; set; }

        [Column("RECEITA")]
        public decimal Receita { get; set; }

        [Column("DESPESA")]
        public decimal Despesa { get; set; }

    }
}
