/*
 * Financial-control detail for a direct-sale proposal: revenue description, commission, invoice
 * series and number, entry/exit date, contact and status, keyed by Proposta.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiDetalhePropostaControleFinanceiroVendaDiretaModel
    {
        /// <summary>
        /// The limits of 300, 3 and 5 characters apply only when validation runs. These nullable
        /// strings may also be null and still pass.
        /// </summary>
        [MaxLength(300)]
        public string? DesReceita { get; set; }
        public decimal? ValComissao { get; set; }

        [MaxLength(3)]
        public string? TipoTransacao { get; set; }

        [MaxLength(5)]
        public string? SerieNotaFiscal { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public long? Contato { get; set; }
        public char? Status { get; set; }

        public int Proposta { get; set; }
    }
}
