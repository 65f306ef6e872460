/*
 * Renders one parts order as a PDF. PopulaDataSet asks PecPedidoModulo for the order data, builds
 * header lines (order number, supplier, carrier, payment terms) and the cost column titles, then
 * writes six dataset tables from the result. Only the constructor that takes a model sets the
 * dataset, the model and the order module that GeraRelatorio relies on.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioImpressaoPedidoPecaModulo : BaseModulo
    {
        #region [ Constructor ]

        public RelatorioImpressaoPedidoPecaModulo(ImpressaoPedidoPecaModel model, IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            this.DataSet = new ImpressaoPedidoPecaDS();
            this.model = model;
            // Uses the DbContext resolved by BaseModulo.
            this._pecPedidoModulo = new PecPedidoModulo(base.DbContext);
        }

        /// <summary>
        /// DataSet, model and _pecPedidoModulo are all left unset here.
        /// </summary>
        public RelatorioImpressaoPedidoPecaModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        #endregion

        #region [ Constantes ]

        private const string NOME_RELATORIO = "ImpressaoPedidoPeca";

        #endregion

        #region [ Variáveis ]

        private PecPedidoModulo _pecPedidoModulo { get; set; }

        private ImpressaoPedidoPecaDS DataSet { get; set; }

        private ImpressaoPedidoPecaModel model { get; set; }

        #endregion

        #region [ Método ]

        public byte[] GeraRelatorio()
        {
            this.PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, this.DataSet, false, AspNetCore.Reporting.RenderType.PDF);
        }

        #endregion

        #region [ Método ModelDataSet ]

        private void PopulaDataSet()
        {
            ResultadoImpressaoPedidoPecaModel retornoPedido = this._pecPedidoModulo.GerarImpressaoPedido(model);
            var retornoDadosIniciais = new RelatorioImpressaoPedidoPecaDadosIniciaisModel();
            // The dealer's brand is only consulted when TipoValor is neither 0 nor 1.
            string marcaRevenda = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);

            // Without DadosPedido the header fields stay empty, but every table is still inserted.
            if (retornoPedido.DadosPedido != null) {
                retornoDadosIniciais.CampoDadosReferentePedido = "Referente ao pedido: " + model.NroPedido;
                retornoDadosIniciais.CampoDadosFornecedor = $"Fornecedor : {retornoPedido.DadosPedido.Cliente} - {retornoPedido.DadosPedido.Nome}";
                retornoDadosIniciais.CampoDadosTransportadora = $"Transportadora : {retornoPedido.DadosPedido.Transportadora} - {retornoPedido.DadosPedido.NomeTransportadora}";
                retornoDadosIniciais.CampoDadosCondPgto = "Condição Pagamento : " + retornoPedido.DadosPedido.DesCondicao;
                // Column titles depend on TipoValor: 0 means replacement cost and 1 means plain
                // value. Any other value means a brand cost, Ford when the dealer brand checks as
                // FORD and GM otherwise.
                if (model.TipoValor == 0)
                {
                    retornoDadosIniciais.TituloReposicaoUnitario = "Custo reposição unitário";
                    retornoDadosIniciais.TituloReposicaoTotal = "Custo reposição total";
                }
                else if (model.TipoValor == 1)
                {
                    retornoDadosIniciais.TituloReposicaoUnitario = "Valor unitário";
                    retornoDadosIniciais.TituloReposicaoTotal = "Valor total";
                }
                else if (FENLEMEXMarcas.VerificaMarca(marcaRevenda, "FORD"))
                {
                    retornoDadosIniciais.TituloReposicaoUnitario = "Custo Peça Ford unitário";
                    retornoDadosIniciais.TituloReposicaoTotal = "Custo Peça Ford total";
                }
                else
                {
                    retornoDadosIniciais.TituloReposicaoUnitario = "Custo Peça GM unitário";
                    retornoDadosIniciais.TituloReposicaoTotal = "Custo Peça GM total";
                }  
            }

            GerenciadorDataSet.Insere(this.DataSet.DadosIniciais, retornoDadosIniciais);

            GerenciadorDataSet.Insere(this.DataSet.DadosPedido, retornoPedido.DadosPedido);

            // The list properties of the result are converted with ToArray.
            GerenciadorDataSet.Insere(this.DataSet.DadosPecasPedido, retornoPedido.ListaPecasPedidos.ToArray());

            GerenciadorDataSet.Insere(this.DataSet.DadosResumoLote, retornoPedido.ListaResumoLote.ToArray());

            GerenciadorDataSet.Insere(this.DataSet.DadosResumoValorMinimo, retornoPedido.ListaResumoValorMinimo.ToArray());

            GerenciadorDataSet.Insere(this.DataSet.DadosTotalizador, retornoPedido.Totalizador);
        }

        #endregion
    }
}
