/*
 * Search filters for service records. Only Empresa is a plain required number; every other filter
 * is nullable or a string that may stay null, and the Range and MaxLength limits check only the
 * values that are supplied.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class FiltrosServicoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [MaxLength(15)]
        public string Maodeobra { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int? CategoriaServico { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int? CodigoTributacao { get; set; }

        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }

        public char? AcrescimoDesconto { get; set; }

        public double? UnidadeTempo { get; set; }

        [MaxLength(15)]
        public string CodMunicipal { get; set; }
        public int? AnoModelo { get; set; }
        /// <summary>
        /// Inativo is a plain bool, so an unsent value arrives as false rather than meaning no
        /// filter.
        /// </summary>
        public bool Inativo { get; set; }
    }
}
