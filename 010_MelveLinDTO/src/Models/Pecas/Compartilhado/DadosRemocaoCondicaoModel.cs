/*
 * Describes one payment condition entry by condition, counter, days, amount and description,
 * extending ConsultaPayhubModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosRemocaoCondicaoModel : ConsultaPayhubModel
    {
        public int Condicao { get; set; }
        public int Contador { get; set; }
        public int NumeroDeDias { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// Validation rejects descriptions longer than 30 characters; null passes.
        /// </summary>
        [MaxLength(30)]
        public string DescricaoPagamento { get; set; }
        public int InformaOutros { get; set; }
        public int? NumeroOperacao { get; set; }
    }
}
