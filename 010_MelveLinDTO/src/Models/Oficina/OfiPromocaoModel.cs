/*
 * Promotion records and a search filter: a promotion header, a filter with optional status and two
 * date ranges, a link row tying IdPromocao to IdServico, and a response row that adds text fields
 * to that link. Header and link rows map to column names through ColumnAttribute.
 */
using MelveLin.Infra;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPromocaoModel
    {
        [Column("ID")]
        public int Id { get; set; }
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [MaxLength(400)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>
        /// Ativo is a required char, and as a value type it holds '\0' when not set.
        /// </summary>
        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }
        [Column("DATA_INICIO")]
        public DateTime? DataInicio { get; set; }
        [Column("DATA_FIM")]
        public DateTime? DataFim { get; set; }
    }
    public class OfiPromocaoPesquisaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char? Ativo { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Two pairs of nullable bounds, one pair for each promotion date, so any bound can be left
        /// unset.
        /// </summary>
        public DateTime? PeriodoInicioDataInicio { get; set; }
        public DateTime? PeriodoInicioDataFim { get; set; }
        public DateTime? PeriodoFimDataInicio { get; set; }
        public DateTime? PeriodoFimDataFim { get; set; }
        public int? Status { get; set; } // 1 - Pendente  2 - Em Andamento  3 - Encerrada
    }
    public class OfiPromocaoServicoModel
    {
        [Required]
        [Column("ID")]
        public int Id { get; set; }
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("ID_PROMOCAO")]
        public int IdPromocao { get; set; }
        [Required]
        [Column("ID_SERVICO")]
        public int IdServico { get; set; }
        /// <summary>
        /// Nullable double, so a link can exist with no promotional price.
        /// </summary>
        [Column("PRECO_PROMOCIONAL")]
        public double? PrecoPromocional { get; set; }
    }
    /// <summary>
    /// Inherits the link's Required and Column attributes and adds four plain strings.
    /// </summary>
    public class PromocaoServicoResponseModel : OfiPromocaoServicoModel
    {
        public string DesMaoDeObra { get; set; }
        public string DesResumida { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
    }
}
