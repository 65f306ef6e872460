
/*
 * Builds a flattened update record: the current field values come from a full
 * PecCotPreOrdemCompraModel, and the pre-update key values come from a
 * PecCotPreOrdemCompraBaseModel. Those two types match the NovosDadosRegistro and
 * IdentificadorRegistro properties of PecCotPreOrdemCompraEstruturaUpdateModel, so the pair can be
 * passed straight to the constructor.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecCotPreOrdemCompraUpdateModel : PecCotPreOrdemCompraModel
    {
        /// <summary>
        /// The Original* properties hold the key values the record had before the update. The
        /// inherited Empresa, ItemEstoque and Revenda hold the new ones.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalItemEstoque { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Copies the key fields and each property declared on PecCotPreOrdemCompraModel from
        /// registroBase, one by one, and takes only Empresa, ItemEstoque and Revenda from
        /// registroOriginal. Passing null for either argument throws NullReferenceException on the
        /// first access. Declaring this constructor removes the implicit parameterless one, so
        /// every instance is built from the two records. A property added to the model but not
        /// copied here keeps its default value.
        /// </summary>
        public PecCotPreOrdemCompraUpdateModel(PecCotPreOrdemCompraModel registroBase, PecCotPreOrdemCompraBaseModel registroOriginal)
        {
            // Each key is read twice, old then new. For example, an original Empresa of 1 and a
            // new Empresa of 2 give OriginalEmpresa 1 and Empresa 2, so a key change carries both
            // values.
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
            // The Revenda pair is copied here, out of order with the other keys, but it follows
            // the same old-then-new pattern.
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            DemandaMesatual = registroBase.DemandaMesatual;
            QtdConferencia = registroBase.QtdConferencia;
            QtdPerdida = registroBase.QtdPerdida;
            ItemRaizAgrupado = registroBase.ItemRaizAgrupado;
        }
    }
}
