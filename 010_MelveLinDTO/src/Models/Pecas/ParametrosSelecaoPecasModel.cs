/*
 * Collects part-selection parameters: two required integer keys, Empresa and Revenda, plus
 * optional filters that stay null when the caller leaves them out.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable enable
namespace MelveLin.DTO.Models.Pecas
{
    public class ParametrosSelecaoPecasModel
    {
        /// <summary>
        /// Required on a non-nullable int is met by the default 0, so an omitted Empresa or Revenda
        /// arrives as 0 and passes validation.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public long? Contato { get; set; }

        /// <summary>
        /// A null value passes Range; only a supplied number outside 0 to 99999 fails, as with
        /// CodigoKit.
        /// </summary>
        [Range(0, 99999)]
        public int? Solicitacao { get; set; }

        public int? OrdemServico { get; set; }

        public int? OrdemCompra { get; set; }

        [Range(0, 99999)]
        public int? CodigoKit { get; set; }
        public int? CodigoServico { get; set; }
        public string? Pedido { get; set; }
        public int? Promocao { get; set; }
        public int? Cotacao { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string? SerieNotaFiscal { get; set; }
        public string? TipoTransacao { get; set; }
        public int? Contador { get; set; }
    }
}
