/*
 * Checklist records tied to an NroOs: the base model keys them by Empresa, Revenda, NroOs and
 * DtaRealizacao, the full model adds the item Id, the request number and the result fields, and
 * the update model carries the new values beside the old key values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobChecklistCqOsItemBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Required]
        [Column("DTA_REALIZACAO")]
        public DateTime DtaRealizacao { get; set; }
    }

    public class VwbMobChecklistCqOsItemModel : VwbMobChecklistCqOsItemBaseModel
    {
        /// <summary>
        /// Id is not part of the base model, so the update below takes it from the new values only
        /// and keeps no original copy; its bound exceeds int, so Range compares it as a double.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID")]
        public long Id { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }

        /// <summary>
        /// The optional fields below have no value checks beyond the 200-character cap on
        /// Observacao.
        /// </summary>
        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        [MaxLength(200)]
        [Column("OBSERVACAO")]
        public string? Observacao { get; set; }

        [Column("AJUSTE_FEITO")]
        public char? AjusteFeito { get; set; }

        [Column("USUARIO_CQ")]
        public int? UsuarioCq { get; set; }

        [Column("MOTIVO_RETRABALHO")]
        public int? MotivoRetrabalho { get; set; }

        [Column("MECANICO")]
        public int? Mecanico { get; set; }
    }

    public class VwbMobChecklistCqOsItemUpdateModel : VwbMobChecklistCqOsItemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        public int OriginalNroOs { get; set; }
        public DateTime OriginalDtaRealizacao { get; set; }

        /// <summary>
        /// Copies the four key fields of registroOriginal into Original* and everything else from
        /// registroBase; e.g. moving a record from NroOs 150 to 151 gives NroOs 151 with
        /// OriginalNroOs 150. A null argument throws NullReferenceException on its first read.
        /// </summary>
        public VwbMobChecklistCqOsItemUpdateModel(VwbMobChecklistCqOsItemModel registroBase, VwbMobChecklistCqOsItemBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalNroOs = registroOriginal.NroOs;
            NroOs = registroBase.NroOs;

            OriginalDtaRealizacao = registroOriginal.DtaRealizacao;
            DtaRealizacao = registroBase.DtaRealizacao;

            Id = registroBase.Id;
            NroSolicitacao = registroBase.NroSolicitacao;
            Situacao = registroBase.Situacao;
            Observacao = registroBase.Observacao;
            AjusteFeito = registroBase.AjusteFeito;
            UsuarioCq = registroBase.UsuarioCq;
            MotivoRetrabalho = registroBase.MotivoRetrabalho;
            Mecanico = registroBase.Mecanico;
        }
    }
}
