/*
 * Describes one pre-purchase-order row: each property maps to an upper-case database column
 * through [Column], and the DataAnnotations attributes set the validation rules. The non-nullable
 * properties are marked [Required]. The nullable ones may be left empty and map to null. Key
 * values come from the base type. PecCotPreOrdemCompraUpdateModel copies every property declared
 * here, so a new property must also be copied there.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Empresa, ItemEstoque and Revenda are not declared here and are inherited from
    /// PecCotPreOrdemCompraBaseModel, which the update model's constructor reads them from.
    /// </summary>
    public class PecCotPreOrdemCompraModel : PecCotPreOrdemCompraBaseModel
    {
        /// <summary>
        /// [Required] only rejects null or, by default, empty or whitespace strings. MaxLength(4)
        /// makes a five-character brand fail validation.
        /// </summary>
        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        /// <summary>
        /// On a non-nullable int, [Required] can never fail, because the default 0 is not null. The
        /// Range is what limits the value: 999 passes, while 1000 or -1 fails with the three-digit
        /// message.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("GRUPO")]
        public int Grupo { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("GRUPO_DESCONTO")]
        public string GrupoDesconto { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// As with the other non-nullable numeric fields, [Required] is always met here. An unset
        /// price validates as 0.
        /// </summary>
        [Required]
        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        [Required]
        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

        /// <summary>
        /// The following numeric fields are double rather than decimal, so fractional values are
        /// stored with binary floating-point precision.
        /// </summary>
        [Required]
        [Column("ALIQUOTA_IPI")]
        public double AliquotaIpi { get; set; }

        [Required]
        [Column("QTD_EMBALAGEM")]
        public double QtdEmbalagem { get; set; }

        [Required]
        [Column("PESO_ITEM")]
        public double PesoItem { get; set; }

        [Required]
        [Column("PRECO_CUSTO")]
        public decimal PrecoCusto { get; set; }

        [Required]
        [MaxLength(2)]
        [Column("UNIDADE_MEDIDA")]
        public string UnidadeMedida { get; set; }

        /// <summary>
        /// Same 0 to 999 bound as Grupo. For example, 1234 fails with the three-digit message.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        /// <summary>
        /// From here on the properties are optional. Strings carry only a length limit, such as 400
        /// characters here, and value types are nullable.
        /// </summary>
        [MaxLength(400)]
        [Column("UTILIZACAO_ITEM")]
        public string UtilizacaoItem { get; set; }

        [Column("DTA_PRECO_ATUAL")]
        public DateTime? DtaPrecoAtual { get; set; }

        [Column("PRECO_ALTERNATIVO")]
        public decimal? PrecoAlternativo { get; set; }

        [Column("INDICE_DE_PRECO")]
        public decimal? IndiceDePreco { get; set; }

        [Column("PRECO_A_VISTA")]
        public decimal? PrecoAVista { get; set; }

        [Column("PRECO_PUBLICO_ANTER")]
        public decimal? PrecoPublicoAnter { get; set; }

        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        [Column("PESO_EMBALAGEM")]
        public double? PesoEmbalagem { get; set; }

        /// <summary>
        /// Sazonal, Situacao and CanceladoFabrica are single-character codes. Using char? lets "no
        /// value" stay distinct from any character.
        /// </summary>
        [Column("SAZONAL")]
        public char? Sazonal { get; set; }

        [Column("DTA_DO_CADASTRO")]
        public DateTime? DtaDoCadastro { get; set; }

        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        [Column("CANCELADO_FABRICA")]
        public char? CanceladoFabrica { get; set; }

        [MaxLength(24)]
        [Column("ITEM_EDICAO")]
        public string ItemEdicao { get; set; }

        [Column("ITEM_ESTOQUE_ANTERIOR")]
        public int? ItemEstoqueAnterior { get; set; }

        [Column("DISPONIVEL")]
        public double? Disponivel { get; set; }

        [Column("TAXA_ESGOTAMENTO")]
        public decimal? TaxaEsgotamento { get; set; }

        [Column("QTD_RESERVA")]
        public double? QtdReserva { get; set; }

        [Column("QTD_PENDENTE")]
        public double? QtdPendente { get; set; }

        [Column("DEMANDA_ENTREGA")]
        public double? DemandaEntrega { get; set; }

        [Column("PONTO_REPOSICAO")]
        public double? PontoReposicao { get; set; }

        [Column("ESTOQUE_MEDIO")]
        public double? EstoqueMedio { get; set; }

        [Column("ESTOQUE_MAXIMO")]
        public double? EstoqueMaximo { get; set; }

        [Column("QTD_SUGERIDA")]
        public double? QtdSugerida { get; set; }

        [Column("QTD_MODIFICADA")]
        public double? QtdModificada { get; set; }

        /// <summary>
        /// Status allows up to ten characters, and a longer value fails validation.
        /// </summary>
        [MaxLength(10)]
        [Column("STATUS")]
        public string Status { get; set; }

        /// <summary>
        /// DemandaMes01 to DemandaMes06 are six separate nullable demand slots, with
        /// DemandaMesatual further down as a seventh. Each can be null on its own.
        /// </summary>
        [Column("DEMANDA_MES01")]
        public double? DemandaMes01 { get; set; }

        [Column("DEMANDA_MES02")]
        public double? DemandaMes02 { get; set; }

        [Column("DEMANDA_MES03")]
        public double? DemandaMes03 { get; set; }

        [Column("DEMANDA_MES04")]
        public double? DemandaMes04 { get; set; }

        [Column("DEMANDA_MES05")]
        public double? DemandaMes05 { get; set; }

        [Column("DEMANDA_MES06")]
        public double? DemandaMes06 { get; set; }

        [Column("QTD_CONTABIL")]
        public double? QtdContabil { get; set; }

        [Column("QTD_ALOCADA")]
        public double? QtdAlocada { get; set; }

        /// <summary>
        /// Pedido is limited to seven characters, while CodigoInvertido below allows up to forty.
        /// </summary>
        [MaxLength(7)]
        [Column("PEDIDO")]
        public string Pedido { get; set; }

        [Column("QTD_PENDENTE_PEDIDO")]
        public double? QtdPendentePedido { get; set; }

        [MaxLength(40)]
        [Column("CODIGO_INVERTIDO")]
        public string CodigoInvertido { get; set; }

        [Column("DEMANDA_MESATUAL")]
        public double? DemandaMesatual { get; set; }

        [Column("QTD_CONFERENCIA")]
        public double? QtdConferencia { get; set; }

        [Column("QTD_PERDIDA")]
        public double? QtdPerdida { get; set; }

        [MaxLength(20)]
        [Column("ITEM_RAIZ_AGRUPADO")]
        public string ItemRaizAgrupado { get; set; }
    }
}
