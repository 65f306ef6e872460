/*
 * Builds the coupon record on a shared base of Empresa (0–999999), Revenda (0–99) and NroOs
 * (0–9999999). RennotiaCupomRevisaoModel adds operation, plan, NCR, status and transmission
 * fields, while RennotiaCupomRevisaoNcrModel carries only the Baixa and NCR subset. The query
 * model filters by order, transmission period and progressive-number range, plus four nullable
 * status flags next to a Situacao list that Newtonsoft.Json skips.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaCupomRevisaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int NroOs { get; set; }

    }
    public class RennotiaCupomRevisaoModel : RennotiaCupomRevisaoBaseModel
    {

        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 dígitos")]
        public int Operacao { get; set; }

        [Required]
        public char PlanoDeRevisao { get; set; }

        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 dígitos")]
        public int UnidadeRevisao { get; set; }

        /// <summary>
        /// Stored as text of up to 6 characters, while the query model filters on
        /// NumeroProgressivoInicial and NumeroProgressivoFinal as ints of 0–999999.
        /// </summary>
        [MaxLength(6)]
        public string? NumeroProgressivo { get; set; }

        [MaxLength(21)]
        public string? Baumuster { get; set; }

        public DateTime? DtaRetorno { get; set; }

        public DateTime? DtaBaixa { get; set; }

        public int? UsuarioBaixa { get; set; }

        public int? NumeroNcr { get; set; }

        public DateTime? DtaNcr { get; set; }

        public double? VlrNcr1 { get; set; }

        public double? VlrNcr2 { get; set; }

        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 dígitos")]
        public int Situacao { get; set; }

        public DateTime? DtaTransmissao { get; set; }

        public int? NumTransmissao { get; set; }

        /// <summary>
        /// Unlike RennotiaCigModel.Transmitir, this char is non-nullable and has no pattern, so any
        /// character passes validation.
        /// </summary>
        [Required]
        public char Transmitir { get; set; }
    }

    /// <summary>
    /// Repeats the Baixa and NCR properties of RennotiaCupomRevisaoModel instead of inheriting
    /// them, so a change to one of those fields has to be made in both classes.
    /// </summary>
    public class RennotiaCupomRevisaoNcrModel : RennotiaCupomRevisaoBaseModel
    {
        public DateTime? DtaBaixa { get; set; }

        public int? UsuarioBaixa { get; set; }

        public int? NumeroNcr { get; set; }
               
        public DateTime? DtaNcr { get; set; }

        public double? VlrNcr1 { get; set; }

        public double? VlrNcr2 { get; set; }
    }

    public class RennotiaCupomRevisaoConsultaParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// A null OrdemServico skips Range; a supplied one must be 0–9999999.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int? OrdemServico { get; set; }


        public DateTime? PeriodoTransmissaoInicial { get; set; }
        public DateTime? PeriodoTransmissaoFinal { get; set; }


        /// <summary>
        /// Each bound is validated alone; no attribute relates Inicial to Final.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")] 
        public int? NumeroProgressivoInicial { get; set; }

        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int? NumeroProgressivoFinal { get; set; }

        /// <summary>
        /// Newtonsoft.Json ignores this list both ways, so the four Sit flags below are all a JSON
        /// caller can set here.
        /// </summary>
        [JsonIgnore]
        public List<int> Situacao { get; set; }
        public bool? SitNaoTransmitidos { get; set; }
        public bool? SitTransmitidos { get; set; }

        public bool? SitRetornoOk { get; set; }
        public bool? SitRetornoErro { get; set; }
    }
}
