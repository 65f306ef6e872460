/*
 * Defines a check-in solicitation keyed by company, dealer, check-in number and solicitation
 * number. The full record adds a description of up to 400 characters, service type, origin,
 * deletion, status, prospect and brand fields, plus lists of its requested parts and services. An
 * update shape keeps the original key beside the new values, and a wrapper pairs new data with the
 * identifying key for a request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinSolicitacaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// 9999999999 exceeds the int range, so the double overload of Range applies; the ten-digit
        /// limit is why the property is a long.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("NRO_CHECKIN")]
        public long NroCheckin { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }
    }
    public class MobCheckinSolicitacaoModel : MobCheckinSolicitacaoBaseModel
    {
        [Required]
        [MaxLength(400)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// At most six characters, and unlike Descricao it is not required, so null passes
        /// validation.
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO")]
        public string TipoServico { get; set; }

        [Column("NRO_SOLICITACAO_ORIGEM")]
        public int? NroSolicitacaoOrigem { get; set; }

        [Column("ID_VWB_COR_SERVICO")]
        public int? IdVwbCorServico { get; set; }

        [Column("EXCLUIDO")]
        public char? Excluido { get; set; }

        [Column("ID_MOTIVO_EXCLUSAO")]
        public int? IdMotivoExclusao { get; set; }

        [Column("DTA_EXCLUSAO")]
        public DateTime? DtaExclusao { get; set; }

        [Column("ID_ITEMCHECK")]
        public int? IdItemcheck { get; set; }

        [Column("STATUS")]
        public char? Status { get; set; }

        /// <summary>
        /// ProspectNrocheckin and ProspectNrosolicitacao are nullable and mirror the types of
        /// NroCheckin and NroSolicitacao, so they can point to another solicitation's key.
        /// </summary>
        [Column("PROSPECT_NROCHECKIN")]
        public long? ProspectNrocheckin { get; set; }

        [Column("PROSPECT_NROSOLICITACAO")]
        public int? ProspectNrosolicitacao { get; set; }

        [Column("DIAS_PROSPECT")]
        public int? DiasProspect { get; set; }

        [Column("TIPO_PROSPECT")]
        public char? TipoProspect { get; set; }

        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        /// <summary>
        /// Neither list has a column attribute or an initializer, so both start null and have no
        /// column mapping.
        /// </summary>
        public List<MobCheckinPecaSolicitadaModel> ListPecas { get; set; }
        public List<MobCheckinServicoSolicitadoModel> ListServicos { get; set; }
    }

    public class MobCheckinSolicitacaoUpdateModel : MobCheckinSolicitacaoModel
    {
        /// <summary>
        /// Hold the key the row had before, so it can be located while the inherited key properties
        /// carry the new values.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNroCheckin { get; set; }
        public int OriginalNroSolicitacao { get; set; }

        /// <summary>
        /// Each key value goes from registroOriginal into its Original property, and every mapped
        /// field comes from registroBase. ListPecas and ListServicos are not copied, so both stay
        /// null on the result. A null argument throws at its first use.
        /// </summary>
        public MobCheckinSolicitacaoUpdateModel(MobCheckinSolicitacaoModel registroBase, MobCheckinSolicitacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalNroCheckin = registroOriginal.NroCheckin;
            NroCheckin = registroBase.NroCheckin;

            OriginalNroSolicitacao = registroOriginal.NroSolicitacao;
            NroSolicitacao = registroBase.NroSolicitacao;

            Descricao = registroBase.Descricao;
            TipoServico = registroBase.TipoServico;
            NroSolicitacaoOrigem = registroBase.NroSolicitacaoOrigem;
            IdVwbCorServico = registroBase.IdVwbCorServico;
            Excluido = registroBase.Excluido;
            IdMotivoExclusao = registroBase.IdMotivoExclusao;
            DtaExclusao = registroBase.DtaExclusao;
            IdItemcheck = registroBase.IdItemcheck;
            Status = registroBase.Status;
            ProspectNrocheckin = registroBase.ProspectNrocheckin;
            ProspectNrosolicitacao = registroBase.ProspectNrosolicitacao;
            DiasProspect = registroBase.DiasProspect;
            TipoProspect = registroBase.TipoProspect;
            Marca = registroBase.Marca;
        }
    }

    public class MobCheckinSolicitacaoEstruturaUpdateModel
    {
        /// <summary>
        /// NovosDadosRegistro holds what to write and IdentificadorRegistro which row to change,
        /// matching the update constructor's parameters.
        /// </summary>
        public MobCheckinSolicitacaoModel NovosDadosRegistro { get; set; }
        public MobCheckinSolicitacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
