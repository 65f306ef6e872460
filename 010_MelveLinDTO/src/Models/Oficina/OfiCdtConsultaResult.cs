/*
 * Shapes a query result as two optional lists, Pendentes and Andamento, held in
 * OfiCdtConsultaResult. Each item is a flat record with no logic, and its validation attributes
 * bound digit counts and text lengths.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtPendenteResult
    {
        public DateTime? DtaAgendamento { get; set; }
        public DateTime? DtaTermino { get; set; }
        public int? NroOs { get; set; }
        public double? HoraVendida { get; set; }
        public int? NroLancamento { get; set; }

        [MaxLength(6)]
        public string? TipoServico { get; set; }

        /// <summary>
        /// Inclusive range: 9999999 passes and 10000000 fails with the seven-digit message; 0 also
        /// passes, since [Required] never fails on a non-nullable int.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Servico { get; set; }

        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [Required]
        public double Quantidade { get; set; }

        [MaxLength(3)]
        public string? DetalhamentoEngenharia { get; set; }

        [MaxLength(8)]
        public string? AdicionalServico { get; set; }

        [Required]
        [MaxLength(15)]
        public string MaodeObra { get; set; }

        public double? HoraPadrao { get; set; }

        #region Headers
        public string? Descricao { get; set; }

        [Required]
        [MaxLength(35)]
        public string DesResumida { get; set; }

        public char? Autorizacao { get; set; }
        public string? Situacao { get; set; }

        [MaxLength(7)]
        public string? Placa { get; set; }

        /// <summary>
        /// The upper bound 9999999999 is a long literal that fits no int, so the double overload of
        /// RangeAttribute is chosen and the check compares as double: 9999999999 passes,
        /// 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        #endregion
    }

    public class OfiCdtAndamentoResult
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public int? NroLancamento { get; set; }
        public int? Servico { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Mecanico { get; set; }

        /// <summary>
        /// Tpr is a non-nullable double, so [Required] is met by 0.0 and cannot by itself show that
        /// a value was sent.
        /// </summary>
        [Required]
        public double Tpr { get; set; }

        [MaxLength(6)]
        public string? TipoServico { get; set; }

        [Required]
        public DateTime DtaInicio { get; set; }

        [Required]
        public char Situacao { get; set; }

        /// <summary>
        /// ObsMecanico allows up to 2000 characters; null passes.
        /// </summary>
        [MaxLength(2000)]
        public string? ObsMecanico { get; set; }

        [MaxLength(7)]
        public string? ModeloServico { get; set; }

        [MaxLength(15)]
        public string? MaodeObra { get; set; }

        [MaxLength(3)]
        public string? DetalhamentoEngenharia { get; set; }

        [MaxLength(8)]
        public string? AdicionalServico { get; set; }

        [MaxLength(40)]
        public string? DesResumida { get; set; }
        public string? Descricao { get; set; }

        [MaxLength(40)]
        public string? Nome { get; set; }


    }

    public class OfiCdtConsultaResult
    {
        /// <summary>
        /// Either list may be null, which differs from empty, so readers check for null before
        /// iterating.
        /// </summary>
        public List<OfiCdtPendenteResult>? Pendentes { get; set; }
        public List<OfiCdtAndamentoResult>? Andamento { get; set; }
    }
}
