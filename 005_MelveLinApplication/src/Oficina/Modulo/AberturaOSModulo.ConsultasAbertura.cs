/*
 * Handles the queries and side actions around opening a workshop service order. Parts with no
 * stock go into a sales cart with a recomputed discount. Allocation failures become readable
 * messages that name the item. Order details are loaded and then filled in with contract status,
 * emission date and time, check-in data and a calculated mileage. A vehicle entry invoice is
 * generated and then sent to a separate valuation component. Other methods check the vehicle
 * value, queue orders for Xentry and send alert messages to users. Several methods pass the
 * caller's transaction on, so their reads share its unit of work; others create new module
 * instances without one.
 */
namespace MelveLin.Application.Oficina.Modulo
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using MelveLin.CRM.Modulo;
    using MelveLin.DTO.Models.Fabrica.RENNOTIA;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.BeltaroPromo;
    using MelveLin.DTO.Models.Mobile;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Models.Televendas;
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.DTO.Models.VeiculoCompartilhado;
    using MelveLin.DTO.Requests.Mobile;
    using MelveLin.DTO.Responses.Mobile;
    using MelveLin.ExceptionManager;
    using MelveLin.Fabrica.RENNOTIA.Modulo;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Geral;
    using MelveLin.Geral.Modulos;
    using MelveLin.Mobile.Modulo;
    using MelveLin.Infra.Modulos;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Oficina.Modulo.Checklist;
    using MelveLin.Pecas.Modulo;
    using MelveLin.SisLog.Modulo;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Veiculo.Modulo;
    using MelveLin.VeiculoCompartilhado.Modulo;
    using Microsoft.CSharp.RuntimeBinder;
    using Newtonsoft.Json;

    /// <summary>
    /// Módulo para regras da Abertura de OS.
    /// </summary>
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// Informações da Peça a ser inserida
        /// </summary>
        /// <param name="OfiPecaSolicitada">Informações da Peça a ser inserida</param>
        /// <returns>Peça inserida</returns>
        private OfiPecaSolicitadaModel PecaEstoqueZero(
            OfiPecaSolicitadaModel ofiPecaSolicitada,
            int qtdPendente,
            Application.Televendas.Modulos.TelAtendimentoModulo telAtendimento,
            DbTransaction dbTransaction)
        {
            // The stored percentage is used unchanged unless a value discount, a unit price and a
            // quantity are all positive. In that case it is rebuilt from the value discount below.
            decimal percDesconto = ofiPecaSolicitada.PerDesconto ?? 0;
            if ((ofiPecaSolicitada.ValDesconto ?? 0) > 0 && (ofiPecaSolicitada.ValUnitario ?? 0) > 0 && (ofiPecaSolicitada.Quantidade ?? 0) > 0)
            {
                // Resetting to zero means that when the promotion accounts for the whole value
                // discount, no extra percentage is sent. For example, value discount 10 and
                // promotion 10 leave 0, so the cart gets 0%.
                percDesconto = 0;
                // The promotion part of the discount is computed by the promotion engine inside
                // the same transaction as the cart inclusion.
                var valorDescontoPromoCalculado = beltaroPromoMotor.ObterValDescontoPromoPeca(ofiPecaSolicitada, dbTransaction);
                // Only what remains after the promotion share becomes a percentage. A negative or
                // zero remainder leaves percDesconto at 0.
                var valorDescontoPromoAjustado = (ofiPecaSolicitada.ValDesconto ?? 0) - valorDescontoPromoCalculado;
                if (valorDescontoPromoAjustado > 0)
                {
                    // The leftover discount times 100 is divided by the gross value (unit price
                    // times the pending quantity), rounded to 2 places. With unit 50, pending 2
                    // and leftover discount 10 this gives 1000 / 100 = 10.00.
                    percDesconto = (((valorDescontoPromoAjustado * 100) / (ofiPecaSolicitada.ValUnitario * qtdPendente).Value).Arredonda(2));
                }
            }

            // The cart request uses the pending quantity passed in, not the quantity on the
            // requested part. It is flagged as a zero-stock item and as a new stock movement.
            var itemEntradaCarrinho = new TelItemCarrinhoRequest
            {
                Empresa = ofiPecaSolicitada.Empresa,
                Revenda = ofiPecaSolicitada.Revenda,
                Contato = ofiPecaSolicitada.Contato,
                ItemEstoque = ofiPecaSolicitada.ItemEstoque ?? 0,
                Quantidade = qtdPendente,
                CodigoOrigem = 27, //Oficina
                EstoqueZero = true,
                PerDesconto = percDesconto,
                ItemNovoMovEst = true,
            };

            try
            {
                // The cart applies only the percentage worked out above (PerDesconto).
                telAtendimento.IncluirPecaCarrinho(itemEntradaCarrinho, dbTransaction: dbTransaction);

                // After the inclusion, the requested-part row is read again with the same keys and
                // transaction. The caller gets the row as stored after the cart step, not the
                // model it passed in.
                ofiPecaSolicitada = moduloOfiPecaSolicitada.ObterOfiPecaSolicitada(
                    ofiPecaSolicitada.Empresa,
                    ofiPecaSolicitada.Revenda,
                    ofiPecaSolicitada.Contato,
                    ofiPecaSolicitada.NroSolicitacao,
                    ofiPecaSolicitada.NroLancamento,
                    dbTransaction);
            }
            catch (Exception)
            {

                // On any failure, the serialized cart request is logged at emergency severity
                // under the service-order opening process. This keeps the exact input that failed.
                SisLogSingleton.GravarLogAsync(
                    new DTO.Models.SisLog.SisLogBaseModel
                    {
                        Descricao = $"PecaEstoqueZero erro ao incluir peça no carrinho: {JsonConvert.SerializeObject(itemEntradaCarrinho)}",
                        Processo = DTO.Models.SisLog.EnumListaProcessos.OFICINA_ABRIR_ORDERM_DE_SERVICO,
                        Operacao = 3
                    }, DTO.Models.SisLog.EnumListaSeveridades.EMERGENCIA);
                // Rethrowing keeps the original exception, so the caller's transaction sees the
                // failure and the part is not reported as included.
                throw;
            }

            return ofiPecaSolicitada;
        }

        /// <summary>
        /// Appends one line to the message accumulated so far and returns the whole text. A caller
        /// can thread the same string through several failed items. A null order number means the
        /// item was being reserved for a budget rather than allocated to an order.
        /// </summary>
        private string MsgFalha(int? numeroOs, DbTransaction dbTransaction, string mensagemFalha, DadosPecaSolicitadaModel lancamento, Exception e)
        {
            // The item name is looked up before the wording is chosen, so both message forms name
            // the item as "description (public code)".
            string nomeItem = AchaNomeItem(lancamento, dbTransaction);

            // A stock shortage is recognised only by this text fragment in the exception message.
            // Any other message gets the generic allocation-failure wording.
            if (e.Message.Contains("quantidade solicitada ["))
            {
                string alocarOrcamentoOs = numeroOs == null
                                    ? "reservar esse item para o Orçamento"
                                    : "alocar esse item na O.S.";
                // Each entry ends with CR LF, so several failures stack one per line in the final
                // message.
                mensagemFalha += $"Não existe estoque de {nomeItem} para {alocarOrcamentoOs}: {e.Message}. Verifique a quantidade disponível e/ou remova esse item da seleção.\r\n";
            }
            else
            {
                mensagemFalha += $"Falha ao tentar alocar {nomeItem}: {e.Message}.\r\n";
            }

            return mensagemFalha;
        }

        private string AchaNomeItem(DadosPecaSolicitadaModel lancamento, DbTransaction dbTransaction)
        {
            // Oracle joins strings with "||" and the other supported database uses "+". The same
            // query text then works on both.
            string strCat = DbContext.IsOracle() ? "||" : "+";

            // Parameters are bound from the properties of lancamento. The aliases Empresa,
            // Revenda, Contato, Solicitacao and NroLancamento in ObtemListaPecaSolicitada fill
            // exactly these names.
            string comandoSQL = $@"SELECT 
	                        PIE.DES_ITEM_ESTOQUE {strCat} ' (' {strCat} PIE.ITEM_ESTOQUE_PUB {strCat} ')' AS NOME_ITEM
                        FROM OFI_PECA_SOLICITADA OPS
                        INNER JOIN PEC_ITEM_ESTOQUE PIE
	                        ON PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE
                        WHERE OPS.EMPRESA = :Empresa 
	                        AND OPS.REVENDA = :Revenda 
	                        AND OPS.CONTATO = :Contato
	                        AND OPS.NRO_SOLICITACAO = :Solicitacao
                            AND OPS.NRO_LANCAMENTO = :NroLancamento ";

            return DbContext.ObterScalar<string>(comandoSQL, lancamento, transaction: dbTransaction);
        }


        private List<DadosPecaSolicitadaModel> ObtemListaPecaSolicitada(int empresa, int revenda, long contato, DbTransaction dbTransaction)
        {
            // The column aliases map the rows onto DadosPecaSolicitadaModel, so each returned item
            // can go straight to AchaNomeItem or MsgFalha. Rows come ordered by SITUACAO
            // ascending.
            string mySql = @"SELECT EMPRESA Empresa, REVENDA Revenda, CONTATO Contato, NRO_SOLICITACAO Solicitacao, NRO_LANCAMENTO NroLancamento, SITUACAO
                        FROM OFI_PECA_SOLICITADA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato 
                        order by SITUACAO ASC";

            return DbContext.ObterLista<DadosPecaSolicitadaModel>(mySql, new { empresa = empresa, revenda = revenda, contato = contato }, dbTransaction);
        }

        /// <summary>
        /// Obter a lista que serão exibida para seleção da prioridade do veículo da tela Abertura OS 
        /// </summary>            
        /// <returns> Listagem de prioridades de veículos cadastradas do sistema </returns>
        public ListaPrioridadeVeiculoModel ObterPrioridadeVeiculo()
        {
            // The list is fixed in code, with no database read. Code 0 is the "select"
            // placeholder, codes 1 to 7 follow in order and 9 is "others"; there is no code 8.
            var listaPrioridades = new List<PrioridadeVeiculoModel>();

            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 0, Descricao = "0 - SELECIONE" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 1, Descricao = "1 - Serviço Rápido" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 2, Descricao = "2 - Segunda" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 3, Descricao = "3 - Terça" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 4, Descricao = "4 - Quarta" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 5, Descricao = "5 - Quinta" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 6, Descricao = "6 - Sexta" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 7, Descricao = "7 - Sábado" });
            listaPrioridades.Add(new PrioridadeVeiculoModel { Codigo = 9, Descricao = "9 - Outros" });

            return new ListaPrioridadeVeiculoModel { ListaPrioridadeVeiculo = listaPrioridades };
        }

        /// <summary>
        /// Rotina responsável pela geração da nota fiscal de entrada do veículo
        /// </summary>
        /// <param name="parametros">parametro com os dados de entrada</param>
        public string GeraNFEntradaVeiculo(GeraNFEntradaVeiculoModel parametros)
        {
            // The order's contact is looked up first. A value that is not positive means the order
            // does not exist, and the else branch throws error 2572.
            var contato = ofiOrdemServicoModulo.ObterContato(parametros.Empresa, parametros.Revenda, parametros.NroOs);

            if (contato > 0)
            {
                var cliente = cacContatoModulo.ObterCliente(parametros.Empresa, parametros.Revenda, contato);

                string msgRetorno = null;
                // msgRetorno is filled by reference, and the false path returns it as the outcome
                // text.
                var retorno = ofiOrdemServicoModulo.GeraNFEntradaVeiculo(parametros, cliente.Value, contato, ref msgRetorno);

                if (retorno)
                {
                    // The branch code is built as "empresa.revenda"; for example, company 1 and
                    // dealer 3 give "1.3". The brand comes from the dealer module.
                    var filial = new FilialRequest()
                    {
                        CodigoFilial = $"{parametros.Empresa}.{parametros.Revenda}",
                        Bandeira = new GerRevendaModulo(parametros.Empresa, parametros.Revenda).Marca
                    };

                    // The current user is read from the request context and converted to an int.
                    // CodigoOs is the order number as text.
                    var modelo = new GeraNotaEntradaVeiculoRequest()
                    {
                        Filial = filial,
                        CodigoOs = Convert.ToString(parametros.NroOs),
                        Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                        ValorVeiculo = parametros.ValorVeiculo
                    };

                    // The external valuation component is called only after the local invoice step
                    // returns true. Any error count above zero becomes an exception carrying its
                    // joined messages.
                    var response = new ValorizacaoOsDLLModulo().GeraNotaEntradaVeiculo(modelo);

                    if (response.Resposta.Erro > 0)
                    {
                        throw new BeltaroException($"Erro ao utilizar a ValorizacaoOs.dll: {string.Join("\\r\\n", response.Resposta.Mensagens)}");
                    }
                }

                // True gives a fixed success text saying the invoice went to the cashier. False
                // returns whatever message the invoice step wrote.
                return retorno ? "Nota fiscal encaminhada para o Frente de Caixa." : msgRetorno;
            }
            else
            {
                throw new BeltaroException(string.Format("[Erro 2572] Ordem de serviço [{0}] não cadastrada.", parametros.NroOs));
            }
        }

        /// <summary>
        /// Procurar OS para a tela Abertura OS
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public List<ProcurarAberturaOSResponse> ProcurarAberturaOS(ProcurarAberturaOSModel pFiltro, IDbTransaction transaction = null)
        {
            return ofiAtendimentoModulo.ProcurarAberturaOS(pFiltro, transaction: transaction);
        }

        /// <summary>
        /// Obter a OS especifica para a tela Abertura OS
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public ObterDetalhesAberturaOSResponse ObterDetalhesAberturaOS(ObterDetalhesAberturaOSModel pFiltro, IDbTransaction transaction = null)
        {
            // A single timestamp is taken here and used both for the contract check and the
            // emission date. Both steps therefore look at the same moment.
            DateTime dataAtual = DateTime.Now;

            gerEmpresaModulo.UsaIntegracaoSAP(pFiltro.Empresa, transaction);

            // The order details come from the service module. A null result stops here with a "no
            // record found" exception.
            var result = ofiAtendimentoModulo.ObterDetalhesAberturaOS(pFiltro, transaction: transaction);

            if (result == null)
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");

            result.ContratoManutencao = TemContratoManutencao(pFiltro.Empresa, pFiltro.Revenda, result.Chassi, dataAtual, transaction);
            
            // Only the date part is kept from the dealer-adjusted date. The time is taken
            // separately from the database server clock.
            result.DataEmissao = funcoesGerais.DataHora(pFiltro.Empresa, pFiltro.Revenda, dataAtual, transaction: transaction).Date;
            result.HoraEmissao = funcoesGerais.DataHoraBD(transaction);

            var revendaDadosMarca = gerRevendaModulo.ObterDadosMarca(pFiltro.Empresa, pFiltro.Revenda, transaction: transaction);
            // For MB or RENNOTIA brands of type C with a delivery date but no forecast date, the
            // conclusion fields are set to the null forecast date; otherwise they are set from a
            // null delivery date. Either way they end up null. The second block repeats the same
            // rule.
            if (CNPMarcas.VerificaMarca(revendaDadosMarca.Marca, "MB|RENNOTIA") && revendaDadosMarca.TipoMarca == "C" && result.DtaEntrega != null &&
                result.DtaPrevista == null)
            {
                result.DataConclusao = result.DtaPrevista;
                result.HoraConclusao = result.DtaPrevista;
            }
            else if (result.DtaEntrega == null)
            {
                result.DataConclusao = result.DtaEntrega;
                result.HoraConclusao = result.DtaEntrega;
            }

            if (CNPMarcas.VerificaMarca(revendaDadosMarca.Marca, "MB|RENNOTIA") && revendaDadosMarca.TipoMarca == "C")
            {
                if (result.DtaEntrega != null && result.DtaPrevista == null)
                {
                    result.DataConclusao = result.DtaPrevista;
                    result.HoraConclusao = result.DtaPrevista;
                }
            }
            else if (result.DtaEntrega == null)
            {
                result.DataConclusao = result.DtaEntrega;
                result.HoraConclusao = result.DtaEntrega;
            }

            // This parameter row is read once and serves both the automatic-numbering check and
            // the mileage rule further down.
            var ofiParametroCompleto = moduloOfiParametro.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda }, transaction: transaction);
            // Unless automatic numbering is 'N', the service-type check runs for each of the four
            // codes E, I, G and R for this contact.
            if (ofiParametroCompleto.NroAutomaticoOs != 'N')
            {
                ExisteTipoServico(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, "E");
                ExisteTipoServico(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, "I");
                ExisteTipoServico(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, "G");
                ExisteTipoServico(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, "R");
            }

            moduloOfiParametro.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda }, transaction: transaction);

            // When a check-in exists for the contact, its prism number, prism colour, mileage and
            // fuel level replace the values from the order details.
            var checkin = mobCheckinModulo.PesquisarMobCheckinPorContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, transaction: transaction);

            if (checkin != null)
            {
                result.NroPrisma = checkin.NroPrisma.GetValueOrDefault();
                result.CorPrisma = checkin.CorPrisma;
                // A missing check-in mileage becomes the text "0". A missing fuel level stays
                // null.
                result.Kilometragem = (checkin.Kilometragem ?? 0).ToString();
                result.NivelCombustivel = checkin.NivelCombustivel == null ? null : (int?)checkin.NivelCombustivel;
            }

            // A positive HorasTrabalhadaDia in the parameters switches to the calculated mileage.
            // That value overrides any mileage set from the check-in above.
            var kmCalcuOSParam = ofiParametroCompleto.HorasTrabalhadaDia ?? 0;

            if (kmCalcuOSParam > 0)
            {
                // The optional IDbTransaction is cast to DbTransaction for the mileage lookup.
                // Null passes through the cast as null.
                result.Kilometragem = BuscaKMCalculada(pFiltro.Empresa, pFiltro.Revenda, result.Chassi, (DbTransaction)transaction);
            }

            return result;
        }

        /// <summary>
        /// Verifica se o chassi possui contrato de manutenção vigente na data de processamento
        /// </summary>
        /// <param name="pEmpresa"></param>
        /// <param name="pRevenda"></param>
        /// <param name="pChassi"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public bool TemContratoManutencao(int pEmpresa, int pRevenda, string pChassi, DateTime pDataProcessamento, IDbTransaction transaction = null)
        {
            // A contract counts when it has started on or before the processing date and either
            // has no end date or ends on or after that date.
            string mySql = @" select CM.CONTRATO
                           from OFI_CONTRATO_CHASSI CC
                          inner join OFI_CONTRATO_MANUTENCAO CM on (CC.EMPRESA = CM.EMPRESA and
                                                                   CC.REVENDA = CM.REVENDA and
                                                                   CC.CONTRATO = CM.CONTRATO)
                          where CC.EMPRESA = :pEmpresa
                            and CC.REVENDA = :pRevenda
                            and CC.CHASSI = :pChassi
                            and CM.DTA_INICIAL <= :pDataProcessamento
                            and (CM.DTA_FINAL IS NULL or CM.DTA_FINAL >= :pDataProcessamento) ";

            var result = DbContext.ExecuteScalar<string>(mySql, new
            {
                pEmpresa,
                pRevenda,
                pChassi,
                pDataProcessamento
            }, transaction: transaction);

            // Any non-empty contract code returned means a contract is in force. Null or an empty
            // string gives false.
            return !string.IsNullOrEmpty(result);
        }

        /// <summary>
        /// Checks that the vehicle value is filled in when the invoice parameters require it. An
        /// individual client ('F') is checked against ImpNfVeiculosOs and a company client ('J')
        /// against ImpNfVeiculosOsPj. A missing parameter row counts as 'N'.
        /// </summary>
        public void DevePreencherValorVeiculo(int empresa, int revenda, int cliente, string valorVeiculo)
        {
            var parametro = new OfiParametroModulo();
            var cli = new FatClienteModulo();

            var paramNFVeiculo = parametro.ValorNFVeiculosOS(empresa, revenda);
            var dadosCli = cli.GetFatCliente(cliente);

            // For example, value "0", client type 'F' and ImpNfVeiculosOs 'S' throw here. The same
            // client with 'N' passes.
            if (valorVeiculo.ToDecimal() == 0 && dadosCli.Fisjur == 'F' && (paramNFVeiculo?.ImpNfVeiculosOs ?? 'N') == Convert.ToChar('S'))
            {
                throw new BeltaroException(@"É obrigatório preencher o campo [Valor do Veículo]. \r\n 
                    Conforme marcação do parâmetro em: [Oficina - Parâmetros - Módulos - Aba O.S - SubAba Gera NF Veículos]
                    o campo [Imprimir N.F de Veículo na O.S para Pessoa Física].");
            }

            if (valorVeiculo.ToDecimal() == 0 && dadosCli.Fisjur == 'J' && (paramNFVeiculo?.ImpNfVeiculosOsPj ?? 'N') == Convert.ToChar('S'))
            {
                throw new BeltaroException(@"É obrigatório preencher o campo [Valor do Veículo]. \r\n
                                       Conforme marcação do parâmetro em: [Oficina - Parâmetros - Módulos - Aba O.S - SubAba Gera NF Veículos]
                                       o campo [Imprimir N.F de Veículo na O.S para Pessoa Jurídica].");
            }
        }

        /// <summary>
        /// Queues an order for Xentry after checking the dealer's brand, the model, the user's
        /// permission and a user confirmation. Nothing happens when any gate fails.
        /// </summary>
        public void EnviarOsXentry(int empresa, int revenda, int usuario, string modelo, int nroOs, long contato, string PerguntaXentry)
        {
            var gerRevenda = new GerRevendaModulo(empresa, revenda);
            var parametroXentry = new RENNOTIAParametroModulo();

            // The order is sent only for RENNOTIA brand of type C with Xentry enabled, and only for
            // vehicles whose model maps to RENNOTIA or SMT.
            if (gerRevenda.Marca == "RENNOTIA" && gerRevenda.TipoMarca == "C" && parametroXentry.UtilizaXentry(empresa, revenda))
            {
                // The model is looked up to find its brand family, and only the two listed
                // families go on.
                var modeloSmtRennotia = new VeiFamiliaModulo().ObtemMarcaModelo(empresa, modelo); 

                if (modeloSmtRennotia == "RENNOTIA" || modeloSmtRennotia == "SMT")
                {
                    // Verifica se o usuario tem permissao para apertar o botao Xentry para enviar a OS para o Xentry 

                    if(parametroXentry.UsuarioTemPermissaoXentry(empresa, revenda, usuario))
                    {           
                        // With no answer yet, a confirmation exception with code 208 is thrown. It
                        // carries a yes/no dialog named "PerguntaXentry", the same name as this
                        // parameter. Any answer other than "S" ends without queuing.
                        if(string.IsNullOrEmpty(PerguntaXentry))
                        {
                            BeltaroDialogConfirmationModel dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja enviar esta O.S. ao Portal XENTRY?", null, null, null, null, null, "PerguntaXentry");
                            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                        } 
                        else if(PerguntaXentry == "S")
                        {
                            // The job record is created with job type 'S', operation '1' and
                            // situation 'I', stamped with the current local time.
                            var encaminhaXentry = new RennotiaProcessoXentryModel()
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                TipoJob = 'S',
                                Operacao = '1',
                                Situacao = 'I',                        
                                NroOs = nroOs,
                                Contato = contato,
                                DataUltAtualizacao = DateTime.Now,
                            };
                            new RennotiaProcessoXentryModulo().CriaRegistroRennotiaProcessoXentry(encaminhaXentry);

                            // After the job record is written, the order's Xentry situation is set
                            // to 'P'. These two writes run without a shared transaction.
                            new OfiOrdemServicoModulo().AlteraSituacaoXentryParaP(empresa, revenda, nroOs);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Sends an alert message when the dealer parameter equals Convert.ToInt32('S'), which is
        /// 83. A null parameter counts as 0 and sends nothing.
        /// </summary>
        public void GeraAlertaAtendimento(int empresa, int revenda, int cliente)
        {
            var mod = new CacParametroModulo();
            if ((mod.RetornaAvisaVendedorCliOfi(empresa, revenda) ?? 0) == Convert.ToInt32('S'))
            {
                var fatCliente = new FatClienteModulo();
                var retornoCliente = fatCliente.ObterClienteNome(cliente);

                var modFatCliente = new FatClienteVendedorModulo();
                //Aqui eu faço uma busca para saber quem é o dono da placa e devo gerar o alerta apenas para ele
                int? usrCliente = modFatCliente.ObterUsuarioClienteVendedor(empresa, revenda, cliente);
                // The client's own salesperson gets the alert when one is found. A null or
                // non-positive user makes this comparison false, so the alert goes to the
                // configured alert users instead.
                if (usrCliente > 0)
                {
                    GravaMensagem((int)usrCliente, cliente, retornoCliente);
                }
                else
                {
                    var retornouUsuariosAlerta = mod.RetornaUsuariosAlertaOS(empresa, revenda);


                    if (!string.IsNullOrEmpty(retornouUsuariosAlerta))
                    {
                        // The alert-user setting is a comma-separated list. Each entry is
                        // converted with ToInt and gets its own message, so a list "5,7" sends two
                        // messages.
                        string[] usuariosAlerta = retornouUsuariosAlerta.Split(',');
                        for (int i = 0; i < usuariosAlerta.Length; i++)
                        {
                            string usuario = usuariosAlerta[i];

                            GravaMensagem(usuario.ToInt(), cliente, retornoCliente);
                        }
                    }
                }
            }
        }

        public void GravaMensagem(int usuario, int cliente, string nomeCliente)
        {
            // The message is stored with situation 'N' and origin user 0. The text names the
            // client code and name.
            var gerMensagem = new GerMensagemModel
            {
                Mensagem = $"CLIENTE: {cliente} - {nomeCliente} - ABRIU ORDEM DE SERVIÇO.",
                Assunto = "ALERTA DE CLIENTE NA OFICINA",
                Situacao = 'N',
                UsuarioOrigem = 0,
                UsuarioDestino = usuario
            };

            var mod = new GerMensagemModulo();
            mod.PostGerMensagem(gerMensagem);
        }
    }
}
