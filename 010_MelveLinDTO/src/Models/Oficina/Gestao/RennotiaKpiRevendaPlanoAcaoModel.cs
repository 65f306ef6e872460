/*
 * Flat shapes for a summary view. The first type combines both codes, text fields, dates, Status
 * and EmailEnviado into one nullable-heavy record, without the Empresa and Revenda parts of the
 * keyed record. The summary type pairs a date and text fields with a nested status-count object.
 * The count object holds four ints and no code here keeps them consistent with one another.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RennotiaKpiRevendaPlanoAcaoModel
    {
        #region * Propriedades *

        [Column("COD_KPI_REV")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodKpiRev { get; set; }

        [Column("COD_KPI_FAB")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodKpiFab { get; set; }

        [Column("DES_ETAPA")]
        [MaxLength(100)]
        public string? DesEtapa { get; set; }

        [Column("PROBLEMA")]
        [MaxLength(200)]
        public string? Problema { get; set; }

        [Column("SOLUCAO")]
        [MaxLength(200)]
        public string? Solucao { get; set; }

        [Column("COMO")]
        [MaxLength(200)]
        public string? Como { get; set; }

        [Column("RESPONSAVEL")]
        [MaxLength(200)]
        public string? Responsavel { get; set; }

        [Column("COD_KPI")]
        public int? CodKpi { get; set; }

        [Column("DTA_PRAZO")]
        public DateTime? DtaPrazo { get; set; }

        [Column("STATUS")]
        public int? Status { get; set; }

        [Column("DTA_INICIO")]
        public DateTime? DtaInicio { get; set; }

        [Column("DTA_FIM")]
        public DateTime? DtaFim { get; set; }

        /// <summary>
        /// Typed as DateTime? and carrying no Column attribute, so attribute-driven mappers fall
        /// back to the property name when binding it.
        /// </summary>
        public DateTime? DiasResolucao { get; set; }
        
        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }

        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }

        [Column("EMAIL_ENVIADO")]
        public char? EmailEnviado { get; set; }

        #endregion
    }

    public class RennotiaKpiRevendaResumoPlanoAcaoModel
    {
        #region * Construtores *

        /// <summary>
        /// Status is created here, so a newly constructed summary never exposes a null Status until
        /// a caller assigns null to it.
        /// </summary>
        public RennotiaKpiRevendaResumoPlanoAcaoModel()
        {
            Status = new RennotiaKpiRevendaResumoPlanoAcaoStatusModel();
        }
        #endregion

        #region * Propriedades *

        /// <summary>
        /// The Column attribute binds this property to DTA_FECHAMENTO even though the property has
        /// a different name; renaming the property keeps that binding.
        /// </summary>
        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaUltimaAtualizacao { get; set; }
        
        [Column("CONTA_CONCESSAO")]
        [MaxLength(20)]
        public string? ContaConcessao { get; set; }

        public string? ConcessaoCidadeUF { get; set; }

        public RennotiaKpiRevendaResumoPlanoAcaoStatusModel? Status { get; set; }

        #endregion

    }

    /// <summary>
    /// Four counters that default to 0. Nothing here computes Total from the other three, so it
    /// holds whatever the producer assigns.
    /// </summary>
    public class RennotiaKpiRevendaResumoPlanoAcaoStatusModel
    {
        #region * Construtores *

        public RennotiaKpiRevendaResumoPlanoAcaoStatusModel()
        { }
        #endregion

        #region * Propriedades *

        public int EmAtraso { get; set; }
        public int NoPrazo { get; set; }
        public int Concluidas { get; set; }
        public int Total { get; set; }

        #endregion
    }
}
