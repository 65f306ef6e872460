/*
 * Holds the options for starting a payment import. InicialImportacaoBase has the scope, the Banco
 * and Layout choice and optional switches. InicialImportacaoRequest adds the uploaded file.
 * ProcessarRequest reuses the base as its Filtros, without the file.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.ImportacaoPagamento
{
    public class InicialImportacaoBase
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public string Filiais { get; set; }

        /// <summary>
        /// A null, empty or whitespace Banco fails validation with this message.
        /// </summary>
        [Required(ErrorMessage = "Informe a [Administradora] para iniciar a importação.")]
        public string Banco { get; set; }

        [Required]
        public int Layout { get; set; }
        /// <summary>
        /// Every option from here down is nullable, so an omitted switch is null and can be told
        /// apart from an explicit false.
        /// </summary>
        public int? TipoArquivo { get; set; }
        public int? TipoPagamento { get; set; }
        public int? Bandeira { get; set; }
        public int? Situacao { get; set; }
        public bool? SomenteCredito { get; set; }
        public bool? ConsiderarTaxa { get; set; }
        public bool? ConsiderarAntecipacao { get; set; }
        public bool? DifPagamentoDesconto { get; set; }
        public decimal? ValDifPagamentoDesconto { get; set; }
        public bool? ConsiderarValorBruto { get; set; }
        public bool? FiltrarCodEstabelecimento { get; set; }
        public bool? ConsideraDesconto { get; set; }
        public bool? FiltrarTitulosDataEmissao { get; set; }
        public bool? CreditoComoValPagto { get; set; }
        public bool? SemDesconto { get; set; }
        public bool? LancaBanco { get; set; }
    }

    public class InicialImportacaoRequest : InicialImportacaoBase
    {

        [Required]
        public IFormFile Arquivo { get; set; }
    }
}
