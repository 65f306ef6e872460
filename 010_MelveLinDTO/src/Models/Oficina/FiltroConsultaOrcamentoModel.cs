/*
 * Search filter for budgets. Three required keys fix the scope, and every other field is nullable
 * or a string, so an unset filter can be told apart from a given value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
	public class FiltroConsultaOrcamentoModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        public long? Orcamento { get; set; }

        public int? Cliente { get; set; }

        public string Placa { get; set; }

        public int? NroOs { get; set; }

        public string Departamento { get; set; }

        public string MotivoVendaPerdida { get; set; }

        public string MotivoNaoAprovacao { get; set; }

        public int? Situacao { get; set; }

        public char? Aprovacao { get; set; }

        /// <summary>
        /// Dates come in initial and final pairs, and either bound may be null.
        /// </summary>
        public DateTime? DataOrcamentoInicial { get; set; }

        public DateTime? DataOrcamentoFinal { get; set; }

        public DateTime? DataValidadeInicial { get; set; }

        public DateTime? DataValidadeFinal { get; set; }

        /// <summary>
        /// A plain bool, so it defaults to false when it is not sent.
        /// </summary>
        public bool OrcamentoValidadeVencida { get; set; }
    }
}
