/*
 * Describes coupon records whose properties map to table columns through Column attributes.
 * NorvinoPromoCupomBaseModel holds only the ID key, and NorvinoPromoCupomModel adds the other
 * columns. NorvinoPromoCupomUpdateModel copies every column from a new-data record and takes
 * OriginalId from a separate key record, so one object carries both the old key and the new
 * values. NorvinoPromoCupomEstruturaUpdateModel holds the same two records as properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.BeltaroPromo
{
    /// <summary>
    /// The long limit makes Range use its double overload, so Id must lie between 0 and twelve
    /// nines. Required never fails on a non-nullable long.
    /// </summary>
    public class NorvinoPromoCupomBaseModel
    {
        /// <summary>
        /// Chave Representa ID
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }

    public class NorvinoPromoCupomModel : NorvinoPromoCupomBaseModel
    {
        /// <summary>
        /// Chave Representa EMPRESA
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// Chave Representa REVENDA
        /// </summary>
        [Required]
        [Range(00, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Contato has no Required or Range attribute, so validation accepts any long value.
        /// </summary>
        [Column("CONTATO")]
        public long Contato { get; set; }
        [Column("SEQUENCIA")]
        public int? Sequencia { get; set; }
        [MaxLength(100)]
        [Column("CUPOM")]
        public string Cupom { get; set; }
        [MaxLength(100)]
        [Column("TIPO")]
        public string Tipo { get; set; }
        [Column("DTA_APLICACAO")]
        public DateTime? DtaAplicacao { get; set; }
        [Column("DTA_ATUALIZACAO")]
        public DateTime? DtaAtualizacao { get; set; }
        [Column("DTA_ENVIO")]
        public DateTime? DtaEnvio { get; set; }
        [MaxLength(30)]
        [Column("STATUS")]
        public string Status { get; set; }
        [Column("ID_LOG_INCLUSAO")]
        public long? IdLogInclusao { get; set; }
        [Column("ID_LOG_ENVIO")]
        public long? IdLogEnvio { get; set; }
        [MaxLength(100)]
        [Column("TRANSACAO")]
        public string Transacao { get; set; }
    }

    public class NorvinoPromoCupomUpdateModel : NorvinoPromoCupomModel
    {
        public long OriginalId { get; set; }

        /// <summary>
        /// There is no parameterless constructor, so an instance needs both a new-data record and a
        /// key record. A null argument raises NullReferenceException.
        /// </summary>
        public NorvinoPromoCupomUpdateModel(NorvinoPromoCupomModel registroBase, NorvinoPromoCupomBaseModel registroOriginal)
        {
            // With a key record of Id 10 and new data of Id 12, the result has OriginalId 10 and
            // Id 12. A column added to NorvinoPromoCupomModel must also be copied below, or it
            // keeps its default.
            this.OriginalId = registroOriginal.Id;
            this.Id = registroBase.Id;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.Contato = registroBase.Contato;
            this.Sequencia = registroBase.Sequencia;
            this.Cupom = registroBase.Cupom;
            this.Tipo = registroBase.Tipo;
            this.DtaAplicacao = registroBase.DtaAplicacao;
            this.DtaAtualizacao = registroBase.DtaAtualizacao;
            this.DtaEnvio = registroBase.DtaEnvio;
            this.Status = registroBase.Status;
            this.IdLogInclusao = registroBase.IdLogInclusao;
            this.IdLogEnvio = registroBase.IdLogEnvio;
            this.Transacao = registroBase.Transacao;
        }
    }
    public class NorvinoPromoCupomEstruturaUpdateModel
    {
        public NorvinoPromoCupomModel NovosDadosRegistro { get; set; }
        public NorvinoPromoCupomBaseModel IdentificadorRegistro { get; set; }
    }
}
