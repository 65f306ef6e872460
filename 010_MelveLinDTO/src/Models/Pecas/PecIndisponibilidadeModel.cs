/*
 * Models part unavailability records. The base type holds the four key fields, the full model adds
 * quantity, contact and text fields, and the update model keeps both the new values and the
 * original key, so a row can be found by its old key while its key changes.
 * PecIndisponibilidadeEstruturaUpdateModel carries those same two parts as separate properties of
 * one request.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecIndisponibilidadeBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [MaxLength(22)]
        [Column("ITEM_FABRICA")]
        public string ItemFabrica { get; set; }
        [Required]
        [Column("DTA_INDISPONIBILIDADE")]
        public DateTime DtaIndisponibilidade { get; set; }
    }

    public class PecIndisponibilidadeModel : PecIndisponibilidadeBaseModel
    {
        [Required]
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("CONTATO")]
        public long? Contato { get; set; }
        [MaxLength(40)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [MaxLength(1000)]
        [Column("MOTIVO_FALTA")]
        public string MotivoFalta { get; set; }
        [MaxLength(1000)]
        [Column("ACAO_CORRETIVA")]
        public string AcaoCorretiva { get; set; }
    }

    public class PecIndisponibilidadeUpdateModel : PecIndisponibilidadeModel
    {
        /// <summary>
        /// These four properties have no validation attributes, so they keep the copied values
        /// without any check.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalItemFabrica { get; set; }
        public DateTime OriginalDtaIndisponibilidade { get; set; }
        /// <summary>
        /// Takes every new value from registroBase and only the key from registroOriginal; with
        /// ItemFabrica "A1" in the original and "B2" in the base, OriginalItemFabrica becomes "A1"
        /// and ItemFabrica "B2". A null argument throws NullReferenceException on its first read.
        /// </summary>
        public PecIndisponibilidadeUpdateModel(PecIndisponibilidadeModel registroBase, PecIndisponibilidadeBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalItemFabrica = registroOriginal.ItemFabrica;
            this.ItemFabrica = registroBase.ItemFabrica;
            this.OriginalDtaIndisponibilidade = registroOriginal.DtaIndisponibilidade;
            this.DtaIndisponibilidade = registroBase.DtaIndisponibilidade;
            this.Quantidade = registroBase.Quantidade;
            this.Contato = registroBase.Contato;
            this.Observacao = registroBase.Observacao;
            this.MotivoFalta = registroBase.MotivoFalta;
            this.AcaoCorretiva = registroBase.AcaoCorretiva;
        }
    }

    public class PecIndisponibilidadeEstruturaUpdateModel
    {
        public PecIndisponibilidadeModel NovosDadosRegistro { get; set; }
        public PecIndisponibilidadeBaseModel IdentificadorRegistro { get; set; }
    }
}
