/*
 * Shapes for a record whose identity spans four ints: Empresa, Revenda, CodKpiRev and CodKpiFab.
 * The base type holds only those four. The full type adds nullable dates, Status and EmailEnviado.
 * The Detalhada type extends the full type with Problema. The update type keeps all four previous
 * key values alongside the new data. The Estrutura type bundles a full record with a base record,
 * which are the two arguments the update constructor takes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RennotiaKpiRevendaBaseModel
    {
        #region * Propriedades *

        /// <summary>
        /// Each key part has its own Range: Empresa up to 999999, Revenda up to 99, and both codes
        /// up to 99999. A value like Revenda 150 fails even when the other parts pass.
        /// </summary>
        [Column("EMPRESA")]
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Column("COD_KPI_REV")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodKpiRev { get; set; }

        [Column("COD_KPI_FAB")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodKpiFab { get; set; }

        #endregion
    }

    /// <summary>
    /// Adds only Problema to the full type. Because the update type derives from the full type and
    /// not from this one, Problema is not carried into an update.
    /// </summary>
    public class RennotiaKpiRevendaDetalhadaModel : RennotiaKpiRevendaModel
    {
        #region * Propriedades *

        [Column("PROBLEMA")]
        [MaxLength(200)]
        public string Problema { get; set; }

        #endregion
    }

    public class RennotiaKpiRevendaModel : RennotiaKpiRevendaBaseModel
    {
        #region * Propriedades *

        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }

        [Column("DTA_PRAZO")]
        public DateTime? DtaPrazo { get; set; }

        [Column("STATUS")]
        public int? Status { get; set; }

        [Column("DTA_INICIO")]
        public DateTime? DtaInicio { get; set; }

        [Column("DTA_FIM")]
        public DateTime? DtaFim { get; set; }

        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }

        [Column("EMAIL_ENVIADO")]
        public char? EmailEnviado { get; set; }

        #endregion
    }

    public class RennotiaKpiRevendaUpdateModel : RennotiaKpiRevendaModel
    {
        #region * Propriedades *
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCodKpiRev { get; set; }
        public int OriginalCodKpiFab { get; set; }
        #endregion
        #region * Construtores *
        /// <summary>
        /// Each key part is copied twice, the old value from registroOriginal and the new one from
        /// registroBase, so all four parts can change in one update. The remaining fields come from
        /// registroBase alone. A null argument throws NullReferenceException.
        /// </summary>
        public RennotiaKpiRevendaUpdateModel(RennotiaKpiRevendaModel registroBase, RennotiaKpiRevendaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalCodKpiRev = registroOriginal.CodKpiRev;
            CodKpiRev = registroBase.CodKpiRev;
            OriginalCodKpiFab = registroOriginal.CodKpiFab;
            CodKpiFab = registroBase.CodKpiFab;
            DtaInclusao = registroBase.DtaInclusao;
            DtaPrazo = registroBase.DtaPrazo;
            Status = registroBase.Status;
            DtaInicio = registroBase.DtaInicio;
            DtaFim = registroBase.DtaFim;
            DtaFechamento = registroBase.DtaFechamento;
            EmailEnviado = registroBase.EmailEnviado;
        }
        #endregion
    }

    /// <summary>
    /// NovosDadosRegistro feeds the registroBase parameter and IdentificadorRegistro feeds
    /// registroOriginal when the update type is built.
    /// </summary>
    public class RennotiaKpiRevendaEstruturaUpdateModel
    {
        public RennotiaKpiRevendaModel NovosDadosRegistro { get; set; }
        public RennotiaKpiRevendaBaseModel IdentificadorRegistro { get; set; }

    }
}
