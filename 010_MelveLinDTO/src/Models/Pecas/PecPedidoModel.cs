/*
 * Describes a parts order row and its update. PecPedidoModel adds the order columns to the
 * company, resale and order key inherited from PecPedidoBaseModel. PecPedidoUpdateModel is built
 * from a new record and the original key, so the old and the new key values travel in one object.
 * PecPedidoEstruturaUpdateModel bundles the new data, the identifier of the row to change and an
 * AtualizaOrdemCompraModel, while validation attributes set the required fields and text lengths.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Schema = System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPedidoModel : PecPedidoBaseModel
    {
        #region Propriedades

        [Required]
        [Schema.Column("OBSERVACAO_PADRAO")]
        public int ObservacaoPadrao { get; set; }

        [Schema.Column("DTA_DISTRIBUICAO")]
        public DateTime? DtaDistribuicao { get; set; }

        /// <summary>
        /// Tipo, Situacao, Pgto48hs and Transmitir are non-nullable chars, so [Required] never
        /// rejects them, and when unset they hold '\0'.
        /// </summary>
        [Required]
        [Schema.Column("TIPO")]
        public char Tipo { get; set; }

        /// <summary>
        /// TipoDescricao carries no Column attribute, unlike its neighbours, and the
        /// PecPedidoUpdateModel constructor does not copy it.
        /// </summary>
        public string TipoDescricao { get; set; }

        [Required]
        [Schema.Column("CONDICAO")]
        public int Condicao { get; set; }

        [Required]
        [Schema.Column("CLIENTE")]
        public int Cliente { get; set; }

        [Schema.Column("DTA_EMISSAO")]
        public DateTime? DtaEmissao { get; set; }

        [Required]
        [Schema.Column("SITUACAO")]
        public char Situacao { get; set; }

        [Required]
        [Schema.Column("VIA_TRANSPORTE")]
        public int ViaTransporte { get; set; }

        [Schema.Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Required]
        [Schema.Column("NUM_TRANSMISSAO")]
        public int NumTransmissao { get; set; }

        /// <summary>
        /// MaxLength(15) rejects a Comprador longer than 15 characters, for example one of 16, and
        /// Vendedor below has the same limit.
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Schema.Column("COMPRADOR")]
        public string Comprador { get; set; }

        [Required]
        [MaxLength(15)]
        [Schema.Column("VENDEDOR")]
        public string Vendedor { get; set; }

        [Required]
        [Schema.Column("PGTO_48HS")]
        public char Pgto48hs { get; set; }

        [Required]
        [Schema.Column("TRANSMITIR")]
        public char Transmitir { get; set; }

        /// <summary>
        /// Allows up to 17 characters, and null passes because the field is not required.
        /// </summary>
        [MaxLength(17)]
        [Schema.Column("CHASSI_ZENTEMEX")]
        public string ChassiZentemex { get; set; }

        [Schema.Column("KM_ZENTEMEX")]
        public int? KmZentemex { get; set; }

        [Schema.Column("SG_ZENTEMEX")]
        public int? SgZentemex { get; set; }

        [Schema.Column("TRANSPORTADORA_ZENTEMEX")]
        public int? TransportadoraZentemex { get; set; }

        [MaxLength(2)]
        [Schema.Column("TIPO_PEDIDO_VW")]
        public string TipoPedidoVw { get; set; }

        [Schema.Column("PEDIDO_MONTADORA")]
        public string PedidoMontadora { get; set; }

        [Schema.Column("MOTIVO")]
        public int? Motivo { get; set; }

        [Schema.Column("DTA_PREVISTA_ENTREGA")]
        public DateTime? DtaPrevistaEntrega { get; set; }

        [Schema.Column("USUARIO")]
        public int? Usuario { get; set; }

        [MaxLength(20)]
        [Schema.Column("PEDIDO_DSH")]
        public string PedidoDsh { get; set; }

        [MaxLength(50)]
        [Schema.Column("TIPO_PEDIDO_PLR")]
        public string TipoPedidoPlr { get; set; }

        [Schema.Column("NUMERO_OS")]
        public int? NumeroOs { get; set; }

        /// <summary>
        /// Nullable char, unlike Tipo, so an order can leave it null.
        /// </summary>
        [Schema.Column("TIPO_PEDIDO_SELROZO")]
        public char? TipoPedidoSelrozo { get; set; }

        [MaxLength(10)]
        [Schema.Column("PEDIDO_SELROZO")]
        public string PedidoSelrozo { get; set; }

        [Schema.Column("COTACAO_GESTAO")]
        public int? CotacaoGestao { get; set; }

        /// <summary>
        /// A long rather than an int, making it the only 64-bit number in the model.
        /// </summary>
        [Schema.Column("NUMERO_COTACAO_COMLINK")]
        public long? NumeroCotacaoComlink { get; set; }

        [MaxLength(20)]
        [Schema.Column("PEDIDO_DIMS")]
        public string PedidoDims { get; set; }

        [Schema.Column("TIPO_PEDIDO_SCANIA")]
        public char? TipoPedidoScania { get; set; }

        [MaxLength(50)]
        [Schema.Column("SCA_OBSERVACAO")]
        public string ScaObservacao { get; set; }

        [Schema.Column("TIPO_PEDIDO_RIM")]
        public int? TipoPedidoRim { get; set; }

        [Schema.Column("TIPO_SOLICITACAO_RIM")]
        public int? TipoSolicitacaoRim { get; set; }

        #endregion
    }
    public class PecPedidoUpdateModel : PecPedidoModel
    {
        /// <summary>
        /// Key values of the row as it was before the change, taken from registroOriginal and held
        /// next to the inherited key that carries the new values.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalPedido { get; set; }

        /// <summary>
        /// Copies each field from registroBase one by one and the original key from
        /// registroOriginal, and a null argument throws NullReferenceException at its first access.
        /// TipoDescricao, PedidoDims, TipoPedidoScania, ScaObservacao, TipoPedidoRim and
        /// TipoSolicitacaoRim are not copied and stay null.
        /// </summary>
        public PecPedidoUpdateModel(PecPedidoModel registroBase, PecPedidoBaseModel registroOriginal)
        {
            // For example, a registroOriginal Pedido of "0000123" and a registroBase Pedido of
            // "0000124" give OriginalPedido "0000123" and Pedido "0000124", so the old key and the
            // new key are both at hand.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalPedido = registroOriginal.Pedido;
            Pedido = registroBase.Pedido;
            ObservacaoPadrao = registroBase.ObservacaoPadrao;
            DtaDistribuicao = registroBase.DtaDistribuicao;
            Tipo = registroBase.Tipo;
            Condicao = registroBase.Condicao;
            Cliente = registroBase.Cliente;
            DtaEmissao = registroBase.DtaEmissao;
            Situacao = registroBase.Situacao;
            ViaTransporte = registroBase.ViaTransporte;
            DtaTransmissao = registroBase.DtaTransmissao;
            NumTransmissao = registroBase.NumTransmissao;
            Comprador = registroBase.Comprador;
            Vendedor = registroBase.Vendedor;
            Pgto48hs = registroBase.Pgto48hs;
            Transmitir = registroBase.Transmitir;
            ChassiZentemex = registroBase.ChassiZentemex;
            KmZentemex = registroBase.KmZentemex;
            SgZentemex = registroBase.SgZentemex;
            TransportadoraZentemex = registroBase.TransportadoraZentemex;
            TipoPedidoVw = registroBase.TipoPedidoVw;
            PedidoMontadora = registroBase.PedidoMontadora;
            Motivo = registroBase.Motivo;
            DtaPrevistaEntrega = registroBase.DtaPrevistaEntrega;
            Usuario = registroBase.Usuario;
            PedidoDsh = registroBase.PedidoDsh;
            TipoPedidoPlr = registroBase.TipoPedidoPlr;
            NumeroOs = registroBase.NumeroOs;
            TipoPedidoSelrozo = registroBase.TipoPedidoSelrozo;
            PedidoSelrozo = registroBase.PedidoSelrozo;
            CotacaoGestao = registroBase.CotacaoGestao;
            NumeroCotacaoComlink = registroBase.NumeroCotacaoComlink;
        }
    }
    /// <summary>
    /// Groups the three parts of an order update, and since none has an initializer, each stays
    /// null until the caller sets it.
    /// </summary>
    public class PecPedidoEstruturaUpdateModel
    {
        public PecPedidoModel NovosDadosRegistro { get; set; }
        public PecPedidoBaseModel IdentificadorRegistro { get; set; }
        public AtualizaOrdemCompraModel RegistroOrdemCompra { get; set; }
    }
}
