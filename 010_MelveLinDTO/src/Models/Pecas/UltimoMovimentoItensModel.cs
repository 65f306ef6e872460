/*
 * Holds an item's last movement: quantity, price, movement and document dates, invoice, cost and
 * last acquisition. All fields are nullable, so any may be missing.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class UltimoMovimentoItensModel
    {
        public double? Quantidade { get; set; }

        public double? Preco { get; set; }

        public DateTime? DataEntradaSaida { get; set; }

        public DateTime? DataDocumento { get; set; }

        public long? NotaFiscal { get; set; }

        public double? Custo { get; set; }

        public double? UltimaAquisicao { get; set; }
    }
}
