/*
 * Describes one stock item row for viewing a purchase order calculation. It extends
 * PecPreOrdemCompraBaseModel with catalog codes, prices, stock levels, six months of demand plus
 * the current month, suggested and adjusted quantities, storage location and item status flags. It
 * carries no validation attributes or logic. Value fields default to 0, and nullable ones to null,
 * when absent from the input.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class VisualizarCalculaOrdemCompraRequest : PecPreOrdemCompraBaseModel
    {
        public string? ItemEstoquePub { get; set; }
        public string? CodigoReferenciaFabrica { get; set; }
        public string? CodigoInvertido { get; set; }
        public string? DesItemEstoque { get; set; }
        public string? Marca { get; set; }
        public int Grupo { get; set; }
        public string? GrupoDesconto { get; set; }
        /// <summary>
        /// ABC and XYZ classes are single chars that default to '\0' when not supplied.
        /// </summary>
        public char ClassAbc { get; set; }
        public char ClassXyz { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal PrecoReposicao { get; set; }
        public decimal PrecoReposicaoQtd { get; set; }
        public DateTime DtaCadastro { get; set; }
        public decimal TaxaEsgotamento { get; set; }
        public decimal Disponivel { get; set; }
        public decimal QtdReserva { get; set; }
        public decimal PontoReposicao { get; set; }
        public decimal EstoqueMedio { get; set; }
        public decimal EstoqueMaximo { get; set; }
        public decimal QtdEmbalagem { get; set; }
        public decimal QtdSugerida { get; set; }
        public decimal QtdModificada { get; set; }
        public string? Status { get; set; }
        /// <summary>
        /// Months are numbered 01 to 06 with the current month kept apart; this class does not tie
        /// them to calendar dates.
        /// </summary>
        public decimal DemandaMes01 { get; set; }
        public decimal DemandaMes02 { get; set; }
        public decimal DemandaMes03 { get; set; }
        public decimal DemandaMes04 { get; set; }
        public decimal DemandaMes05 { get; set; }
        public decimal DemandaMes06 { get; set; }
        public decimal DemandaMesAtual { get; set; }
        public decimal QtdContabil { get; set; }
        public decimal QtdAlocada { get; set; }
        public string? Pedido { get; set; }
        /// <summary>
        /// Nullable, unlike QtdPendente below, so an unknown pending order quantity stays null
        /// instead of 0.
        /// </summary>
        public decimal? QtdPendentePedido { get; set; }
        public decimal DemandaMedia { get; set; }
        public decimal? QtdConferencia { get; set; }
        public decimal QtdPerdida { get; set; }
        public decimal PesoItem { get; set; }
        public decimal PesoXQtdSugerida { get; set; }
        public decimal QtdAjustadaEmbalagem { get; set; }
        public decimal DiasSuprimento { get; set; }
        public string? LoteEconomico { get; set; }
        public decimal QtdDisponivelAlternativo { get; set; }
        public decimal QtdSugeridaAlternativo { get; set; }
        /// <summary>
        /// Location split into zone, street, shelf unit, shelf and number, the same parts as the
        /// inventory preview row, but with no range or length limits here.
        /// </summary>
        public string? Zona { get; set; }
        public int Rua { get; set; }
        public int Estante { get; set; }
        public string? Prateleira { get; set; }
        public int Numero { get; set; }
        public decimal PrecoGarantia { get; set; }
        public decimal AliquotaIpi { get; set; }
        public decimal PrecoCusto { get; set; }
        public string? UnidadeMedida { get; set; }
        public int Categoria { get; set; }
        public string? UtilizacaoItem { get; set; }
        public DateTime DtaPrecoAtual { get; set; }
        public decimal PrecoAlternativo { get; set; }
        public decimal IndiceDePreco { get; set; }
        public decimal PrecoAVista { get; set; }
        public decimal PrecoPublicoAnter { get; set; }
        /// <summary>
        /// A long, not an int, so fiscal position codes wider than int fit.
        /// </summary>
        public long PosicaoFiscal { get; set; }
        public decimal PesoEmbalagem { get; set; }
        /// <summary>
        /// Nullable single-character flags that can be absent; their allowed letters are not set
        /// here.
        /// </summary>
        public char? Sazonal { get; set; }
        public char? Situacao { get; set; }
        public char? CanceladoFabrica { get; set; }
        public string? ItemEdicao { get; set; }
        public int? ItemEstoqueAnterior { get; set; }
        public decimal QtdPendente { get; set; }
        public decimal DemandaEntrega { get; set; }
        public string? ItemRaizAgrupado { get; set; }
        /// <summary>
        /// Non-nullable char, so an unset value is '\0' rather than a letter.
        /// </summary>
        public char Selecionado { get; set; }
        /// <summary>
        /// User creating the purchase order, whose menu permission decides PermissaoAbrirPedido.
        /// </summary>
        public int Usuario { get; set; }
    }
}
