/*
 * Search filter for quotations by company, dealer, supplier, number range, date range and link
 * flag; every filter after the first two is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Cotacao
{
    public class ConsultaPecContacaoRequest
    {
        /// <summary>
        /// An int is never null, so [Required] passes for 0 and this message is never produced.
        /// </summary>
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int Empresa { get; set; }

        [Required(ErrorMessage ="Código da revenda não informado!")]
        public int Revenda { get; set; }

        public int? Fornecedor { get; set; }

        public int? CotacaoInicial { get; set; }

        public int? CotacaoFinal { get; set; }

        public DateTime? DataCotacaoInicial { get; set; }

        public DateTime? DataCotacaoFinal { get; set; }

        public bool? IncluiComLink { get; set; }
    }
}
