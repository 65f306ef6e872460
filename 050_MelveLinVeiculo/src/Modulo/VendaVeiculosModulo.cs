/*
 * Serves the vehicle sale flow by listing sale proposals and their payment forms, reading tax and
 * contact data from invoices, and running checks that throw before invoicing. Some methods run SQL
 * directly on the shared DbContext, while others delegate to sibling modules built in the
 * constructor on that same context, passing along the optional transaction. Other helpers, such as
 * the invoice header, store, cross-reference and transaction-type modules, are created per call
 * without being given DbContext.
 */
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog;
using RestSharp;
using RestSharp.Extensions;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VendaVeiculosModulo : BaseModulo, IVendaVeiculosModulo
    {
        /// <summary>
        /// These four helpers are built once in the constructor, so their queries run on the same
        /// context as this module's own SQL.
        /// </summary>
        private readonly VeiPagamentoModulo _veiPagamentoModulo;
        private readonly FinTituloModulo _finTituloModulo;
        private readonly FinParametroModulo _finParametroModulo;
        private readonly VeiVeiculoModulo _veiVeiculoModulo;

        #region Construtor
        /// <summary>
        /// The helpers are built from the inherited DbContext property, not the raw argument, so
        /// they share whatever context the base class holds, even when null is passed.
        /// </summary>
        public VendaVeiculosModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            _veiPagamentoModulo = new VeiPagamentoModulo(DbContext);
            _finTituloModulo = new FinTituloModulo(DbContext);
            _finParametroModulo = new FinParametroModulo(DbContext);
            _veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
        }
        #endregion

        #region Métodos
        public bool PossuiNotaPendente(NotaPendenteModel notaPendenteModel, IDbTransaction transaction = null)
        {
            #region Constantes
            // Finds the vehicle of a proposal whose contact has a front-cashier record in
            // situation 'P' in the same company and store.
            const string sql = @"SELECT 
							pp.VEICULO 
							FROM FAT_FRENTE_CAIXA fc, 
								VEI_PROPOSTA pp 
							 WHERE fc.EMPRESA  = pp.EMPRESA 
							   AND fc.REVENDA  = pp.REVENDA 
							   AND fc.CONTATO  = pp.CONTATO 
							   AND fc.EMPRESA  = :Empresa 
							   AND fc.REVENDA  = :Revenda 
							   AND pp.VEICULO  = :Veiculo 
							   AND fc.SITUACAO = 'P'";
            #endregion

            // The :Empresa, :Revenda and :Veiculo parameters are bound from the model. Any
            // non-empty result means a pending note, and a null or empty result gives false.
            return !string.IsNullOrEmpty(DbContext.ObterScalar<string>(sql, notaPendenteModel, transaction));
        }

        public List<ResponsePropostasVendaVeiculoModel> ListarPropostasVendaVeiculo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            #region Constante
            // Only proposals with a vehicle in situation '2' (shown as 'Gerente') or '5' (shown as
            // 'Financeiro') are listed. The inner joins drop proposals lacking a model, contact,
            // client, seller or negotiation. The grouped left join turns all front-cashier rows of
            // a contact into one value, 'P' if any row is pending and null otherwise. This yields
            // 'S' or 'N' without repeating the proposal once per cashier row.
            const string sql = @"SELECT
						vp.EMPRESA Empresa, 
						vp.REVENDA Revenda, 
						vp.PROPOSTA Proposta, 
						vm.DES_MODELO Modelo, 
						fc.NOME NomeCliente, 
						fv.NOME NomeVendedor, 
						cc.CLIENTE Cliente, 
						fc.UF_ENTREGA UF, 
						vn.APR_FINANCEIRA AprFinanceira, 
						vn.APR_GERENCIAL AprGerencial, 
						CASE WHEN vp.SITUACAO = '2' THEN 'Gerente' ELSE 'Financeiro' END AS Situacao,
						CASE WHEN ffc.SITUACAO = 'P' THEN 'S' ELSE 'N' END PendenteFrenteCaixa
					FROM VEI_PROPOSTA vp 
					INNER JOIN VEI_VEICULO vv ON(vv.EMPRESA = vp.EMPRESA AND 
												 vv.VEICULO = vp.VEICULO)
					INNER JOIN VEI_MODELO vm ON(vm.EMPRESA = vp.EMPRESA AND 
												vm.MODELO = vv.MODELO)
					INNER JOIN CAC_CONTATO cc ON(cc.EMPRESA = vp.EMPRESA AND 
												 cc.REVENDA = vp.REVENDA AND 
												 cc.CONTATO = vp.CONTATO)
					INNER JOIN FAT_CLIENTE fc ON (cc.CLIENTE = fc.CLIENTE)
					INNER JOIN FAT_VENDEDOR fv ON(fv.EMPRESA = vp.EMPRESA AND 
												  fv.REVENDA = vp.REVENDA AND 
												  fv.VENDEDOR = vp.VENDEDOR)
					INNER JOIN VEI_NEGOCIACAO vn ON(vn.EMPRESA = vp.EMPRESA AND 
													vn.REVENDA = vp.REVENDA AND 
													vn.PROPOSTA = vp.PROPOSTA)
					LEFT JOIN (SELECT EMPRESA, REVENDA, CONTATO, 
									  MAX(CASE WHEN SITUACAO = 'P' THEN 'P' END) SITUACAO 
								 FROM FAT_FRENTE_CAIXA 
								GROUP BY EMPRESA, REVENDA, CONTATO) ffc ON(ffc.EMPRESA = vp.EMPRESA AND 
													  ffc.REVENDA = vp.REVENDA AND 
							                          ffc.CONTATO = vp.CONTATO)
					WHERE vp.EMPRESA = :empresa AND
                          vp.REVENDA = :revenda AND
                          vp.VEICULO IS NOT NULL AND
                          vp.SITUACAO IN ('2','5')
					ORDER BY vp.PROPOSTA";
            #endregion

            // The anonymous object's property names match the :empresa and :revenda placeholders.
            return DbContext.ObterLista<ResponsePropostasVendaVeiculoModel>(sql, new { empresa, revenda }, transaction);
        }

        public List<TabelaFormaPagamentoPropostaModel> RetornarListaPagamento(int empresa, int revenda, int proposta, int negociacao, IDbTransaction transaction = null)
        {
            // The parameter is read once before the loop. Only the exact value "S" turns on
            // used-vehicle enrichment, and any other value leaves the list as returned.
            bool liquidaAutoUsados = _finParametroModulo.ObterParametro<string>(empresa, revenda, "LIQ_AUTOMATICA_USADOS", transaction) == "S";

            List<TabelaFormaPagamentoPropostaModel> formaPagamento = _veiPagamentoModulo.ListarPagamentosTelaVendaVeiculo(empresa, revenda, proposta, negociacao, transaction);

            foreach (var fp in formaPagamento)
            {
                if (liquidaAutoUsados)
                {
                    // Runs one title lookup per payment, keyed by proposal and payment number.
                    // Payments without a used-vehicle title keep their original values.
                    var tituloUsado = _finTituloModulo.BuscaTituloUsado(empresa, revenda, fp.Proposta, fp.NumeroPagamento, transaction);
                    if (tituloUsado != null)
                    {
                        fp.Avaliacao = tituloUsado.Avaliacao;
                        fp.UsadoCpNota = tituloUsado.UsadoCpNota;
                        fp.UsadoCpTitulo = tituloUsado.UsadoCpTitulo;
                        fp.UsadoCpDuplicata = tituloUsado.UsadoCpDuplicata;
                        fp.UsadoCpCliente = tituloUsado.UsadoCpCliente;
                        fp.UsadoCpTipo = tituloUsado.UsadoCpTipo;
                        fp.UsadoCpStatus = tituloUsado.UsadoCpStatus;
                        fp.UsadoCpVeiculo = tituloUsado.UsadoCpVeiculo;
                        // The company and store on the payment row are replaced by those of the
                        // title found.
                        fp.Empresa = tituloUsado.Empresa;
                        fp.Revenda = tituloUsado.Revenda;
                    }
                }
            }
            return formaPagamento;
        }

        public DadosIcmsSubstNotaEntradaModel ObterBaseCalculoIcmsSubstNotaEntrada(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            // The entry-invoice fields below are read with .Value, so a vehicle without entry
            // invoice data ends in an exception instead of an empty result.
            var vw_Veiculo = _veiVeiculoModulo.ObterVeiculo(empresa, veiculo, transaction);

            // obtêm dados da capa de entrada da nota no momento de seu fechamento.
            var consultaFechamentoModel = new FatMovimentoCapaModulo().ConsultaMovimentoCapaFechamento(new FatMovimentoCapaBaseModel
            {
                Empresa = vw_Veiculo.EmpresaNfentrada.Value,
                Revenda = vw_Veiculo.RevendaNfentrada.Value,
                NumeroNotaFiscal = (long)vw_Veiculo.NumeroNotaNfentrada.Value,
                SerieNotaFiscal = vw_Veiculo.SerieNotaNfentrada,
                TipoTransacao = vw_Veiculo.TipoTransacaoNfentrada,
                Contador = vw_Veiculo.ContadorNfentrada.Value
            }, transaction);

            // Only the retained ICMS base and value from the invoice closing are copied to the
            // result.
            var dadosIcmsSubstNotaEntradaModel = new DadosIcmsSubstNotaEntradaModel
            {
                ValBaseIcmsRetido = consultaFechamentoModel.ValBaseIcmRetido,
                ValIcmsRetido = consultaFechamentoModel.ValIcmsRetido
            };

            return dadosIcmsSubstNotaEntradaModel;
        }

        public DadosContatoNotaFiscalCanceladaModel ObterContatoNotaFiscalCancelada(int empresa, int revenda, long numeroNota, string serieNota, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            // The contact found is wrapped in a model so the caller gets an object rather than a
            // bare value.
            var contato = new FatMovimentoCapaModulo().ObterContatoNotaFiscalCancelada(empresa, revenda, numeroNota, serieNota, tipoTransacao, contador, transaction);

            var dadosContatoNotaFiscalCanceladaModel = new DadosContatoNotaFiscalCanceladaModel
            {
                Contato = contato
            };

            return dadosContatoNotaFiscalCanceladaModel;
        }

        public void VerificaReferenciaCruzadaDePagamento(int empresa, int revenda, int proposta, int negociacao, string tipoTransacao)
        {
            // This method takes no transaction, and its helper modules are created without
            // DbContext.
            var gerRevendaModulo = new GerRevendaModulo();
            var veiPagamentoModulo = new VeiPagamentoModulo();

            // obter a revenda de integração
            int revendaSelecionada_rfp = gerRevendaModulo.ObterGerRevenda(empresa, revenda).RevendaIntegracaoContabil ?? 0;

            // The store lookup above has already run before an empty transaction type is rejected
            // here.
            if (string.IsNullOrEmpty(tipoTransacao))
            {
                throw new BeltaroException("Nenhuma transação selecionada!");
            }

            // A zero or missing integration store falls back to the given store. For example,
            // store 3 with no integration store has its cross references searched under store 3.
            if (revendaSelecionada_rfp == 0)
                revendaSelecionada_rfp = revenda;

            var condicoesPagtoDaProposta = veiPagamentoModulo.ObterCondicaoPagamentos(empresa, revenda, proposta, negociacao);

            var fatRefcruzadaPagtoModulo = new FatRefcruzadaPagtoModulo();

            // The check stops at the first payment condition without a cross reference for the
            // transaction, and the message names that condition.
            foreach (int condicaoPagto in condicoesPagtoDaProposta)
            {
                if (fatRefcruzadaPagtoModulo.RetornaCondicaoRefcruzadaPagto(empresa, revendaSelecionada_rfp, tipoTransacao, condicaoPagto) == null)
                {
                    throw new BeltaroException($"A condição de pagamento [{condicaoPagto}] não possui referência cruzada de pagamento cadastrada para a transação [{tipoTransacao}].");
                }
            }
        }

        public void VerificaTransacoesVinculadas(int empresa, string veiculo, string tipoTransacao)
        {
            // The whole check is delegated, so any failure surfaces from the general vehicle
            // functions module.
            var objeto = new FuncoesGeraisVeiculoModulo();

            objeto.VerificaTransacoesVinculadas(empresa, veiculo, tipoTransacao);
        }

        public bool VerificaUtilizacaoControlePatimonial(string tipoTransacao, IDbTransaction transaction = default)
        {
            // The answer comes entirely from the transaction type's registration, with no use of
            // company or store.
            var utilizaControlePatimonial = new FatTipoTransacaoModulo().ObterUtilizaControlePatimonial(tipoTransacao, transaction);
            return utilizaControlePatimonial;
        }

        #endregion
    }
}
