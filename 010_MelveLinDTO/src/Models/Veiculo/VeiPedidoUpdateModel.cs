/*
 * Order update carrier that combines the new order data with the original Empresa and Pedido. It
 * is built from the two halves of VeiPedidoEstruturaUpdateModel. Its constructor reads the
 * original keys from the identifier model and the remaining values from the new data model, so
 * both key sets travel together in one object.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPedidoUpdateModel : VeiDadosPedidoModel
    {
        /// <summary>
        ///  Base de filtro para a empresa original do pedido
        ///  Usado no select p/ não causar conflitos com a alteração das PKs
        /// </summary>
        public int OriginalEmpresa { get; set; }
        /// <summary>
        ///  Base de filtro para o número original do pedido
        ///  Usado no select p/ não causar conflitos com a alteração das PKs
        /// </summary>
        public int OriginalPedido { get; set; }

        /// <summary>
        /// Copies field by field. Any property of VeiDadosPedidoModel or its bases not assigned
        /// below keeps its default in the resulting object. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public VeiPedidoUpdateModel(VeiDadosPedidoModel registroBase, VeiDadosPedidoBaseModel registroOriginal)
        {
            // The new Empresa and Pedido come from registroBase and the originals from
            // registroOriginal, so a change of key still carries the old one. For example, moving
            // order 10 to 11 gives OriginalPedido 10 and Pedido 11.
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalPedido = registroOriginal.Pedido;
            this.Pedido = registroBase.Pedido;

            // From here on only registroBase is read; registroOriginal supplies nothing beyond
            // Empresa and Pedido.
            this.Cor = registroBase.Cor;
            this.Modelo = registroBase.Modelo;
            this.RevendaOrigem = registroBase.RevendaOrigem;
            this.TipoPedido = registroBase.TipoPedido;
            this.AnoFabricacao = registroBase.AnoFabricacao;
            this.AnoModelo = registroBase.AnoModelo;
            this.Combustivel = registroBase.Combustivel;
            this.Acabamento = registroBase.Acabamento;
            this.DtaProvavel = registroBase.DtaProvavel;
            this.DtaProgramada = registroBase.DtaProgramada;
            this.DtaFatura = registroBase.DtaFatura;
            this.PedidoFabrica = registroBase.PedidoFabrica;
            this.RevendaNotaFiscal = registroBase.RevendaNotaFiscal;
            this.NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            this.SerieNotaFiscal = registroBase.SerieNotaFiscal;
            this.TipoTransacao = registroBase.TipoTransacao;
            this.Contador = registroBase.Contador;
            this.RevendaReserva = registroBase.RevendaReserva;
            this.ClienteReserva = registroBase.ClienteReserva;
            this.VendedorReserva = registroBase.VendedorReserva;
            this.DtaFimReserva = registroBase.DtaFimReserva;
            this.ObservacaoReserva = registroBase.ObservacaoReserva;
            this.Situacao = registroBase.Situacao;
            this.Chassi = registroBase.Chassi;
            this.TipoPedidoGm = registroBase.TipoPedidoGm;
            this.OrdemProducao = registroBase.OrdemProducao;
            this.Cabina = registroBase.Cabina;
            this.Cambio = registroBase.Cambio;
            this.Diferencial = registroBase.Diferencial;
            this.Motor = registroBase.Motor;
            this.CorInterna = registroBase.CorInterna;
            this.CodChave = registroBase.CodChave;
            this.DtaPedido = registroBase.DtaPedido;
            this.DtaLiberacao = registroBase.DtaLiberacao;
            this.DtaFunilaria = registroBase.DtaFunilaria;
            this.DtaMontagem = registroBase.DtaMontagem;
            this.Prioridade = registroBase.Prioridade;
            this.Opcionais = registroBase.Opcionais;
            // ValorPed and ValPedido are separate properties, and each is copied from its own
            // namesake.
            this.ValorPed = registroBase.ValorPed;
            this.Observacao = registroBase.Observacao;
            this.ValPedido = registroBase.ValPedido;
            this.TipoCadastro = registroBase.TipoCadastro;
            this.NroDnPropostaVeic = registroBase.NroDnPropostaVeic;
            this.NotaFiscalLorneren = registroBase.NotaFiscalLorneren;
            this.StatusTransferencia = registroBase.StatusTransferencia;
            this.DtaFaturamentoNota = registroBase.DtaFaturamentoNota;
            this.OrdemPedido = registroBase.OrdemPedido;
            // Each assignment is independent, so the order of these copies does not affect the
            // result.
            this.ChassiConfirmado = registroBase.ChassiConfirmado;
            this.DtaValidacao = registroBase.DtaValidacao;
            this.DtaRevalidacao = registroBase.DtaRevalidacao;
        }
    }
}
