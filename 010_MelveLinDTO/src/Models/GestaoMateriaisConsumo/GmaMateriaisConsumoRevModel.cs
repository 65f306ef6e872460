/*
 * Extends the material, empresa and revenda key with quantity and cost columns, approver groups,
 * location parts and further quantities.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaMateriaisConsumoRevModel : GmaMateriaisConsumoRevBaseModel
    {

        /// <summary>
        /// QtdContabil, QtdRequisitada and Custo are integers, while the later quantities are
        /// decimal, so fractional amounts fit only in the latter.
        /// </summary>
        [Column("QTD_CONTABIL")]
        public int QtdContabil { get; set; }

        [Column("QTD_REQUISITADA")]
        public int QtdRequisitada { get; set; }

        [Column("CUSTO")]
        public int Custo { get; set; }
        /// <summary>
        /// These properties have no Column attribute. The five LocacaoA strings hold the location
        /// parts separately rather than as one combined value.
        /// </summary>
        public string GrupoAprovadorAprovacao { get; set; }
        public string GrupoAprovadorSolicitacao { get; set; }
        public string LocacaoEstanteA { get; set; }
        public string LocacaoNumeroA { get; set; }
        public string LocacaoPrateleiraA { get; set; }
        public string LocacaoRuaA { get; set; }
        public string LocacaoZonaA { get; set; }
        public string NivelMinimo { get; set; }
        public string Origem { get; set; }
        public decimal QtdConferencia { get; set; }
        public decimal QtdCotacao { get; set; }
        public decimal QtdPedida { get; set; }
        public decimal QtdTransferencia { get; set; }
    }
}
