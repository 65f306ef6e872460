/*
 * Builds workshop budget (orçamento) views for a service contact and answers the payment-form
 * query for a budget. The public entry points resolve the client and its fiscal context once:
 * billing client, interstate ICMS, client and dealer UF, transaction type, the IPI flag and the
 * user's function-55 permission. They then fan out to ObterItensOrcamento for each budget, or once
 * for items with no budget. ObterItensOrcamento loads requested parts and services, prices them
 * through CalculaValoresPeca and CalculaValoresServico, and folds the results into totals with
 * CalculaItensOrcamento. The same module instances are passed down by ref so every budget in one
 * call shares them.
 */
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using System.Collections.Concurrent;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Query text over the Xentry process table, with every column aliased to a PascalCase name
        /// so rows can be mapped to model properties by name; no method shown here builds on it.
        /// </summary>
        public const string SQLMBB = @"SELECT EMPRESA Empresa,
                            REVENDA Revenda,
                            ID_INTERNO IdInterno,
                            TIPO_JOB TipoJob,
                            OPERACAO Operacao,
                            SITUACAO Situacao,
                            NRO_OS NroOs,
                            NRO_ORCAMENTO NroOrcamento,
                            CONTATO Contato,
                            DATA_ULT_ATUALIZACAO DataUltAtualizacao,
                            ORDERID OrderId,
                            TAREFAID TarefaId,
                            MENSAGEM Mensagem,
                            ADICIONAL1 Adicional1,
                            ADICIONAL2 Adicional2
                       from RENNOTIA_PROCESSO_XENTRY ";

        /// <summary>
        /// Created in Inicializa and read only for the permission check in the private
        /// ObterDadosOrcamento dispatcher, so it must be set before any budget query runs.
        /// </summary>
        private MelveLin.Geral.FuncoesGerais FuncoesGerais { get; set; }

        /// <summary>
        /// The dbContext argument is not used here; the base class receives the context through the
        /// constructor instead.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            FuncoesGerais = new MelveLin.Geral.FuncoesGerais();
        }

        /// <summary>
        /// Hands the context to BaseModulo first, then runs Inicializa, so FuncoesGerais exists
        /// before any public method can be called.
        /// </summary>
        public OfiOrcamentoServico(IMelveLinDbContext _dbContext = null) : base(_dbContext) =>
            Inicializa(_dbContext);

        /// <summary>
        /// Returns the payment conditions already chosen for a budget, the conditions still
        /// available for its transaction type, and the remaining difference to be covered. The
        /// budget is first resolved to its contact and transaction type.
        /// </summary>
        public BuscaFormaPagamentoResponseModel BuscaFormaPagamento(int empresa, int revenda, int orcamento)
        {
            var retorno = new BuscaFormaPagamentoResponseModel();
            // The returned object carries the contact number as text in Codigo and the transaction
            // type in Descricao; both are needed further down.
            var dadosGeraisBalcao = new FuncoesGeraisOficinaApplicationModulo().ObterContatoTipoTransacao(empresa: empresa, revenda: revenda, orcamento: orcamento);
            if (dadosGeraisBalcao == null)
            {
                throw new Exception("Orçamento não encontrado.");
            }

            // A budget whose contact code is not a valid long is reported as a missing request
            // rather than a format error.
            if (!long.TryParse(dadosGeraisBalcao.Codigo, out long contato))
            {
                throw new Exception("Solicitação não encontrada.");
            }

            retorno.FormasPagamentoSelecionadas = GetFormasPagamentoSelecionadas(empresa, revenda, contato);

            // Joins the chosen condition codes into a comma-separated list so the available-forms
            // query can exclude them; for example, conditions 3 and 7 give "3, 7", and no
            // selection leaves the string empty.
            string condicoesJaSelecionadas = string.Empty;
            foreach (var condicao in retorno.FormasPagamentoSelecionadas)
            {
                condicoesJaSelecionadas += condicoesJaSelecionadas == string.Empty ? condicao.Condicao.ToString() : ", " + condicao.Condicao.ToString();
            }
            retorno.FormasPagamentoDisponiveis = new FuncoesGeraisOficinaModulo().ObterFormasPagamentoDisponiveis(empresa: empresa, revenda: revenda, tipoTransacao: dadosGeraisBalcao.Descricao, condicoesSelecionadas: condicoesJaSelecionadas);
            
            // ClienteFaturamento is nullable, and .Value throws InvalidOperationException when the
            // attendance has no billing client.
            var cliente = new OfiAtendimentoModulo().ObterAtendimento(empresa, revenda, contato).ClienteFaturamento.Value;
            // Only Diferenca is read from the result; the two null arguments are passed straight
            // through to CalculaValorDiferenca.
            var condicaoPagarmento = new FormasPagamentoModulo().CalculaValorDiferenca(new DadosCondicoesPagamentoModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Cliente = cliente,
                CodigoOrigem = 27,
            }, null, null);
            retorno.Diferenca = condicaoPagarmento.Diferenca;
            return retorno;
        }

        /// <summary>
        /// Lists the payment conditions recorded for a contact with origin 'P'. Each row is joined
        /// to the condition catalog on the same company and condition code to pick up the
        /// description, payment type and base date.
        /// </summary>
        private List<BuscaFormaPagamentoSelecionadasModel> GetFormasPagamentoSelecionadas(int empresa, int revenda, long contato)
        {
            // The numeric arguments are formatted directly into the SQL text rather than passed as
            // bind parameters.
            string SQL = $@"
                    SELECT 
                        OFP.CONDICAO Condicao,
                        FCD.DES_CONDICAO Descricao,
                        OFP.VALOR Valor,
                        FCD.TIPO_PAGTO Tipo,
                        FCD.DTA_BASE_PAGAMENTO DataBasePagamento
                    FROM OFI_FORMA_PAGAMENTO OFP, FAT_CONDICAO_PAGAMENTO FCD
                    WHERE FCD.EMPRESA = OFP.EMPRESA AND FCD.CONDICAO = OFP.CONDICAO AND OFP.ORIGEM = 'P'
                        AND OFP.EMPRESA = {empresa} AND OFP.REVENDA = {revenda}
                        AND OFP.CONTATO = {contato} 
                        ";

            return Utils.Conexao.GetInstance().ObterLista<BuscaFormaPagamentoSelecionadasModel>(SQL, false);
        }

        /// <summary>
        /// Budget-list entry point that uses the shared dispatcher with semOrcamento false; the
        /// items model the dispatcher needs by ref is created and then discarded.
        /// </summary>
        public List<OfiOrcamentoModel> ObterDadosOrcamento(int empresa, int revenda, long contato, bool usaMelveLinOrcamento = false )
        {
            var orcamentos = new List<OfiOrcamentoModel>();
            var itensSemOrcamento = new ObterItensSemOrcamentoResponseModel();
            ObterDadosOrcamento(empresa, revenda, contato, ref orcamentos, ref itensSemOrcamento, false, usaMelveLinOrcamento: usaMelveLinOrcamento);
            return orcamentos;
        }

        /// <summary>
        /// Returns the parts and services of one service type that are not attached to any budget.
        /// TipoServico is set after the call because ObterItensOrcamento builds a fresh model and
        /// replaces the one passed in.
        /// </summary>
        public ObterItensSemOrcamentoResponseModel ObterItensSemOrcamento(int empresa, int revenda, long contato, TipoServicoOficinaEnum tipoServico, bool usaMelveLinOrcamento = false )
        {
            var orcamentos = new List<OfiOrcamentoModel>();
            var itens = new ObterItensSemOrcamentoResponseModel();
            ObterDadosOrcamento(empresa, revenda, contato, ref orcamentos, ref itens, true, tipoServico, usaMelveLinOrcamento);
            itens.TipoServico = tipoServico;
            return itens;
        }

        /// <summary>
        /// Returns one entry per TipoServicoOficinaEnum value, in the enum's declaration order. The
        /// whole fiscal context is resolved again for every type.
        /// </summary>
        public List<ObterItensSemOrcamentoResponseModel> ObterItensSemOrcamento(int empresa, int revenda, long contato, bool usaMelveLinOrcamento =  false  )
        {
            var itens = new List<ObterItensSemOrcamentoResponseModel>();
            foreach (TipoServicoOficinaEnum tipo in Enum.GetValues(typeof(TipoServicoOficinaEnum)))
                itens.Add(ObterItensSemOrcamento(empresa, revenda, contato, tipo, usaMelveLinOrcamento));
            return itens;
        }

        /// <summary>
        /// Resolves the client- and dealer-level tax inputs once, then fills either the items model
        /// (semOrcamento true) or the budget list (false). Only the output matching the flag is
        /// replaced; the other keeps the instance the caller passed in.
        /// </summary>
        private void ObterDadosOrcamento(
            int empresa,
            int revenda,
            long contato,
            ref List<OfiOrcamentoModel> listaOrcamentos,
            ref ObterItensSemOrcamentoResponseModel itens,
            bool semOrcamento = false,
            TipoServicoOficinaEnum? tipoServico = null,
            bool usaMelveLinOrcamento = false
            )
        {
            var pedKitModulo = new PecKitModulo();
            var promocaoClienteModulo = new PromocoesClienteModulo();
            var ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
            var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();
            var ofiOrcamentoMecanicoModulo = new OfiOrcamentoMecanicoModulo();
            // The client chosen for invoice issue drives both the client UF lookup and the pricing
            // below.
            var codigoCliente = new OfiAtendimentoModulo().ObterClienteEmissaoNotaFiscal(empresa, revenda, contato);
            var icmsInterestadual = GerRevendaModulo.RetornaIcmsIterEstadual(empresa, revenda);
            var paraBaseIcmsRetido = PecParametroModulo.GetPecParametroParaCalculoImposto(empresa, revenda).ParaBaseIcmsRetido;
            var ufCliente = GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(codigoCliente);
            var ufRevenda = GerRevendaModulo.GetUF(empresa, revenda);
            var tipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(empresa, revenda, contato).TipoTransacao;
            // BuscaIPIVenda yields a character flag, and only 'S' turns IPI on.
            var buscaIpiVenda = GerRevendaModulo.BuscaIPIVenda(empresa, revenda) == 'S';
            // The permission is checked for the user id taken from the request context, converted
            // to int.
            bool permiteFuncao55 = FuncoesGerais.PermissaoFuncao(Convert.ToInt32(Utils.ContextRequest.ContextUser()), 55, null);
            
            if (semOrcamento)
            {
                // Loose items are always filtered by a service type, so a missing type is rejected
                // before any item query runs.
                if (!tipoServico.HasValue)
                    throw new Exception("Necessário informar o tipo de serviço dos itens sem orçamento.");
                // Passing null as the budget number selects items not linked to any budget.
                itens = ObterItensOrcamento(
                    ref pedKitModulo,
                    ref promocaoClienteModulo,
                    ref ofiPecaSolicitadaModulo,
                    ref ofiServicoSolicitadoModulo,
                    empresa,
                    revenda,
                    contato,
                    null,
                    codigoCliente,
                    icmsInterestadual,
                    paraBaseIcmsRetido,
                    ufCliente,
                    ufRevenda,
                    tipoTransacao,
                    buscaIpiVenda,
                    permiteFuncao55,
                    tipoServico.Value,
                    usaMelveLinOrcamento
                    );
            }
            else
            {
                listaOrcamentos = ObterDadosOrcamento(
                    ref pedKitModulo,
                    ref promocaoClienteModulo,
                    ref ofiPecaSolicitadaModulo,
                    ref ofiServicoSolicitadoModulo,
                    ref ofiOrcamentoMecanicoModulo,
                    empresa,
                    revenda,
                    contato,
                    codigoCliente,
                    icmsInterestadual,
                    paraBaseIcmsRetido,
                    ufCliente,
                    ufRevenda,
                    tipoTransacao,
                    buscaIpiVenda,
                    permiteFuncao55,
                    usaMelveLinOrcamento
                    );
            }
        }

        /// <summary>
        /// Loads every budget of the contact and fills each one in place with its items, mechanics
        /// and totals. The service type is looked up per budget, so budgets of the same contact can
        /// be priced under different types.
        /// </summary>
        private List<OfiOrcamentoModel> ObterDadosOrcamento(
            ref PecKitModulo pecKitModulo,
            ref PromocoesClienteModulo promocoesClienteModulo,
            ref OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo,
            ref OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo,
            ref OfiOrcamentoMecanicoModulo ofiOrcamentoMecanicoModulo,
            int empresa,
            int revenda,
            long contato,
            int codigoCliente,
            double icmsInterestadual,
            char? paraBaseIcmsRetido,
            string ufCliente,
            string ufRevenda,
            string tipoTransacao,
            bool buscaIpiVenda,
            bool permiteFuncao55,
            bool usaMelveLinOrcamento = false
            )
        {
            // The returned list is the one mutated in the loop and returned, so callers get the
            // same model objects enriched.
            var listaOrcamentos = new OfiOrcamentoModulo().ObterLista(empresa, revenda, contato, true);
            var solicitacaoModulo = new OfiSolicitacaoModulo();
            foreach (var orcamentoObtido in listaOrcamentos)
            {
                var tipoServico = solicitacaoModulo.ObterTipoServicoOsPorOrcamento(orcamentoObtido.Empresa, orcamentoObtido.Revenda, orcamentoObtido.Contato, orcamentoObtido.Orcamento);

                var itens = ObterItensOrcamento(
                    ref pecKitModulo,
                    ref promocoesClienteModulo,
                    ref ofiPecaSolicitadaModulo,
                    ref ofiServicoSolicitadoModulo,
                    orcamentoObtido.Empresa,
                    orcamentoObtido.Revenda,
                    orcamentoObtido.Contato,
                    orcamentoObtido.Orcamento,
                    codigoCliente,
                    icmsInterestadual,
                    paraBaseIcmsRetido,
                    ufCliente,
                    ufRevenda,
                    tipoTransacao,
                    buscaIpiVenda,
                    permiteFuncao55,
                    tipoServico,
                    usaMelveLinOrcamento
                    );

                orcamentoObtido.Pecas = itens.Pecas;
                orcamentoObtido.Servicos = itens.Servicos;
                // Mechanics are queried with the method's own empresa, revenda and contato
                // arguments, while the item lookup above uses the budget's fields.
                orcamentoObtido.Mecanicos = ofiOrcamentoMecanicoModulo.ObterLista(empresa, revenda, contato, orcamentoObtido.Orcamento);
                orcamentoObtido.TotalPecas = itens.TotalPecas;
                orcamentoObtido.TotalServicos = itens.TotalServicos;
                orcamentoObtido.TotalBruto = itens.TotalBruto;
                orcamentoObtido.ValorPcc = itens.ValorPcc;
                orcamentoObtido.ValorIss = itens.ValorIss;
                orcamentoObtido.ValorIcmsDesconto = itens.ValorIcmsDesconto;
                orcamentoObtido.Total = itens.Total;
            }
            return listaOrcamentos;
        }

        /// <summary>
        /// Single-budget variant of the method above: it loads one budget by number and fills it
        /// the same way. It assumes Obter returns a budget, since a null result would fail on the
        /// next line.
        /// </summary>
        private OfiOrcamentoModel ObterDadosOrcamento(
            ref PecKitModulo pecKitModulo,
            ref PromocoesClienteModulo promocoesClienteModulo,
            ref OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo,
            ref OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo,
            ref OfiOrcamentoMecanicoModulo ofiOrcamentoMecanicoModulo,
            int empresa,
            int revenda,
            long contato,
            int orcamento,
            int codigoCliente,
            double icmsInterestadual,
            char? paraBaseIcmsRetido,
            string ufCliente,
            string ufRevenda,
            string tipoTransacao,
            bool buscaIpiVenda,
            bool permiteFuncao55,
            bool usaMelveLinOrcamento = false
            )
        {
            var orcamentoObtido = new OfiOrcamentoModulo().Obter(empresa, revenda, contato, orcamento);
            var tipoServico = new OfiSolicitacaoModulo().ObterTipoServicoOsPorOrcamento(orcamentoObtido.Empresa, orcamentoObtido.Revenda, orcamentoObtido.Contato, orcamentoObtido.Orcamento);

            var itensOrcamento = ObterItensOrcamento(
                ref pecKitModulo,
                ref promocoesClienteModulo,
                ref ofiPecaSolicitadaModulo,
                ref ofiServicoSolicitadoModulo,
                orcamentoObtido.Empresa,
                orcamentoObtido.Revenda,
                orcamentoObtido.Contato,
                orcamentoObtido.Orcamento,
                codigoCliente,
                icmsInterestadual,
                paraBaseIcmsRetido,
                ufCliente,
                ufRevenda,
                tipoTransacao,
                buscaIpiVenda,
                permiteFuncao55,
                tipoServico,
                usaMelveLinOrcamento
                );

            orcamentoObtido.Pecas = itensOrcamento.Pecas;
            orcamentoObtido.Servicos = itensOrcamento.Servicos;
            orcamentoObtido.Mecanicos = ofiOrcamentoMecanicoModulo.ObterLista(empresa, revenda, contato, orcamentoObtido.Orcamento);
            orcamentoObtido.TotalPecas = itensOrcamento.TotalPecas;
            orcamentoObtido.TotalServicos = itensOrcamento.TotalServicos;
            orcamentoObtido.TotalBruto = itensOrcamento.TotalBruto;
            orcamentoObtido.ValorPcc = itensOrcamento.ValorPcc;
            orcamentoObtido.ValorIss = itensOrcamento.ValorIss;
            orcamentoObtido.ValorIcmsDesconto = itensOrcamento.ValorIcmsDesconto;
            orcamentoObtido.Total = itensOrcamento.Total;
            return orcamentoObtido;
        }

        /// <summary>
        /// Builds the full item view for one budget, or for loose items when orcamento is null. The
        /// steps run in order: validity date, parts and their pricing, services and their pricing,
        /// the withholding label, then the totals. The fiscal arguments are passed through
        /// unchanged to the part pricing.
        /// </summary>
        public ObterItensSemOrcamentoResponseModel ObterItensOrcamento(
            ref PecKitModulo pecKitModulo,
            ref PromocoesClienteModulo promocoesClienteModulo,
            ref OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo,
            ref OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo,
            int empresa,
            int revenda,
            long contato,
            int? orcamento,
            int codigoCliente,
            double icmsInterestadual,
            char? paraBaseIcmsRetido,
            string ufCliente,
            string ufRevenda,
            string tipoTransacao,
            bool buscaIpiVenda,
            bool permiteFuncao55,
            TipoServicoOficinaEnum tipoServico,
            bool usaMelveLinOrcamento = false
            )
        {
            var itens = new ObterItensSemOrcamentoResponseModel();
            // The validity date is always computed from the current date, even when an existing
            // budget is being read.
            itens.DataValidade = CalculaDataValidadeOficina(empresa, revenda);
            itens.DataInicio = null;
            itens.DataFim = null;
            itens.Pecas = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitadaPorOrcamento(empresa, revenda, contato, orcamento, tipoServico, usaMelveLinOrcamento: usaMelveLinOrcamento);
            TotalItensModel valoresPeca = CalculaValoresPeca(
                itens.Pecas,
                ref pecKitModulo,
                ref promocoesClienteModulo,
                empresa,
                revenda,
                contato,
                tipoTransacao,
                codigoCliente,
                ufCliente,
                ufRevenda,
                icmsInterestadual,
                paraBaseIcmsRetido,
                permiteFuncao55,
                buscaIpiVenda,
                tipoServico,
                usaMelveLinOrcamento:usaMelveLinOrcamento
                );
            // contato is narrowed to int for the service lookup; a value outside the int range
            // throws OverflowException.
            itens.Servicos = ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorOrcamento(empresa, revenda, Convert.ToInt32(contato), orcamento, tipoServico, usaMelveLinOrcamento:usaMelveLinOrcamento);
            TotalItensModel valoresServico = CalculaValoresServico(itens.Servicos, ref pecKitModulo, empresa);
            // The label defaults to ISS retained. It switches to "I.R." when no ISS was retained
            // but ValorIss is positive, and to the combined label when both are positive. ValorIss
            // is read here before CalculaItensOrcamento assigns it below.
            itens.TituloIRISS = "ISS Retido (-)";
            if (valoresServico.TotalISSRetido <= 0 && itens.ValorIss > 0)
            {
                itens.TituloIRISS = "I.R. (-)";
            }
            else if (valoresServico.TotalISSRetido > 0 && itens.ValorIss > 0)
            {
                itens.TituloIRISS = "ISS Retido/IR(-)";
            }
            CalculaItensOrcamento(ref itens, valoresPeca, valoresServico);
            return itens;
        }

        /// <summary>
        /// Validity date for a workshop budget: the number of days comes from the workshop
        /// parameters and is counted by GerCalendario from now.
        /// </summary>
        public DateTime CalculaDataValidadeOficina(int empresa, int revenda)
        {
            int? nroDiasOrcamento = base.DbContext.ObterScalar<int?>("SELECT NRO_DIAS_ORCAMENTO from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda", new { empresa = empresa, revenda = revenda });
            // With no parameter row, or a null NRO_DIAS_ORCAMENTO, one day is used; a stored 10
            // passes 10 days to the calendar calculation.
            int diasOrcamento = 1;
            if (nroDiasOrcamento != null)
                diasOrcamento = (int)nroDiasOrcamento;
            return MelveLin.Geral.GerCalendario.CalculaDataValidade(empresa, revenda, DateTime.Now, diasOrcamento);
        }

        /// <summary>
        /// Derives the budget totals from the part and service sums. For example, parts 1000 and
        /// services 500 give a gross of 1500; with ISS 25 and ICMS discount 30, Total is 1500 - 0 -
        /// 25 - 30 = 1445.
        /// </summary>
        private void CalculaItensOrcamento(ref ObterItensSemOrcamentoResponseModel itens, TotalItensModel valoresPeca, TotalItensModel valoresServico)
        {
            itens.TotalPecas = valoresPeca.TotalItem;
            itens.ValorIcmsDesconto = valoresPeca.TotalICMSDesconto;

            itens.TotalServicos = valoresServico.TotalItem;

            // ISS can come from both parts and services, so the two sums are added.
            itens.ValorIss = valoresServico.TotalISS + valoresPeca.TotalISS;

            // PCC is always zeroed here, so it never reduces the total.
            itens.ValorPcc = 0;

            itens.TotalBruto = itens.TotalPecas + itens.TotalServicos;

            itens.Total = itens.TotalBruto - itens.ValorPcc - itens.ValorIss - itens.ValorIcmsDesconto;
        }

        /// <summary>
        /// Computes the ICMS amount for a value. It finds the fiscal operation code for the
        /// client's UF and transaction, reads that code's ICMS rate, and reads the base-reduction
        /// percentage of the tax code. Any lookup that finds nothing yields a zero tax.
        /// </summary>
        private decimal CalculaICMS(int empresa, int revenda, int codigoTributacao, int cliente, string transacao, decimal valTotal)
        {
            decimal? aliquotaReducao = 0;
            decimal? aliquotaICMS = 0;
            int codigoICM = 0;
            string ufCliente = "";

            // ufCliente is filled as an out value here, but only the returned code is used
            // afterwards.
            codigoICM = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, MelveLin.Geral.FuncoesGerais.RetornaUFCLiente(empresa, revenda, cliente), transacao, cliente, codigoTributacao, "P", "", null, out ufCliente);
            // A -1 from RetornaCFO is turned into code 0 before the rate lookup.
            if (codigoICM == -1)
                codigoICM = 0;

            aliquotaICMS = base.DbContext.ObterScalar<decimal?>(@"SELECT ALIQUOTA_ICMS
                                                         from FAT_CODFISCAL_OPERACAO
                                                        where EMPRESA = :empresa
                                                          and REVENDA = :revenda
                                                          and CODFISCAL_OPERACAO = :codCFO"
                                                          , new { empresa = empresa, revenda = revenda, codCFO = codigoICM });

            if (aliquotaICMS == null)
                aliquotaICMS = 0;

            aliquotaReducao = base.DbContext.ObterScalar<decimal?>(@"SELECT BASE_ICM
                                                                    from GER_CODIGO_TRIBUTACAO
                                                                   where EMPRESA = :empresa
                                                                     and CODIGO_TRIBUTACAO = :codigoTributacao"
                                                                    , new { empresa = empresa, codigoTributacao = codigoTributacao });

            if (aliquotaReducao == null)
                aliquotaReducao = 0;

            // The base is rounded before the rate is applied, but the final product is not.
            // Example: value 1000 with BASE_ICM 60 gives a base of 600, and a rate of 18 then
            // gives 108.
            return CNPUtils.RoundToCNPDecimal((valTotal) * (aliquotaReducao.Value / 100), -2) * (aliquotaICMS.Value / 100);
        }
    }
}
