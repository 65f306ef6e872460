/*
 * Row shapes for market share summary results, built on a base of nullable decimal totals split
 * into eight Ramo columns plus SemRamo. The customer/competitor shape adds company, dealer,
 * customer code, an optional family and the competitor name, and is extended for family
 * (description, competitor code, brand) and for market (brand). The seller shape derives straight
 * from the totals base, so its Cliente is a name of up to 70 characters, not a numeric code.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacMovimentoMarketShareConsultaMovimentoResumoFamiliaModel : CacMovimentoMarketShareConsultaMovimentoResumoModel
    {
        [Required]
        [MaxLength(30)]
        public string DesFamilia { get; set; }

        /// <summary>
        /// The competitor code sits beside the inherited Concorrente, which holds the competitor as
        /// text of up to 70 characters.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int CodConcorrente { get; set; }

        [MaxLength(40)]
        public string DesMarca { get; set; }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoMercadoModel : CacMovimentoMarketShareConsultaMovimentoResumoModel
    {
        [MaxLength(4)]
        public string Marca { get; set; }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoBaseModel
    {
        //INICIO - DADOS RESUMO
        public decimal? Total { get; set; }
        public decimal? Ramo1 { get; set; }
        public decimal? Ramo2 { get; set; }
        public decimal? Ramo3 { get; set; }
        public decimal? Ramo4 { get; set; }
        public decimal? Ramo5 { get; set; }
        public decimal? Ramo6 { get; set; }
        public decimal? Ramo7 { get; set; }
        public decimal? Ramo8 { get; set; }
        public decimal? SemRamo { get; set; }
        //FIM - DADOS RESUMO
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoModel : CacMovimentoMarketShareConsultaMovimentoResumoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }
        /// <summary>
        /// Unlike the other keys, Familia has no Required or Range check, so any int or null passes
        /// validation.
        /// </summary>
        public int? Familia { get; set; }

        [Required]
        [MaxLength(70)]
        public string Concorrente { get; set; }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoVendedorModel : CacMovimentoMarketShareConsultaMovimentoResumoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Vendedor has no Required attribute, so a row without a seller code still validates;
        /// Nome, Tipo and NomeMarca are optional as well.
        /// </summary>
        public int? Vendedor { get; set; }

        [MaxLength(40)]
        public string Nome { get; set; }

        [MaxLength(30)]
        public string Tipo { get; set; }

        [MaxLength(40)]
        public string NomeMarca { get; set; }

        [Required]
        [MaxLength(70)]
        public string Cliente { get; set; }
    }
}
