/*
 * Opens and cancels the workshop attendances that install the accessories negotiated on a vehicle
 * sales proposal. CriaAtendimentoAcessorio loads the negotiation's accessories in two lists, using
 * the "N" and "S" filter. It then cancels any attendance already linked to the proposal through
 * ExcluirTodosAcessorios, and CriarAtendimentoInternoEExterno opens at most one internal and one
 * external contact with its attendance. CriaRegistroOfiSolicitacao adds a single request numbered
 * 1 to each attendance, and ProcessaInclusaoItens turns each accessory into a requested part or
 * into the parts and services of its kit. Most steps share one transaction: a method that began it
 * commits or rolls it back, and a method handed an outer one leaves that to its caller.
 */
#region DEFAULT USING
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Fabrica.Valvivia.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Mobile.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
#endregion

namespace MelveLin.Application.Veiculos.Modulo
{
    /// <summary>
    /// Builds every helper module in its constructor and holds no other state, so each public call
    /// works only from its arguments and the database.
    /// </summary>
    public class LdvAcessorioPropostaModulo : BaseModulo
    {
        #region DEFAULT ATTRIBUTES
        private readonly VeiVeiculoModulo veiVeiculoModulo;
        private readonly PecPecasKitModulo pecPecasKitModulo;
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo;
        private readonly OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo;
        private readonly PecKitServicoModulo pecKitServicoModulo;
        private readonly VeiPropostaModulo veiPropostaModulo;
        private readonly OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo;
        private readonly CacContatoModulo cacContatoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo;
        private readonly OfiServicoOrcamentoModulo ofiServicoOrcamentoModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly OrdemServicoModulo ordemServicoModulo;
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly FatVendedorModulo fatVendedorModulo;
        private readonly VeiAcessorioNegociacaoModulo veiAcessorioNegociacaoModulo;
        private readonly PecKitModulo pecKitModulo;
      
        #endregion
        #region CONSTRUTOR

        /// <summary>
        /// Each helper module is created on this instance's DbContext, so the transaction objects
        /// passed between them belong to that one context.
        /// </summary>
        public LdvAcessorioPropostaModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(this.DbContext);
            funcoesGerais = new FuncoesGerais(this.DbContext);
            atendimentoOficinaModulo = new AtendimentoOficinaModulo(DbContext);
            ofiServicoOrcamentoModulo= new OfiServicoOrcamentoModulo(DbContext);
            ordemServicoModulo = new OrdemServicoModulo(DbContext);
            ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            cacContatoModulo = new CacContatoModulo(DbContext);
            ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            veiPropostaModulo = new VeiPropostaModulo(DbContext);
            pecKitServicoModulo = new PecKitServicoModulo(DbContext);
            ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(DbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            pecPecasKitModulo = new PecPecasKitModulo(DbContext);
            veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            fatVendedorModulo = new FatVendedorModulo(DbContext);
            veiAcessorioNegociacaoModulo = new VeiAcessorioNegociacaoModulo(DbContext);
            pecKitModulo = new PecKitModulo(DbContext);
            
            
        }
        #endregion
        #region METODOS
        /// <summary>
        /// Exclui todos acessórios do atendimento
        /// </summary>
        public void ExcluirTodosAcessorios(int empresa, int revenda, int proposta,IDbTransaction outerTransaction = null)
        {            
            // Without an outer transaction this method owns a new one and commits or rolls it back
            // itself. With one, as when CriaAtendimentoAcessorio calls it, it does neither and
            // leaves that to the caller.
            var transaction = outerTransaction ?? DbContext.BeginTrasaction();         
            try
            {
                // The proposal is read without the transaction. A missing proposal stops the
                // method with status 412 before anything is changed.
                var proposta1 = veiPropostaModulo.GetVeiProposta(empresa, revenda,proposta);

                if (proposta1 is null)
                    throw new ExceptionManager.BeltaroException("Proposta não encontrada", null, 412);

                // Returns every attendance linked to the proposal, and each one is torn down in
                // turn. Null entries in the list are skipped.
                var ofiAtendimentoModel = ofiAtendimentoModulo.ObterAtendimentoContatoProposta(proposta1.Empresa, proposta1.Revenda, proposta1.Proposta, transaction);

                foreach (var atendimento in ofiAtendimentoModel)
                {
                    if(atendimento != null)
                    {
                        // Lists the requested services of this attendance by its contact code, so
                        // they can be removed before the attendance itself is cancelled.
                        var solicitacoesServico = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(proposta1.Empresa, proposta1.Revenda, atendimento.Contato,null,true,transaction);

                        foreach (var solicitacoesServ in solicitacoesServico)
                        {
                            // Each service is first removed through the order-service module. Then
                            // its requested-service row and its budget row, which share the same
                            // company, branch, contact, request and line key, are deleted.
                            ordemServicoModulo.ExcluirServico(new OrdemServicoExcluirServicoRequest
                            {
                                Usuario = solicitacoesServ.Usuario,
                                Empresa = solicitacoesServ.Empresa,
                                Revenda = solicitacoesServ.Revenda,
                                Contato = solicitacoesServ.Contato,
                                NroLancamento = solicitacoesServ.NroLancamento,
                                NroSolicitacao = solicitacoesServ.NroSolicitacao
                            }, transaction as DbTransaction);

                            var ofiServicoSolicitadoModel = new OfiServicoSolicitadoModel
                            {
                                Empresa = solicitacoesServ.Empresa,
                                Revenda = solicitacoesServ.Revenda,
                                Contato = solicitacoesServ.Contato,
                                NroSolicitacao = solicitacoesServ.NroSolicitacao,
                                NroLancamento = solicitacoesServ.NroLancamento
                            };

                            ofiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(ofiServicoSolicitadoModel, transaction);
                            ofiServicoOrcamentoModulo.DeletaOfiServicoOrcamento(ofiServicoSolicitadoModel, transaction as DbTransaction);
                        }

                        // Requested parts are undone after the services, one part line at a time.
                        var solicitacoesPecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(proposta1.Empresa, proposta1.Revenda, atendimento.Contato,null, transaction);

                        foreach (var item in solicitacoesPecas)
                        {
                            // The nested request that ExcluirPeca takes is filled from the stored
                            // part line: quantity, price, discount, line number and request
                            // number. It is wrapped with an origin block carrying origin code 20
                            // and a selection block carrying the line's kit code.
                            SelPecaPaiDadosOrigemParaSelecao itemModel = new SelPecaPaiDadosOrigemParaSelecao
                            {
                                ItemEstoque = item.ItemEstoque,
                                Quantidade = item.Quantidade,
                                ValorUnitario = item.ValUnitario,
                                Desconto = item.ValDesconto,
                                ContadorItem = item.NroLancamento,
                                NroSolicitacao = item.NroSolicitacao
                            };

                            IdentificadorBaseAtendimentoModel configOrigem = new IdentificadorBaseAtendimentoModel
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Usuario = atendimento.Usuario,
                                CodigoOrigem = 20
                            };

                            ParametrosSelecaoPecasModel parametrosSelecao = new ParametrosSelecaoPecasModel
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Contato = item.Contato,
                                Solicitacao = item.NroSolicitacao,
                                CodigoKit = item.Kit
                            };

                            SelPecaPaiConfiguraOrigemModel dadosOrigem = new SelPecaPaiConfiguraOrigemModel { configuracaoOrigem = configOrigem, parametrosSelecao = parametrosSelecao };

                            SelPecaPaiInsereNaSelecaoModel request = new SelPecaPaiInsereNaSelecaoModel { dadosDoItem = itemModel, dadosOrigem = dadosOrigem, contato = item.Contato };

                            // Removes the part through the attendance module and then cancels the
                            // request the part belonged to. A request holding several parts is
                            // therefore cancelled once per part.
                            atendimentoOficinaModulo.ExcluirPeca(request, false, transaction as DbTransaction);
                            ofiSolicitacaoModulo.CancelaOfiSolicitacao(item.Empresa, item.Revenda, item.Contato, item.NroSolicitacao, null, transaction);

                        }

                        // The attendance and then its contact are cancelled only after all its
                        // services and parts have been cleared.
                        ofiAtendimentoModulo.CancelarAtendimento(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, transaction,1);

                        cacContatoModulo.CancelarContato(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, transaction);
                    }

                  
                }

                if (outerTransaction is null)
                {
                    DbContext.CommitTransaction(transaction);
                }

            }
            catch (Exception e)
            {
                if (outerTransaction is null)
                {
                    DbContext.RollbackTransaction(transaction);
                }
               
                // Any failure, including the 412 above, comes out as an InvalidOperationException
                // whose message carries the prefix and the original text. The original exception
                // type is not passed on.
                throw new InvalidOperationException("Falha ao excluir o atendimento para acessórios. " + e.Message);
            }
        }

        public string CriaAtendimentoAcessorio(CriaAtendimentoAcessorioModel dadosAtendimento,IDbTransaction outerTransaction = null)
        {
            // Stays null when the negotiation has no accessories, so the caller gets null and no
            // attendance is created.
            string informacoesDoAtendimento = null;

            // Carrega os acessórios com aplicação INT E ACE 
            var acessoriosNegociacaoInt = veiAcessorioNegociacaoModulo
               .ObterListaVeiAcessorioNegociacao(dadosAtendimento.Empresa,
               dadosAtendimento.Revenda,
               dadosAtendimento.Proposta,
               dadosAtendimento.Negociacao,
               false,
               "N");
            
            // Carrega os acessórios com aplicação EXT
            var acessoriosNegociacaoExt = veiAcessorioNegociacaoModulo
                .ObterListaVeiAcessorioNegociacao(dadosAtendimento.Empresa,
                dadosAtendimento.Revenda,
                dadosAtendimento.Proposta,
                dadosAtendimento.Negociacao,
                false,
                "S");

            // Same ownership rule as in ExcluirTodosAcessorios: only a transaction begun here is
            // committed or rolled back here.
            var transaction = outerTransaction ?? DbContext.BeginTrasaction();
            try
            {
                if (acessoriosNegociacaoInt.Count > 0 || acessoriosNegociacaoExt.Count > 0)
                {
                    // The proposal supplies the vehicle, the company, branch and number used for
                    // the cleanup below, and the ContatoProposta link written on each new
                    // attendance.
                    var veiProposta = veiPropostaModulo.GetVeiProposta(dadosAtendimento.Empresa, dadosAtendimento.Revenda, dadosAtendimento.Proposta);

                    var ofiParametroModel = ofiParametroModulo.ObterPadroesNovoContatoOficina(dadosAtendimento.Empresa, dadosAtendimento.Revenda,transaction);

                    // These three defaults are later cast to long and int for NovoContato, so a
                    // missing value must stop the run here with a parameter error.
                    if (ofiParametroModel.FormaContato is null || ofiParametroModel.TipoContato is null || ofiParametroModel.SubTipoContato is null)
                        throw new ExceptionManager.BeltaroParametrosRequestInvalidos("Preencha os campos (Forma de Contato, Origem de Trafego, Tipo de Trafego e Subtipo de Trafego) na manutenção de parâmetros de Oficina.");



                    var atendimentoAcessorioExistente = ofiAtendimentoModulo.ObterAtendimentoContatoProposta(dadosAtendimento.Empresa, dadosAtendimento.Revenda,veiProposta.Proposta ,transaction);

                    // Attendances left from an earlier run for this proposal are cancelled first.
                    // Calling the method again therefore replaces the accessory attendances
                    // instead of adding a second set.
                    if (atendimentoAcessorioExistente.Count > 0)
                    {

                        // Passes the current transaction, so the cancellation and the new
                        // attendances are committed or rolled back together.
                        ExcluirTodosAcessorios(veiProposta.Empresa, veiProposta.Revenda, veiProposta.Proposta, transaction);

                    }

                    // Example: internal contact 5012 and external contact 5013 give "Atendimento
                    // Interno: 5012 Atendimento Externo: 5013". With external accessories only,
                    // the result is " Atendimento Externo: 5013", with a leading space.
                    informacoesDoAtendimento = CriarAtendimentoInternoEExterno(acessoriosNegociacaoInt, ofiParametroModel, dadosAtendimento, transaction, veiProposta, acessoriosNegociacaoExt);

                }

                if (outerTransaction is null)
                    DbContext.CommitTransaction(transaction);


                return informacoesDoAtendimento;
            }
            catch (Exception e)
            {
                if (outerTransaction is null)
                    DbContext.RollbackTransaction(transaction);

                // Every failure, including one already wrapped by ExcluirTodosAcessorios, is
                // raised again as a BeltaroException with status 500 and this prefix.
                throw new ExceptionManager.BeltaroException("Falha ao criar o atendimento para acessórios. " + e.Message, null, 500);
            }
        }

        private string CriarAtendimentoInternoEExterno(List<VeiAcessorioNegociacaoModel> acessoriosNegociacaoInt, DTO.Results.Oficina.ObterPadroesNovoContatoOficinaResult ofiParametrosModel, CriaAtendimentoAcessorioModel dadosAtendimento, IDbTransaction transaction, VeiPropostaModel veiProposta, List<VeiAcessorioNegociacaoModel> acessoriosNegociacaoExt)
        {
            // The same origin value goes to NovoContato as a string and, through [0], to the
            // attendance as the char 'O'.
            var origemDoAtendimento = "O";
            var itemAplicacao = "A";
            var informacoesDoAtendimento = string.Empty;

            // Department defaults for internal and external orders. A null internal or external
            // department is sent to NovoContato as 0.
            var departamentosParametros = ofiParametroModulo.ObterDepartamentosParametros(dadosAtendimento.Empresa, dadosAtendimento.Revenda,transaction);

            // The vehicle provides the model and chassis written on both attendances. When it is
            // not found, nothing is created and the method stops with status 412.
            var veiulo = veiVeiculoModulo.ObterVeiculo(dadosAtendimento.Empresa, veiProposta.Veiculo,transaction);

            if (veiulo is null)
                throw new ExceptionManager.BeltaroException("Informações do Veículo não localizadas", null, 412);

            var politicaPreco = ofiParametroModulo.ObterPoliticaPadrao(dadosAtendimento.Empresa, dadosAtendimento.Revenda,transaction);

            // Transaction types for the external attendance come from this lookup, made without
            // the transaction. The internal attendance takes its types from ofiParametrosModel
            // instead.
            var tipoTransacaoParametros = ofiParametroModulo.ObterTipoTransacaoParametros(dadosAtendimento.Empresa, dadosAtendimento.Revenda);

            // The user's own department becomes the debit department of the external attendance
            // only.
            var departamentoUsuario = fatVendedorModulo.ObterDepartamento(dadosAtendimento.Empresa, dadosAtendimento.Revenda, dadosAtendimento.Usuario,transaction as DbTransaction);

            if (acessoriosNegociacaoInt.Count > 0)
            {
                // Creates the contact and returns its code, which becomes the attendance's key.
                // The description is the parameterized internal-order text plus a fixed suffix
                // about the proposal accessory.
                var codigoContato = cacContatoModulo.NovoContato(itemAplicacao,
                    ofiParametrosModel.DesSolicitacaoOsInt + " (Inclusão de acessório no veículo da proposta)",
                    "P",
                    origemDoAtendimento,
                    departamentosParametros.DepartamentoOsInterna ?? 0,
                    (long)ofiParametrosModel.TipoContato,
                    (long)ofiParametrosModel.SubTipoContato,
                    dadosAtendimento.Usuario,
                    dadosAtendimento.Usuario,
                    dadosAtendimento.Cliente,
                    (int)ofiParametrosModel.FormaContato,
                    ofiParametrosModel.OrigemTrafego,
                    dadosAtendimento.Empresa, dadosAtendimento.Revenda,
                    0,
                    transaction: transaction as DbTransaction);

                // The internal attendance takes its department and debit department from the
                // parameters, and sets Situacao to 0 explicitly. The customer fills all four
                // billing and invoice fields, and the seller is looked up from the user.
                OfiAtendimento atendimento = new OfiAtendimento
                {                    
                    Departamento = departamentosParametros.DepartamentoOsInterna,
                    DepartamentoDebito = !String.IsNullOrEmpty(departamentosParametros.DepartamentoInternaDebito) ? int.Parse(departamentosParametros.DepartamentoInternaDebito) : null,
                    Empresa = dadosAtendimento.Empresa,
                    Revenda = dadosAtendimento.Revenda,
                    Contato = codigoContato,
                    Situacao = 0,
                    Modelo = veiulo?.Modelo,
                    Origem = origemDoAtendimento[0],
                    Chassi = veiulo.Chassi,
                    Usuario = dadosAtendimento.Usuario,
                    BrirazoSolicitacao = 1,
                    Kilometragem = 0,
                    PoliticaPreco = politicaPreco,
                    ClienteEmissaoNf = dadosAtendimento.Cliente,
                    ClienteEmissaoNfS = dadosAtendimento.Cliente,
                    ClienteFaturamento = dadosAtendimento.Cliente,
                    ClienteFaturamentoS = dadosAtendimento.Cliente,
                    Vendedor = fatVendedorModulo.ObterVendedor(dadosAtendimento.Empresa, dadosAtendimento.Revenda, dadosAtendimento.Usuario, transaction: transaction),
                    ContatoProposta = veiProposta.Proposta,
                    TipoTransacaoExt = ofiParametrosModel.TipoTransacaoExt,
                    TipoTransacaoInt = ofiParametrosModel.TipoTransacaoInt,
                };

                // The attendance row must exist before its request and items are added beneath it.
                ofiAtendimentoModulo.InserirOfiAtendimento(atendimento, transaction as DbTransaction);

                // 'I' marks the request as internal, which picks the internal service type in
                // CriaRegistroOfiSolicitacao.
                CriaRegistroOfiSolicitacao(acessoriosNegociacaoInt, atendimento, 'I', tipoTransacaoParametros, ofiParametrosModel,transaction);
                
                informacoesDoAtendimento = "Atendimento Interno: " + atendimento.Contato;

            }
            // Independent of the internal branch: both attendances are created when both lists
            // have items, each under its own contact.
            if (acessoriosNegociacaoExt.Count > 0)
            {
                var codigoContato = cacContatoModulo.NovoContato(itemAplicacao,
                    ofiParametrosModel.DesSolicitacaoOsExt + " (Inclusão de acessório no veículo da proposta)",
                    "P",
                    origemDoAtendimento,
                    departamentosParametros.DepartamentoOsExterna ?? 0,
                    (long)ofiParametrosModel.TipoContato,
                    (long)ofiParametrosModel.SubTipoContato,
                    dadosAtendimento.Usuario,
                    dadosAtendimento.Usuario,
                    dadosAtendimento.Cliente,
                    (int)ofiParametrosModel.FormaContato,
                    ofiParametrosModel.OrigemTrafego,
                    dadosAtendimento.Empresa, dadosAtendimento.Revenda,
                    0,
                    transaction: transaction as DbTransaction);

                // Differs from the internal attendance: it uses the external department, the
                // user's department as debit, and transaction types from tipoTransacaoParametros.
                // Situacao is not set here.
                OfiAtendimento atendimento = new OfiAtendimento
                {
                    Departamento = departamentosParametros.DepartamentoOsExterna,
                    DepartamentoDebito = departamentoUsuario,
                    Empresa = dadosAtendimento.Empresa,
                    Revenda = dadosAtendimento.Revenda,
                    Contato = codigoContato,
                    Modelo = veiulo?.Modelo,
                    Origem = origemDoAtendimento[0],
                    Chassi = veiulo.Chassi,
                    Usuario = dadosAtendimento.Usuario,
                    BrirazoSolicitacao = 1,
                    Kilometragem = 0,
                    PoliticaPreco = politicaPreco,
                    ClienteEmissaoNf = dadosAtendimento.Cliente,
                    ClienteEmissaoNfS = dadosAtendimento.Cliente,
                    ClienteFaturamento = dadosAtendimento.Cliente,
                    ClienteFaturamentoS = dadosAtendimento.Cliente,
                    Vendedor = fatVendedorModulo.ObterVendedor(dadosAtendimento.Empresa, dadosAtendimento.Revenda, dadosAtendimento.Usuario, transaction: transaction),
                    ContatoProposta = veiProposta.Proposta,
                    TipoTransacaoExt = tipoTransacaoParametros.TipoTransacaoExterna,
                    TipoTransacaoInt = tipoTransacaoParametros.TipoTransacaoInterna,
                };

                ofiAtendimentoModulo.InserirOfiAtendimento(atendimento, transaction as DbTransaction);

                // 'E' selects ofiParametrosModel.TipoServicoOsExterna as the request's service
                // type.
                CriaRegistroOfiSolicitacao(acessoriosNegociacaoExt, atendimento, 'E', tipoTransacaoParametros, ofiParametrosModel, transaction);

                informacoesDoAtendimento += " Atendimento Externo: " + atendimento.Contato;

            }
            return informacoesDoAtendimento;
        }

        public void CriaRegistroOfiSolicitacao(List<VeiAcessorioNegociacaoModel> veiAcessorioNegociacao, OfiAtendimento atendimento, char tipoServico, TipoTransacaoParametroModel tipoTransacao, DTO.Results.Oficina.ObterPadroesNovoContatoOficinaResult ofiParametrosModel, IDbTransaction transaction = null)
        {
            // Every attendance gets exactly one request, number 1. Its part and service counters
            // start at 1.
            var nroSolicitacao = 1;
            var proxPeca = 1;
            var proxServico = 1;

            // The request header is written only for a non-empty list. ProcessaInclusaoItens is
            // still called, but with an empty list its loop does nothing.
            if (veiAcessorioNegociacao.Count > 0)
            {
                var solicitacaoModel = new OfiSolicitacaoModel
                {
                    Empresa = atendimento.Empresa,
                    Revenda = atendimento.Revenda,
                    Contato = atendimento.Contato,
                    NroSolicitacao = nroSolicitacao,
                    DesSolicitacao = "Inclusão de Acessório",
                    Situacao = 0,
                    BrirazoPeca = proxPeca,
                    ProximoServico = proxServico,
                    TipoServicoOs = tipoServico,
                    TipoServico = tipoServico == 'E' ? ofiParametrosModel.TipoServicoOsExterna : ofiParametrosModel.TipoServicoOsInterna
                };
                ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(solicitacaoModel, transaction);

            }
                // Passes the counters by value, so increments inside do not come back to this
                // method.
                ProcessaInclusaoItens(veiAcessorioNegociacao, atendimento, nroSolicitacao, proxPeca, proxServico, transaction);
        }

        private void ProcessaInclusaoItens(List<VeiAcessorioNegociacaoModel> veiAcessorioNegociacao, OfiAtendimento atendimento, int nroSolicitacao, int proxPeca, int proxServico, IDbTransaction transaction)
        {
            
            foreach (var itemAcessorioNegociacao in veiAcessorioNegociacao)
            {

                // An accessory becomes a single part when Aplicacao is "P", or "O" with a stock
                // item. Otherwise, with a kit code above 0 and Aplicacao "O" or "K", its kit is
                // expanded. Anything else, such as "O" with neither stock item nor kit, adds
                // nothing.
                if (itemAcessorioNegociacao.Aplicacao == "P" || (itemAcessorioNegociacao.Aplicacao == "O" && itemAcessorioNegociacao.ItemEstoque > 0))
                {
                    // Runs before any line number is drawn, so a rejected accessory fails the
                    // whole run before its line is reserved.
                    ValidarAcessorio(itemAcessorioNegociacao);

                    // The counters go by ref, so each part or service added here advances them for
                    // the next accessory in this loop.
                    CriaRegistroServicosEPecas(atendimento, itemAcessorioNegociacao, nroSolicitacao, ref proxPeca, ref proxServico, transaction);

                }
                else if (itemAcessorioNegociacao.CodigoDoKit > 0)
                {
                    if (itemAcessorioNegociacao.Aplicacao == "O" || itemAcessorioNegociacao.Aplicacao == "K")
                    {
                        // OfiKitSolicitado returns the request number it was given, so every kit
                        // line stays under request 1.
                        nroSolicitacao = OfiKitSolicitado(itemAcessorioNegociacao, atendimento, nroSolicitacao, proxPeca, proxServico, transaction);
                    }
                }
            }

        }

        private void CriaRegistroServicosEPecas(OfiAtendimento atendimento, VeiAcessorioNegociacaoModel acessorio, int nroSolicitacao, ref int proxPeca, ref int proxServico, IDbTransaction transaction)
        {             
            // Line numbers are drawn per order and request, keyed "contato|solicitacao". For
            // example, "5012|1" gives 1, 2, 3 in turn. The sequence belongs to the part table when
            // Aplicacao is "P", or "O" with a stock item, and to the service table otherwise.
            var nroLancamentoSol = funcoesGerais.BuscaProximoNumeroTran(atendimento.Empresa, 
                atendimento.Revenda, 
                acessorio.Aplicacao == "P" || (acessorio.Aplicacao == "O" && acessorio.ItemEstoque > 0) ? "OFI_PECA_SOLICITADA" : "OFI_SERVICO_SOLICITADO", 
                $"{atendimento.Contato}|{nroSolicitacao}", 
                1, 
                "", 
                0, 
                transaction);

            // Uses the same test as the one that picked the line-number sequence above. A part is
            // therefore always numbered in the part table's sequence, and a service in the service
            // table's.
            if (acessorio.Aplicacao == "P" || (acessorio.Aplicacao == "O" && acessorio.ItemEstoque > 0))
            {
                CriarPecaSolicitada(acessorio, atendimento, nroLancamentoSol, nroSolicitacao, transaction, ref proxPeca);

            }
            else
            {
                CriarServicoSolicitado(acessorio, atendimento, nroLancamentoSol, nroSolicitacao, transaction, ref proxServico);
            }
        }

        private void CriarServicoSolicitado(VeiAcessorioNegociacaoModel acessorio, OfiAtendimento atendimento, int nroLancamentoSol, int nroSolicitacao, IDbTransaction transaction, ref int proxServico)
        {
            // Quantity is fixed at 1 and the price is the accessory's negotiated value. A null
            // percent discount becomes 0, and the status is copied from the attendance.
            var servico = new OfiServicoSolicitadoModel
            {
                Empresa = atendimento.Empresa,
                Revenda = atendimento.Revenda,
                Contato = atendimento.Contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamento = nroLancamentoSol,
                Kit = acessorio.CodigoDoKit,
                Situacao = atendimento.Situacao,
                Servico = ObtemServico(atendimento.Empresa, acessorio.MaoDeObra, atendimento.Modelo, acessorio.Acessorio, transaction),
                Quantidade = 1,
                ValUnitario = (double?)acessorio.ValAcessorio,
                PerDesconto = (double?)acessorio.PerDesconto ?? 0,
                TipoDesconto = 'N',
                Agendado = 'N'
            };
            // After the service row is inserted, the request's next-service counter is advanced in
            // the database, and the local counter is advanced to match.
            ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(servico, transaction);
            ofiSolicitacaoModulo.AtualizaProximoServicooOfiSolicitacao(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, nroSolicitacao, transaction);
            proxServico++;
        }

        private void CriarPecaSolicitada(VeiAcessorioNegociacaoModel acessorio, OfiAtendimento atendimento, int nroLancamentoSol, int nroSolicitacao, IDbTransaction transaction, ref int proxPeca)
        {
            var quantidade = 1; // Quantidade padrão = 1
            // Part lines always start with Situacao 1, a zero value discount and the accessory's
            // percent discount. The request date comes from the local clock.
            var solicitarPecas = new OfiPecaSolicitadaModel
            {
                Empresa = atendimento.Empresa,
                Revenda = atendimento.Revenda,
                Contato = atendimento.Contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamento = nroLancamentoSol,
                Quantidade = quantidade,
                Situacao = 1,
                ItemEstoque = acessorio.ItemEstoque,
                ValUnitario = acessorio.ValAcessorio,
                ValDesconto = 0,
                PerDesconto = acessorio.PerDesconto,
                TipoDesconto = "N",
                DtaSolicitacao = DateTime.Now
            };


            ofiPecaSolicitadaModulo.CriaRegistroOfiPecaSolicitada(solicitarPecas, transaction as DbTransaction);
            // Advances the request's part counter in the database after the part row exists, then
            // the local counter.
            ofiSolicitacaoModulo.AtualizaBrirazoPecaoOfiSolicitacao(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, nroSolicitacao, transaction);
            proxPeca++;
        }

        /// <summary>
        /// Rejects with status 400 a part accessory whose stock item is 0 or less, and a service
        /// accessory ("S") whose labor code is empty.
        /// </summary>
        private void ValidarAcessorio(VeiAcessorioNegociacaoModel acessorio)
        {
            if (acessorio.ItemEstoque <= 0 && acessorio.Aplicacao == "P")
                throw new ExceptionManager.BeltaroException("Acessório " + acessorio.Acessorio + " sem Item Estoque informado!", null, 400);

            if (string.IsNullOrEmpty(acessorio.MaoDeObra) && acessorio.Aplicacao == "S")
                throw new ExceptionManager.BeltaroException("Acessório " + acessorio.Acessorio + " sem Mao De Obra informado!", null, 400);
        }

        private int ObtemServico(int empresa, string maoDeObra, string modelo, string acessorio, IDbTransaction transaction = null)
        {
            // Finds the accessory by company and code. It left-joins the workshop services whose
            // service model belongs to the given vehicle model and whose labor code equals the
            // accessory's stored MAODEOBRA column.
            string sql = @"SELECT SER.SERVICO FROM VEI_ACESSORIO A
                        LEFT OUTER JOIN (
                        SELECT OSE.EMPRESA, OSE.SERVICO, OSE.MAODEOBRA
                        FROM VEI_MODELO VMO, OFI_SERVICO OSE
                        WHERE VMO.EMPRESA = :empresa
                        AND VMO.MODELO = :modelo
                        AND VMO.EMPRESA = OSE.EMPRESA
                        AND VMO.MODELO_SERVICO = OSE.MODELO_SERVICO 
                        ) SER ON 
                        SER.EMPRESA = A.EMPRESA AND 
                        SER.MAODEOBRA = A.MAODEOBRA 
                        WHERE 
                        A.EMPRESA = :empresa 
                        AND a.ACESSORIO = :acessorio";

           // Named parameters are bound from the anonymous object's property names: :empresa,
           // :modelo and :acessorio.
           return  DbContext.ObterScalar<int>(sql, new { empresa, maoDeObra, modelo, acessorio}, transaction);
        }
        
        private int OfiKitSolicitado(VeiAcessorioNegociacaoModel acessorio, OfiAtendimento atendimento, int nroSolicitacao, int proxPeca, int proxServico, IDbTransaction transaction = null)
        {
            // Solicita as Peças do Kit
            var pecasDoKit = new List<PecPecasKitPecItemEstoqueRequest>();
            // Without a kit code the part list stays empty. The only caller reaches this method
            // with CodigoDoKit above 0, so the casts below always have a value.
            if(acessorio.CodigoDoKit.HasValue)
                 pecasDoKit = pecPecasKitModulo.ListasPecasKit(acessorio.Empresa, (int)acessorio.CodigoDoKit,transaction);

            // Two kit flags choose the prices. When true, part and service lines use the prices
            // stored on the kit. When false, parts use the item's current public price and
            // services use the time-based value computed below.
            var manterPrecoKitPe = pecKitModulo.CalculaPrecoPeca(acessorio.Empresa, ((int)acessorio.CodigoDoKit), transaction);
            var manterPrecoKitSe = pecKitModulo.CalculaPrecoServico(acessorio.Empresa, (int)acessorio.CodigoDoKit, transaction);

            foreach (var peca in pecasDoKit)
            {
                // Kit parts draw from the same "contato|solicitacao" sequence as single parts. If
                // single parts already took 1 and 2 under "5012|1", the kit's first part gets 3.
                var nroLancamentoSol = funcoesGerais.BuscaProximoNumeroTran(atendimento.Empresa, 
                    atendimento.Revenda, 
                    "OFI_PECA_SOLICITADA", 
                    $"{atendimento.Contato}|{nroSolicitacao}",
                    1, 
                    "", 
                    0, 
                    transaction);

                // The public price is read for every kit part, even when the kit price ends up
                // being used.
                var precoItemEstoque = pecItemEstoqueModulo.ObtemInfoPrecoItem(peca.Empresa, peca.ItemEstoque, atendimento.Usuario, transaction).PrecoPublicoAtual;
                // Quantity and the public-item code come from the kit's part row. The kit code is
                // stored on each line, so the parts can later be traced to their kit.
                var solicitarPecas = new OfiPecaSolicitadaModel
                {
                    Empresa = atendimento.Empresa,
                    Revenda = atendimento.Revenda,
                    Contato = atendimento.Contato,
                    NroSolicitacao = nroSolicitacao,
                    NroLancamento = nroLancamentoSol,
                    Situacao = 1,
                    ItemEstoque = peca.ItemEstoque,
                    ItemEstoquePubPaf = peca.ItemEstoquePub,
                    ValUnitario = manterPrecoKitPe ? peca.ValUnitario : (decimal)precoItemEstoque,
                    ValDesconto = 0,
                    Quantidade = peca.Quantidade,
                    Kit = peca.Kit,
                    TipoDesconto = "N",
                    DtaSolicitacao = DateTime.Now
                };

                ofiPecaSolicitadaModulo.CriaRegistroOfiPecaSolicitada(solicitarPecas, transaction as DbTransaction);
                proxPeca++;
            }

            // Solicita os Serviços do Kit
            var servicosDoKit = new List<PecServicosKitRequest>();
            if(acessorio.CodigoDoKit.HasValue)
                servicosDoKit = pecKitServicoModulo.GetServicosKit(acessorio.Empresa, (int)acessorio.CodigoDoKit, transaction);
            

            foreach (var servico in servicosDoKit)
            {
                var nroLancamentoSol = funcoesGerais.BuscaProximoNumeroTran(atendimento.Empresa, 
                    atendimento.Revenda, 
                    "OFI_SERVICO_SOLICITADO",
                    $"{atendimento.Contato}|{nroSolicitacao}", 
                    1, 
                    "", 
                    0, 
                    transaction);

                // Service value is the kit service's time units times the public price of the
                // default price policy, or 0 when nothing matches. For example, 1.5 units at 120
                // gives 180. The company comes from the kit row, and the branch and kit from the
                // accessory.
                var tempoServico = DbContext.ObterScalar<decimal>("select coalesce((PKS.UNIDADE_TEMPO * PP.PRC_PUBLICO),0) VALOR_SERVICOS from PEC_KIT_SERVICO PKS, OFI_PARAMETRO PAR, \n                OFI_POLITICA_PRECO PP where PKS.EMPRESA = PAR.EMPRESA and PP.EMPRESA = PAR.EMPRESA and\n                PP.REVENDA = PAR.REVENDA and PP.POLITICA_PRECO = PAR.POLITICA_PADRAO and \n                PKS.KIT = :Kit and PAR.EMPRESA = :Empresa and PAR.REVENDA = :Revenda and PKS.SERVICO = :Servico", 
                    new {Empresa = servico.Empresa, Revenda = acessorio.Revenda, Kit = acessorio.CodigoDoKit, Servico = servico.Servico},transaction);

                // The kit's time units become the quantity. The price is the kit's stored unit
                // value (null becomes 0) or the computed value, so 1.5 units with the computed
                // price gives quantity 1.5 at 180.
                var solicitarServico = new OfiServicoSolicitadoModel
                {
                    Empresa = atendimento.Empresa,
                    Revenda = atendimento.Revenda,
                    Contato = atendimento.Contato,
                    NroSolicitacao = nroSolicitacao,
                    NroLancamento = nroLancamentoSol,
                    Kit = servico.Kit,
                    Situacao = atendimento.Situacao,
                    Servico = servico.Servico,
                    Quantidade = (double)servico.UnidadeTempo,
                    ValUnitario = (double?)(manterPrecoKitSe ? (double)(servico.ValUnitario ?? 0) : (double)tempoServico),
                    PerDesconto = 0,
                    TipoDesconto = 'N',
                    Agendado = 'N'
                };
                ofiServicoSolicitadoModulo.InsereOfiServicoSolicitado(solicitarServico, transaction);
                proxServico++;
            }

            // Returned unchanged. New lines only draw line numbers, and the request number stays
            // the same.
            return nroSolicitacao;
        }
    }
    #endregion
}
