/*
 * Models a simplified transfer order: a base class carrying only the Id key, the full record that
 * extends it, and an update record built from new data plus the original key. The update
 * constructor copies every field from the new data and takes OriginalId from the identifier, so a
 * record whose Id changes can still be found by its old key. The structure class holds those same
 * two inputs side by side.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Holding only Id, this type serves as a record's key, as the update constructor's second
    /// argument shows.
    /// </summary>
    public class PecPedidoTransfSimplificadaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ID")]
        public int Id { get; set; }
    }

    public class PecPedidoTransfSimplificadaModel : PecPedidoTransfSimplificadaBaseModel, ICloneable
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
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO_PEDIDO")]
        public int UsuarioPedido { get; set; }

        /// <summary>
        /// The upper bound is a long literal, so the double overload of Range is used, and 10
        /// digits fit where int would overflow.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO_PEDIDO")]
        public long ContatoPedido { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_LANCAMENTO")]
        public int NroLancamento { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Required never fails on a decimal, and no Range bounds it, so zero or negative
        /// quantities pass validation.
        /// </summary>
        [Required]
        [Column("QTD_PEDIDO")]
        public decimal QtdPedido { get; set; }

        [Required]
        [Column("DATA_PEDIDO")]
        public DateTime DataPedido { get; set; }

        [Required]
        [Column("STATUS")]
        public char Status { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA_TRANSF")]
        public int RevendaTransf { get; set; }

        [Required]
        [Column("QTD_TRANSF")]
        public decimal QtdTransf { get; set; }

        [Column("CONTATO_TRANSF")]
        public long? ContatoTransf { get; set; }

        [Column("USUARIO_TRANSF")]
        public int? UsuarioTransf { get; set; }

        [Column("ORDEM_TRANSF")]
        public int? OrdemTransf { get; set; }

        [Column("DATA_TRANSF")]
        public DateTime? DataTransf { get; set; }

        [Column("NOVO_ID")]
        public int? NovoId { get; set; }

        /// <summary>
        /// MemberwiseClone copies the runtime type's fields shallowly; for this class every field
        /// is a value type, so the copy shares nothing with the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class PecPedidoTransfSimplificadaUpdateModel : PecPedidoTransfSimplificadaModel
    {
        public int OriginalId { get; set; }

        /// <summary>
        /// Both arguments must be non-null, since their properties are read without checks.
        /// Example: registroOriginal.Id 10 and registroBase.Id 12 give OriginalId 10 and Id 12,
        /// while all other fields come from registroBase.
        /// </summary>
        public PecPedidoTransfSimplificadaUpdateModel(PecPedidoTransfSimplificadaModel registroBase, PecPedidoTransfSimplificadaBaseModel registroOriginal)
        {
            this.OriginalId = registroOriginal.Id;

            this.Id = registroBase.Id;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.UsuarioPedido = registroBase.UsuarioPedido;
            this.ContatoPedido = registroBase.ContatoPedido;
            this.NroSolicitacao = registroBase.NroSolicitacao;
            this.NroLancamento = registroBase.NroLancamento;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.QtdPedido = registroBase.QtdPedido;
            this.DataPedido = registroBase.DataPedido;
            this.Status = registroBase.Status;
            this.RevendaTransf = registroBase.RevendaTransf;
            this.QtdTransf = registroBase.QtdTransf;
            this.ContatoTransf = registroBase.ContatoTransf;
            this.UsuarioTransf = registroBase.UsuarioTransf;
            this.OrdemTransf = registroBase.OrdemTransf;
            this.DataTransf = registroBase.DataTransf;
            this.NovoId = registroBase.NovoId;
        }

    }

    /// <summary>
    /// Its two properties match the two arguments of the update model's constructor: the new field
    /// values and the key of the record being replaced.
    /// </summary>
    public class PecPedidoTransfSimplificadaEstruturaUpdateModel
    {
        public PecPedidoTransfSimplificadaModel NovosDadosRegistro { get; set; }
        public PecPedidoTransfSimplificadaBaseModel IdentificadorRegistro { get; set; }

    }

}
