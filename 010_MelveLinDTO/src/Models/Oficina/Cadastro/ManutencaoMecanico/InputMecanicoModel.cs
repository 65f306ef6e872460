/*
 * Mechanic data accepted on save, with Range checks on keys and codes, while text and optional
 * flags are unvalidated. It matches the read model except for UltimoCdtFechado, Cpf, IdSimova,
 * IntegrouSimova and MacMecanicoApoauto.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class InputMecanicoModel
    {
        /// <summary>
        /// Key ranges: Empresa up to 999999, Revenda up to 99 and Mecanico up to 9999999, each
        /// starting at 1, so 0 fails.
        /// </summary>
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }

        [Required]
        [Range(1, 9999999)]
        public int Mecanico { get; set; }

        /// <summary>
        /// Usuario is the only ranged key here that accepts 0.
        /// </summary>
        [Required]
        [Range(0, 99999)]
        public int Usuario { get; set; }
        public string Nome { get; set; }
        public int? Equipe { get; set; }

        [Required]
        [Range(1, 99)]
        public int SecaoOficina { get; set; }

        [Required]
        [Range(1, 99)]
        public int HorarioOficina { get; set; }
        /// <summary>
        /// PerComissao and ValHora carry no range, so negative values pass.
        /// </summary>
        public double PerComissao { get; set; }
        public decimal ValHora { get; set; }

        /// <summary>
        /// Status accepts 0 through 5, and 6 fails.
        /// </summary>
        [Required]
        [Range(0, 5)]
        public int Status { get; set; }
        public string TipoServicoVw { get; set; }
        public char? Produtivo { get; set; }
        public char? CdtAberto { get; set; }
        public char? FormaComissao { get; set; }
        public int? HorarioOficinaSab { get; set; }
        public string CodPulsarGmb { get; set; }
        public char? PermiteAgendamento { get; set; }
        public string CodPreparador { get; set; }
        public int? CodStarFord { get; set; }
        public char? CertificadoMasterDiagnosis { get; set; }
        public char? CertificadoTeam21 { get; set; }
        public string NivelHabilidadeSelrozo { get; set; }
        public string IdServiceBoxPsa { get; set; }
        public DateTime? DtaInicioAusencia { get; set; }
        public DateTime? DtaFimAusencia { get; set; }
        public string SiglaMec { get; set; }
    }
}
