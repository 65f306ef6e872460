/*
 * Describes a workshop specialty: six properties map to named columns, followed by nineteen
 * nullable strings, one per service category such as Pintura or Lavagem. Only Empresa carries
 * Required, which an int meets with any value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEspecialidadeModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("ESPECIALIDADE")]
        public int Especialidade { get; set; }

        [Column("DES_ESPECIALIDADE")]
        public string? DesEspecialidade { get; set; }

        /// <summary>
        /// Nullable, so a specialty may have no color-service id.
        /// </summary>
        [Column("ID_VWB_COR_SERVICO")]
        public int? IdVwbCorServico { get; set; }

        [Column("CATEGORIA_SERVICO_DSDBOOK")]
        public string? CategoriaServicoDSDBook { get; set; }

        /// <summary>
        /// From here on the properties have no Column attribute and no length or value limits, so
        /// any string, or null, is accepted.
        /// </summary>
        public string? Acessorios { get; set; }        

        public string? AlinhaBalanceamento { get; set; }

        public string? Combustivel { get; set; }

        public string? Diagnostico { get; set; }

        public string? Eletrica { get; set; }

        public string? Funilaria { get; set; }

        public string? Pintura { get; set; }

        public string? PreparaPintura { get; set; }

        public string? RevisaoGratuita { get; set; }

        public string? Tapecaria { get; set; }

        public string? Geometria { get; set; }

        public string? Lavagem { get; set; }

        public string? Lubrificacao { get; set; }

        public string? Mecanica { get; set; }

        public string? PreparaEntrega { get; set; }

        public string? Revisao { get; set; }

        public string? ServicoRapido { get; set; }

        public string? Teste { get; set; }

        public string? Outros { get; set; }
    }
}
