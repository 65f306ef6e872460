/*
 * Carries one record whose members have DataAnnotations limits, which are checked only when a
 * validator runs on the object. TempoServParalisado is a nullable double, so a missing value stays
 * distinct from 0.0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiInterrupcoesResult
    {
        [MaxLength(20)]
        public string DealerId { get; set; }
        [MaxLength(30)]
        public string Mecanico { get; set; }
        [MaxLength(8000)]
        public string DateBase { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Os { get; set; }
        [MaxLength(3)]
        public string OsAgendamento { get; set; }
        [MaxLength(8000)]
        public string InterrupcaoServico { get; set; }
        [MaxLength(8000)]
        public string RetornoServico { get; set; }
        public double? TempoServParalisado { get; set; }
        /// <summary>
        /// Fi and Linha each accept 0 through 99, so 99 passes the Range check and 100 fails it.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Fi { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Linha { get; set; }
        /// <summary>
        /// Produto and Marca fail Required when they are null, empty or only whitespace. Beyond
        /// that, Produto may hold up to 15 characters and Marca up to 40.
        /// </summary>
        [Required]
        [MaxLength(15)]
        public string Produto { get; set; }
        [MaxLength(180)]
        public string DescricaoServicosProprios { get; set; }
        [MaxLength(50)]
        public string Classificacao { get; set; }
        [MaxLength(50)]
        public string MotivoInterrupcao { get; set; }
        [Required]
        [MaxLength(40)]
        public string Marca { get; set; }
    }
}
