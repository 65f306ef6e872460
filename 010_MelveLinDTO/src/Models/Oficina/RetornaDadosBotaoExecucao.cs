/*
 * Declares flat records with no logic. RetornaDadosBotaoExecucao groups two optional lists, one of
 * DadosServicosRequisitados and one of DadosSolicitacoes, and the other classes describe a
 * TipoServico entry, a mechanic record and an in-progress item, with validation attributes on the
 * first two bounding digits and text length.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class TipoServicoAux
    {
        [Required]
        [MaxLength(6)]
        public string TipoServico { get; set; }

        [Required]
        [MaxLength(80)]
        public string DesTipoServico { get; set; }
    }
    public class DadosMecanico
    {
        public int? Mecanico { get; set; }

        [Required]
        [MaxLength(40)]
        public string Nome { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int HorarioOficina { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        /// <summary>
        /// Inclusive range 0 through 99999, so 99999 passes and 100000 fails with the five-digit
        /// message.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }

        /// <summary>
        /// 999999999 is below int.MaxValue (2147483647), so the int overload of RangeAttribute
        /// applies and every value up to nine digits fits the property.
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        public int Servico { get; set; }

        [MaxLength(40)]
        public string? Descricao { get; set; }

        [MaxLength(7)]
        public string? ModeloServico { get; set; }

        [MaxLength(15)]
        public string? MaodeObra { get; set; }

        [MaxLength(40)]
        public string? DesResumida { get; set; }

        [Required]
        public double Quantidade { get; set; }
    }
    /// <summary>
    /// InicioServico is a string, not a DateTime, so any start time it holds is already text, and
    /// TempoTrabalhado and PeriodoTrabalhado are non-nullable doubles that read as 0 when unset.
    /// </summary>
    public class RetornaDadosBotaoAndamento
    {
        public int? Mecanico { get; set; }
        public string DesMecanico { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Servico { get; set; }
        public string ModeloServico { get; set; }
        public string MaodeObra { get; set; }
        public string DesMaodeObra { get; set; }
        public double Tpr { get; set; }
        public string InicioServico { get; set; }
        public double TempoTrabalhado { get; set; }
        public double PeriodoTrabalhado { get; set; }
    }

    public class RetornaDadosBotaoExecucao
    {
        public List<DadosServicosRequisitados>? ServicosRequisitados { get; set; }
        public List<DadosSolicitacoes>? Solicitacoes { get; set; }
    }

    /// <summary>
    /// Mecanico and Secao are nullable strings here while other models carry them as numbers, and
    /// HorasTrabalhadas reads as 0 when unset while Tpr may be null.
    /// </summary>
    public class DadosServicosRequisitados
    {
        public int Lancamento { get; set; }
        public int Solicitacao { get; set; }
        public string Modelo { get; set; }
        public string MaodeObra { get; set; }
        public string Situacao { get; set; }
        public DateTime? Agendado { get; set; }
        public DateTime? Inicio { get; set; }
        public DateTime? Termino { get; set; }
        public double? Tpr { get; set; }
        public double HorasTrabalhadas { get; set; }
        public string? Mecanico { get; set; }
        public string? Secao { get; set; }
    }
    public class DadosSolicitacoes
    {
        public int NroSolicitacao { get; set; }
        public string? DescricaoSolicitacao { get; set; }
        public string? TipoSolicitacao { get; set; }
        /// <summary>
        /// TipoOS is a nullable char, so null marks a missing type instead of '\0'.
        /// </summary>
        public char? TipoOS { get; set; }
    }
}
