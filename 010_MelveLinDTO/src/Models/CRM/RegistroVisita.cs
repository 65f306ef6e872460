/*
 * Defines the search filter for visit records and the shape of each returned record. The filter's
 * fields are nullable or boolean, so a caller can leave the user and the date bounds unset. The
 * result row marks its required fields and caps its text lengths.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class ProcurarRegistrosVisitasRequest
    {
        public int? UsuarioId { get; set; }

        public string UsuarioLogin { get; set; }

        /// <summary>
        /// Both date bounds are nullable, so either end of the period may be left null.
        /// </summary>
        public DateTime? DtaIni { get; set; }

        public DateTime? DtaFim { get; set; }

        public bool OrigemContato { get; set; }

        public bool OrigemCliente { get; set; }

        public bool OrigemFrota { get; set; }
    }

    public class ListaResultadoConsultaRegistrosVisitas
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        [Required]
        [MaxLength(10)]
        public string Origem { get; set; }

        [Required]
        [MaxLength(2000)]
        public string Descricao { get; set; }

        [Required]
        [MaxLength(15)]
        public string Login { get; set; }

        [Required]
        public DateTime DtaRegisto { get; set; }

        public int? Cliente { get; set; }

        [MaxLength(70)]
        public string Nome { get; set; }

        public int? NroContato { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }
    }
}
