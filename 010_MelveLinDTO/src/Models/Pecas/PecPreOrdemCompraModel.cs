/*
 * Models a pre-purchase-order row keyed by Empresa, ItemEstoque and Revenda. The base class holds
 * that key, the full model adds the item's catalogue, price and stock columns, and the item model
 * adds only the suggested and modified quantities. The two update models join new values with an
 * original key so a row can be found by its old identity. The two Estrutura classes carry that
 * pair of objects together, matching the constructor parameters.
 */
using System;
using MelveLin.Infra;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// The three key columns shared by every pre-order model; the Range limits reject negatives and
    /// cap digit counts.
    /// </summary>
    public class PecPreOrdemCompraBaseModel
    {
        /// <summary>
        /// 0 to 999999 allows at most six digits, so 1000000 fails with the message shown.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Allows at most seven digits: 9999999 passes, 10000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// A two-digit reseller, 0 to 99.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// The full row; each MaxLength mirrors a column width, e.g. Marca at most 4 characters and
    /// GrupoDesconto at most 3.
    /// </summary>
    public class PecPreOrdemCompraModel : PecPreOrdemCompraBaseModel
    {
        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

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
        /// Required on a non-nullable decimal never fails, since an omitted value binds as 0.
        /// </summary>
        [Required]
        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        [Required]
        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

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

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }

        /// <summary>
        /// The only free-text field with a large limit, 4000 characters, and it may be null.
        /// </summary>
        [MaxLength(4000)]
        [Column("UTILIZACAO_ITEM")]
        public string? UtilizacaoItem { get; set; }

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
        public string? ItemEdicao { get; set; }

        [Column("ITEM_ESTOQUE_ANTERIOR")]
        public int? ItemEstoqueAnterior { get; set; }

        /// <summary>
        /// The stock quantities from here on are double? so a missing value stays null instead of
        /// reading as 0.
        /// </summary>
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

        /// <summary>
        /// QtdSugerida and QtdModificada are the two values the quantity-only update path also
        /// carries.
        /// </summary>
        [Column("QTD_SUGERIDA")]
        public double? QtdSugerida { get; set; }

        [Column("QTD_MODIFICADA")]
        public double? QtdModificada { get; set; }

        [MaxLength(10)]
        [Column("STATUS")]
        public string? Status { get; set; }

        /// <summary>
        /// Six monthly demand columns, with the current month kept apart in DemandaMesatual.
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

        [MaxLength(7)]
        [Column("PEDIDO")]
        public string? Pedido { get; set; }

        [Column("QTD_PENDENTE_PEDIDO")]
        public double? QtdPendentePedido { get; set; }

        [MaxLength(40)]
        [Column("CODIGO_INVERTIDO")]
        public string? CodigoInvertido { get; set; }

        [Column("DEMANDA_MESATUAL")]
        public double? DemandaMesatual { get; set; }

        [Column("QTD_CONFERENCIA")]
        public double? QtdConferencia { get; set; }

        [Column("QTD_PERDIDA")]
        public double? QtdPerdida { get; set; }
        [MaxLength(20)]
        [Column("ITEM_RAIZ_AGRUPADO")]
        public string? ItemRaizAgrupado { get; set; }

        /// <summary>
        /// Selecionado is the only property here without a [Column] name and a nullable or Required
        /// marker.
        /// </summary>
        public bool Selecionado { get; set; }

    }

    /// <summary>
    /// The quantity-only payload: the key from the base class plus the two quantities, under the
    /// same column names the full model uses.
    /// </summary>
    public class PecPreOrdemCompraItemModel : PecPreOrdemCompraBaseModel
    {

        /// <summary>
        /// Declared again here because this class derives from the base model, not from
        /// PecPreOrdemCompraModel.
        /// </summary>
        [Column("QTD_SUGERIDA")]
        public double? QtdSugerida { get; set; }

        [Column("QTD_MODIFICADA")]
        public double? QtdModificada { get; set; }
    }

    /// <summary>
    /// Holds the new values in the inherited properties and the old key in the three Original
    /// properties, so a change to Empresa, ItemEstoque or Revenda can still locate the stored row.
    /// </summary>
    public class PecPreOrdemCompraUpdateModel : PecPreOrdemCompraModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalItemEstoque { get; set; }

        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Copies each column property from registroBase and takes only the key from
        /// registroOriginal. For an original {1, 500, 2} and new ItemEstoque 501,
        /// OriginalItemEstoque is 500 and ItemEstoque 501. Selecionado is not copied and stays
        /// false. A property added to the full model must also be added here or it keeps its
        /// default. A null argument throws a NullReferenceException.
        /// </summary>
        public PecPreOrdemCompraUpdateModel(PecPreOrdemCompraModel registroBase, PecPreOrdemCompraBaseModel registroOriginal)
        {
            // Original and new values are set in pairs, each original read only from
            // registroOriginal.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;

            Marca = registroBase.Marca;
            Grupo = registroBase.Grupo;
            GrupoDesconto = registroBase.GrupoDesconto;
            ItemEstoquePub = registroBase.ItemEstoquePub;
            DesItemEstoque = registroBase.DesItemEstoque;
            PrecoPublicoAtual = registroBase.PrecoPublicoAtual;
            PrecoGarantia = registroBase.PrecoGarantia;
            AliquotaIpi = registroBase.AliquotaIpi;
            QtdEmbalagem = registroBase.QtdEmbalagem;
            PesoItem = registroBase.PesoItem;
            PrecoCusto = registroBase.PrecoCusto;
            UnidadeMedida = registroBase.UnidadeMedida;
            Categoria = registroBase.Categoria;
            UtilizacaoItem = registroBase.UtilizacaoItem;
            DtaPrecoAtual = registroBase.DtaPrecoAtual;
            PrecoAlternativo = registroBase.PrecoAlternativo;
            IndiceDePreco = registroBase.IndiceDePreco;
            PrecoAVista = registroBase.PrecoAVista;
            PrecoPublicoAnter = registroBase.PrecoPublicoAnter;
            PosicaoFiscal = registroBase.PosicaoFiscal;
            PesoEmbalagem = registroBase.PesoEmbalagem;
            Sazonal = registroBase.Sazonal;
            DtaDoCadastro = registroBase.DtaDoCadastro;
            Situacao = registroBase.Situacao;
            CanceladoFabrica = registroBase.CanceladoFabrica;
            ItemEdicao = registroBase.ItemEdicao;
            ItemEstoqueAnterior = registroBase.ItemEstoqueAnterior;
            Disponivel = registroBase.Disponivel;
            TaxaEsgotamento = registroBase.TaxaEsgotamento;
            QtdReserva = registroBase.QtdReserva;
            QtdPendente = registroBase.QtdPendente;
            DemandaEntrega = registroBase.DemandaEntrega;
            PontoReposicao = registroBase.PontoReposicao;
            EstoqueMedio = registroBase.EstoqueMedio;
            EstoqueMaximo = registroBase.EstoqueMaximo;
            QtdSugerida = registroBase.QtdSugerida;
            QtdModificada = registroBase.QtdModificada;
            Status = registroBase.Status;
            DemandaMes01 = registroBase.DemandaMes01;
            DemandaMes02 = registroBase.DemandaMes02;
            DemandaMes03 = registroBase.DemandaMes03;
            DemandaMes04 = registroBase.DemandaMes04;
            DemandaMes05 = registroBase.DemandaMes05;
            DemandaMes06 = registroBase.DemandaMes06;
            QtdContabil = registroBase.QtdContabil;
            QtdAlocada = registroBase.QtdAlocada;
            Pedido = registroBase.Pedido;
            QtdPendentePedido = registroBase.QtdPendentePedido;
            CodigoInvertido = registroBase.CodigoInvertido;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            DemandaMesatual = registroBase.DemandaMesatual;
            QtdConferencia = registroBase.QtdConferencia;
            QtdPerdida = registroBase.QtdPerdida;
            ItemRaizAgrupado = registroBase.ItemRaizAgrupado;
        }
    }

    /// <summary>
    /// Its two properties have the same types as the constructor parameters of
    /// PecPreOrdemCompraUpdateModel, new data and identifying key.
    /// </summary>
    public class PecPreOrdemCompraEstruturaUpdateModel
    {
        public PecPreOrdemCompraModel NovosDadosRegistro { get; set; }
        public PecPreOrdemCompraBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// Used when only the two quantities change, with the old key kept in the Original properties.
    /// </summary>
    public class PecPreOrdemCompraAtualizaQuantidadesModel : PecPreOrdemCompraModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalItemEstoque { get; set; }

        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Sets only the three Original keys and the two quantities. Every other inherited
        /// property, including Empresa, ItemEstoque and Revenda, keeps its default (0 or null). The
        /// key inside registroBase is not read.
        /// </summary>
        public PecPreOrdemCompraAtualizaQuantidadesModel(PecPreOrdemCompraItemModel registroBase, PecPreOrdemCompraBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalItemEstoque = registroOriginal.ItemEstoque;
            QtdSugerida = registroBase.QtdSugerida;
            QtdModificada = registroBase.QtdModificada;
        }
    }

    /// <summary>
    /// The same pairing as PecPreOrdemCompraEstruturaUpdateModel, but with the quantity-only item
    /// model as new data.
    /// </summary>
    public class PecPreOrdemCompraEstruturaUpdateQuantidadesModel
    {
        public PecPreOrdemCompraItemModel NovosDadosRegistro { get; set; }
        public PecPreOrdemCompraBaseModel IdentificadorRegistro { get; set; }
    }
}
