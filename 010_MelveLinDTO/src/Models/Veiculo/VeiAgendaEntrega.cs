/*
 * Carries vehicle delivery-schedule data. VeiAgendaEntregaModel maps table columns through Column
 * attributes, on top of whatever it inherits. The other classes here are plain shapes with no
 * mapping or validation attributes. VeiAgendaEntregaConsultaModel repeats most mapped fields flat,
 * next to Empresa, Revenda, Usuario and DtaEntregaPrevista. VeiAgendaEntregaUsuarioModel groups a
 * list of Status/Hora slots under one Usuario.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Each Column attribute names the database column a property binds to. Renaming the C#
    /// property leaves the column unchanged, but editing the attribute text changes the binding.
    /// </summary>
    public class VeiAgendaEntregaModel : VeiAgendaEntregaBaseModel
    {
        /// <summary>
        /// MaxLength(20) is checked by DataAnnotations validation, so a 21-character Veiculo fails.
        /// </summary>
        [MaxLength(20)]
        [Column("VEICULO")]
        public string Veiculo { get; set; }

        [Column("PROPOSTA")]
        public int? Proposta { get; set; }

        [Column("DTA_ENTREGA_REAL")]
        public DateTime? DtaEntregaReal { get; set; }

        /// <summary>
        /// Situacao and TipoVenda are non-nullable char. [Required] only rejects null, so an
        /// instance where either was never set holds '\0' and still passes.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Required]
        [Column("TIPO_VENDA")]
        public char TipoVenda { get; set; }

        [MaxLength(400)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("EMPRESA_ENTREGA")]
        public int? EmpresaEntrega { get; set; }

        [Column("REVENDA_ENTREGA")]
        public int? RevendaEntrega { get; set; }

        [Column("DTA_PREVISAO_AUTO")]
        public DateTime? DtaPrevisaoAuto { get; set; }

        [Column("DTA_CONFIRMACAO_ENTREGA")]
        public DateTime? DtaConfirmacaoEntrega { get; set; }

        [Column("USU_CONFIRMACAO_ENTREGA")]
        public int? UsuConfirmacaoEntrega { get; set; }

        [Column("DTA_ENTREGA_PREVISTA_ORI")]
        public DateTime? DtaEntregaPrevistaOri { get; set; }

        [Column("ENTREGA_TECNICA")]
        public char? EntregaTecnica { get; set; }

        [MaxLength(31)]
        [Column("ID_DDT")]
        public string IdDdt { get; set; }
    }

    public class VeiAgendaEntregaConsultaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public DateTime DtaEntregaPrevista { get; set; }
        public string Veiculo { get; set; }
        public int? Proposta { get; set; }
        public DateTime? DtaEntregaReal { get; set; }
        public char Situacao { get; set; }
        public char TipoVenda { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// EmpresaEntrega and RevendaEntrega are non-nullable int here but int? on
        /// VeiAgendaEntregaModel. Copying from that model therefore needs a value for null, for
        /// example ?? 0.
        /// </summary>
        public int EmpresaEntrega { get; set; }
        public int RevendaEntrega { get; set; }
        public DateTime? DtaPrevisaoAuto { get; set; }
        public DateTime? DtaConfirmacaoEntrega { get; set; }
        public int? UsuConfirmacaoEntrega { get; set; }
        public DateTime? DtaEntregaPrevistaOri { get; set; }
    }

    public class ModelAuxiliarHorarioAgendaEntregaUsuario
    {
        public string Status { get; set; }
        public string Hora { get; set; }
    }

    public class VeiAgendaEntregaUsuarioModel
    {
        public int Usuario { get; set; }
        public string NomeUsuario { get; set; }
        /// <summary>
        /// Horarios has no initializer, so it stays null until a list is assigned.
        /// </summary>
        public List<ModelAuxiliarHorarioAgendaEntregaUsuario> Horarios { get; set; }
    }

    public class ModelAuxiliarAgendaEntrega
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime Data { get; set; }
        public int Usuario { get; set; }
        public int Proposta { get; set; }
    }
}
