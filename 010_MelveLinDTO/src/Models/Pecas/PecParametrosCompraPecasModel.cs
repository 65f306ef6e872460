/*
 * Filter parameters for a part purchase query, and the key fields that identify one purchase
 * invoice item.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametrosCompraPecasModel
    {
        /// <summary>
        /// Range 0 to 999999 caps Empresa at six digits, and range 0 to 99 caps Revenda at two;
        /// [Required] on a plain int is always met.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public string EmpresaRevenda { get; set; }

        /// <summary>
        /// Because these are nullable, [Required] does reject a missing user or date.
        /// </summary>
        [Required]
        public int? Usuario { get; set; }

        [Required]
        public DateTime? DataInicial { get; set; }

        [Required]
        public DateTime? DataFinal { get; set; }

        /// <summary>
        /// The category, group and supplier filters are optional; null means the filter is not set.
        /// </summary>
        public string CategoriaCliente { get; set; }
        public string CategoriaPecas { get; set; }
        public string SubCategoriaPecas { get; set; }
        public string GrupoPecas { get; set; }
        public int? Fornecedor { get; set; }
        public bool ListaInformacoesGerenciais { get; set; }
    }

    public class PecParametroCompraPecasItemModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Company, dealer, invoice number, series, transaction type and counter together identify
        /// one invoice item.
        /// </summary>
        [Required]
        public int NumeroNotaFiscal { get; set; }

        [Required]
        public int SerieNotaFiscal { get; set; }

        [Required]
        public string TipoTransacao { get; set; }

        [Required]
        public int Contador { get; set; }
    }
}
