/*
 * Handles vehicle and service-request work for scheduling. It reads a chassis change through the
 * client/vehicle swap module and can auto-register a missing vehicle model. That registration also
 * adds service model, family, costing formula, formula line and category rows inside one DbContext
 * transaction. It deletes a service request, with extra steps that depend on the brand, and builds
 * popup control flags chosen by an origin code. The intended order is that ValidaModeloVeiculo
 * asks for confirmation, then GravaDadosVeiculo opens the transaction and calls the lookup,
 * adjustment and insert helpers below it.
 */
using System;
using System.Data;
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        private PlacaChassiChangeAgendaResult ValidaCamposChassi(PlacaChassiChangeAgendaRequest request)
        {
            // Dados and ControleInputVisiveis start as empty objects, so the caller gets non-null
            // members even when no chassis is given and the swap lookup is skipped.
            PlacaChassiChangeAgendaResult result = new PlacaChassiChangeAgendaResult();

            result.Dados = new ObterVeiculoChassiResult();
            result.ControleInputVisiveis = new ControleTelaTrocaVeiculos();
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                // A null Cliente is sent to the swap as 0, while VerificaSeTestaAgenda below still
                // receives the nullable value unchanged.
                DTO.Models.Faturamento.TrocaVeiculoCliente troca = new MelveLin.Oficina.Modulo.OfiFichaSeguimentoModulo()
                    .TrocaVeiculoCliente(request.Empresa, request.Revenda, request.Cliente ?? 0, request.Usuario, request.Chassi
                    , request.Placa);

                VerificaSeTestaAgenda(request, request.Cliente, request.ChamadaExterna);

                // The result is only filled after VerificaSeTestaAgenda returns, so if that check
                // throws, no swap data reaches the caller.
                result.Dados = troca.Dados;
                result.ControleInputVisiveis = troca.ControleTela;

            }
            return result;
        }
        private void ValidaChassiPps(PlacaChassiChangeAgendaRequest request)
        {
            // Chassi must not be null here, because Trim is called on it directly. When the
            // chassis is non-blank and the PPS revision button is visible, this always throws a
            // 412 whose message comes from VerificaChassiPps, so the method never returns normally
            // in that case.
            if (request.Chassi.Trim().Length > 0 && request.BotaoPpsRevisaoVisivel)
                throw new BeltaroException(VerificaChassiPps(request.Empresa, request.Revenda, request.Chassi), statusCode: 412);
        }

        /// <summary>
        /// Returns true when the model already exists in VEI_MODELO for the company or was just
        /// auto-registered, and false for an empty model name, a "N" answer or a failed
        /// registration. It works as a two-round exchange: the first call with no answer throws a
        /// 208 confirmation dialog, and the client repeats the call with the answer filled in.
        /// </summary>
        public bool ValidaModeloVeiculo(int empresa, string modelo, string chassi, string codCor, int categoria, string perguntaSimNao)
        {
            VeiModeloModulo modeloModulo = new VeiModeloModulo();
            int? familia = null;
            bool retorno = false;
            if (!String.IsNullOrEmpty(modelo))
            {
                if (!ExisteRegistro("VEI_MODELO", "EMPRESA = :empresa and MODELO = :modelo"
                    , new { empresa, modelo }))
                {

                    // No answer yet: raise status 208 carrying a yes/no dialog instead of
                    // returning, so the client can ask the user and call again.
                    if (String.IsNullOrEmpty(perguntaSimNao))
                    {


                        BeltaroDialogConfirmationModel confirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Modelo de veículo [{modelo}] não está cadastrado nesta empresa. Cadastrar automaticamente ?");
                        throw new BeltaroException(statusCode: 208, message: "Operação necessita de confirmação", dialogo: confirmacao);
                    }

                    if (perguntaSimNao == "N")
                    {
                        retorno = false;
                    }
                    else
                    {
                        familia = modeloModulo.PesquisaCadastroModelo(empresa, chassi);
                        if(GravaDadosVeiculo(empresa,modelo,codCor, categoria, familia.ToString()))
                        {
                            retorno = true;
                        }
                        else
                        {
                            retorno = false;
                        }

                        

                    }
                }
                else
                {
                    retorno = true;
                }
            }
            return retorno;
        }
        public bool GravaDadosVeiculo(int empresa, string modeloVeiculo, string corVeiculo, int categoriaVeiculo, string familia)
        {
            VeiModeloModulo modeloModulo = new VeiModeloModulo();
            VeiCategoriaVeiculoModulo categoriaVeiculoModulo = new VeiCategoriaVeiculoModulo();
            string modeloServico = "";
            string formula = "";
            string familiaOriginal = "";
            int empresaModeloVeiculo = 0;
            bool existeModeloServico = false, existeFamilia = false, existeFormula = false, existeCor = false, existeCategoria = false;
            bool sucesso = true;


            // The three checks decide whether a transaction is opened at all. If model, color and
            // category all already exist, nothing is written and the method returns true.
            existeModeloServico = ExisteRegistro("VEI_MODELO", "EMPRESA = :empresa and MODELO = :modeloServico", new { empresa, modeloServico });
            existeCor = ExisteRegistro("VEI_COR", "EMPRESA = :empresa and COR = :corVeiculo", new { empresa, corVeiculo });
            existeCategoria = ExisteRegistro("VEI_CATEGORIA_VEICULO", "EMPRESA = :empresa and CATEGORIA_VEICULO = :categoriaVeiculo", new { empresa, categoriaVeiculo });


            if (!existeModeloServico || !existeCor || !existeCategoria)
            {

                // Every read and insert that takes this transaction is committed or rolled back
                // together. Any exception is swallowed by the catch below, which rolls back and
                // turns it into a false result instead of an error.
                IDbTransaction transaction = base.DbContext.IniciaTransacao();
                try
                {
                    // All writes happen only in this branch. If the service-model check passed but
                    // color or category were missing, an empty transaction is committed and
                    // nothing is added for them.
                    if (!existeModeloServico)
                    {
                        // Copies service model, family, formula and owning company from an
                        // existing model with the same name. When none is found they keep their
                        // initial values and empresaModeloVeiculo stays 0.
                        RetornaModeloPorModelo retornaVeiModelo = modeloModulo.RetornaVeiModeloPorModelo(modeloVeiculo, transaction);
                        if (retornaVeiModelo != null)
                        {
                            modeloServico = retornaVeiModelo.ModeloServico;
                            familiaOriginal = retornaVeiModelo.Familia.ToString();
                            formula = retornaVeiModelo.Formula;
                            empresaModeloVeiculo = retornaVeiModelo.Empresa;

                        }
                        // existeModeloServico is reassigned here to mean "the copied service model
                        // exists in OFI_MODELO_SERVICO for this company", and that new meaning
                        // controls the service-model insert.
                        existeModeloServico = ExisteRegistro("OFI_MODELO_SERVICO", "EMPRESA = :empresa and MODELO_SERVICO = :modeloServico", new { empresa, modeloServico }, transaction);

                        existeFamilia = ValidaExisteFamilia(empresa, familiaOriginal, transaction);
                        existeFormula = ExisteRegistro("VEI_FORMULA_CUSTEIO", "EMPRESA = :Empresa and FORMULA = :formula", new { empresa, formula }, transaction);
                        // FamiliaAux carries the family copied from the source model and controls
                        // the family insert. Familia is the value found from the chassis and is
                        // stored on the new model.
                        InsereDadosGravaDadosVeiculo(new GravaDadosVeiculoAuxiliarRequest()
                        {
                            Empresa = empresa,
                            EmpresaModeloVeiculo = empresaModeloVeiculo,
                            ModeloServico = modeloServico,
                            FamiliaAux = familiaOriginal,
                            Familia = familia,
                            Formula = formula,
                            ModeloVeiculo = modeloVeiculo,
                            ExisteFamilia = existeFamilia,
                            ExisteFormula = existeFormula,
                            ExisteModeloServico = existeModeloServico
                        }, null);
                        // The source company id can be replaced twice, first by the color's
                        // company and then by the category's company, and only the final value is
                        // used for the category insert. Example: lookup gives 1, the color is
                        // missing and its lookup returns "3", the category exists, so 3 is passed
                        // on. The inserts above already ran with 1.
                        empresaModeloVeiculo = ValidaEmpresaModeloVeiculoComCor(empresaModeloVeiculo, existeCor, corVeiculo, transaction);
                        empresaModeloVeiculo = ValidaEmpresaModeloVeiculoComCategoria(empresaModeloVeiculo, existeCategoria, categoriaVeiculo, transaction);
                        categoriaVeiculoModulo.InsereCategoriaVeiculoAgendamento(empresa, empresaModeloVeiculo, categoriaVeiculo, transaction);
                    }

                    // Commit is reached only if every step above ran without throwing.
                    DbContext.FazCommit(transaction);
                }
                catch
                {

                    base.DbContext.FazRollback(transaction);
                    sucesso = false;
                }
            }
            return sucesso;

        }
        /// <summary>
        /// Returns the incoming company id unchanged unless the category is missing in this company
        /// and VerificaEmpresaVeiculo returns a non-empty string. In that case the string is
        /// converted with ToInt, for example "5" becomes 5.
        /// </summary>
        private int ValidaEmpresaModeloVeiculoComCategoria(int empresaModeloVeiculo, bool existeCategoria, int categoriaVeiculo, IDbTransaction transaction = null)
        {
            VeiCategoriaVeiculoModulo veiCategoriaUmodulo = new VeiCategoriaVeiculoModulo();
            int retEmpresaModeloVeiculo = empresaModeloVeiculo;
            if (!existeCategoria)
            {
                string retEmpresa = veiCategoriaUmodulo.VerificaEmpresaVeiculo(categoriaVeiculo, transaction);
                if(!string.IsNullOrEmpty(retEmpresa))
                {
                    retEmpresaModeloVeiculo = retEmpresa.ToInt();
                }
            }
            return retEmpresaModeloVeiculo;
        }
        /// <summary>
        /// Same rule as the category helper, applied to color. The id changes only when the color
        /// is missing here and RetornaEmpresaCorPorCor returns a non-empty company string.
        /// </summary>
        private int ValidaEmpresaModeloVeiculoComCor(int empresaModeloVeiculo, bool existeCor, string corVeiculo, IDbTransaction transaction = null)
        {
            VeiCorModulo veiCorUmodulo = new VeiCorModulo();
            int retEmpresaModeloVeiculo = empresaModeloVeiculo;
            if (!existeCor)
            {
                string retEmpresa = veiCorUmodulo.RetornaEmpresaCorPorCor(corVeiculo, transaction);
                if(!string.IsNullOrEmpty(retEmpresa))
                {
                    retEmpresaModeloVeiculo = retEmpresa.ToInt();
                }
            }
            return retEmpresaModeloVeiculo;
        }
        private bool ValidaExisteFamilia(int empresa, string familiaAux, IDbTransaction transaction = null)
        {
            bool existeFamilia = false;
            // An empty family skips the VEI_FAMILIA query and is reported as not existing, which
            // lets the caller go on to the family insert.
            if (!string.IsNullOrEmpty(familiaAux) && ExisteRegistro("VEI_FAMILIA", "EMPRESA = :Empresa and FAMILIA = :familia", new { empresa, familia = familiaAux }, transaction))
                    existeFamilia = true ;
            return existeFamilia;
        }
        /// <summary>
        /// The service model, family and costing formula are inserted only when their flags say
        /// they are absent. The formula line and the vehicle model are inserted on every call, all
        /// under the target company with EmpresaModeloVeiculo as the source company.
        /// </summary>
        private void InsereDadosGravaDadosVeiculo(GravaDadosVeiculoAuxiliarRequest request, IDbTransaction transaction = null)
        {
            MelveLin.Veiculo.Modulo.VeiModeloModulo veiModeloModulo = new MelveLin.Veiculo.Modulo.VeiModeloModulo();
            MelveLin.Veiculo.Modulo.VeiFamiliaModulo veiFamiliaModulo = new MelveLin.Veiculo.Modulo.VeiFamiliaModulo();
            MelveLin.Veiculos.Modulos.VeiFormulaCusteioModulo veiFormulaCusteioModulo = new MelveLin.Veiculos.Modulos.VeiFormulaCusteioModulo();
            MelveLin.Veiculo.Modulo.VeiFormulaLinhaModulo veiFormulaLinhaModulo = new MelveLin.Veiculo.Modulo.VeiFormulaLinhaModulo();
            MelveLin.Oficina.Modulo.OfiModeloServicoModulo ofiModeloServicoModulo = new MelveLin.Oficina.Modulo.OfiModeloServicoModulo();
            if (!request.ExisteModeloServico)
            {
                ofiModeloServicoModulo.InsereModeloServicoAgendamento(request.Empresa, request.EmpresaModeloVeiculo, request.ModeloServico, transaction);
            }
            if (!request.ExisteFamilia)
            {
                veiFamiliaModulo.InsereVeiFamiliaAgendamento(request.Empresa, request.EmpresaModeloVeiculo, request.FamiliaAux, transaction);
            }
            if (!request.ExisteFormula)
            {
                veiFormulaCusteioModulo.InsereFormulaCusteioAgendamento(request.Empresa, request.EmpresaModeloVeiculo, request.Formula, transaction);
            }
            veiFormulaLinhaModulo.InsereFormulaLinhaAgendamento(request.Empresa, request.EmpresaModeloVeiculo, request.Formula);
            veiModeloModulo.InsereVeiModeloAgendamento(request.Empresa, request.EmpresaModeloVeiculo, request.ModeloVeiculo, request.Familia, transaction);
        }
        /// <summary>
        /// Deletes one service request and everything under it, returning a success message. Before
        /// any delete it throws 412 when the request is not found and 208 with a confirmation
        /// dialog when ConfirmaExclusao is empty. Any non-empty value counts as confirmed.
        /// </summary>
        public string ExcluiSolicitacao(ExcluirSolicitacaoRequest request, IScaOsEnviarService moduloSca = null)
        {
            var ofiSQLSolicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo(base.DbContext);
            var ofiSQLServicoSolicitadoModulo = new MelveLin.Oficina.Modulo.OfiServicoSolicitadoModulo(base.DbContext);
            var ofiSQLPecaSolicitadaModulo = new MelveLin.Oficina.Modulo.OfiPecaSolicitadaModulo(base.DbContext);
            var ofiSQLAtendimentoModulo = new MelveLin.Oficina.Modulo.OfiAtendimentoModulo(base.DbContext);
            var cacContatoModulo = new MelveLin.CRM.Modulo.CacContatoModulo(base.DbContext);
            var funcoesGeraisModulo = new MelveLin.Oficina.Modulo.FuncoesGeraisOficinaModulo(base.DbContext);
            
            // The transaction is opened before the lookup so that reading the request and all
            // later writes share it.
            var transaction = base.DbContext.IniciaTransacao();
            var marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

            var solicitacao = ofiSQLSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

            if (solicitacao == null)
                throw new BeltaroException("Não há solicitações cadastradas.", statusCode: 412);

            if (string.IsNullOrEmpty(request.ConfirmaExclusao))
            {
                BeltaroDialogConfirmationModel confirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new BeltaroException(statusCode: 208, message: "Operação necessita de confirmação", dialogo: confirmacao);
            }
            
            // For the VW brand the contact's pending-repair state is updated before the try block,
            // so a failure there is not caught by the rollback handler below.
            if (CNPMarcas.VerificaMarca(marca, "VW"))
                cacContatoModulo.SolicitacaoComReparoPend(request.Contato, transaction);
            

            try
            {
                // Contract links are removed first, before the request's own rows are deleted.
                funcoesGeraisModulo.DeletarVinculoContrato(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

                // For the RENA brand every removal is also queued for sending, using the same
                // transaction. Each part gets an event 'P' and each service an event 'S', both
                // with Acao 2, and one final 'R' event is added for the request. In this case
                // moduloSca must be supplied, because it is dereferenced without a check.
                if (CNPMarcas.VerificaMarca(marca, "RENA"))
                {
                    var listPecas = ofiSQLPecaSolicitadaModulo.ObterOfiPecaSolicitadaPorSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
                    var listServicos = ofiSQLServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorContato(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, null, transaction);

                    // Part events carry the stock item data and quantity. Service events below
                    // send null item fields and quantity 0.
                    foreach (var peca in listPecas)
                    {
                        moduloSca.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = solicitacao.Contato,
                            NroOs = null,
                            Acao = 2,
                            NroSolicitacao = solicitacao.NroSolicitacao,
                            NroLancamento = peca.NroLancamento,
                            Evento = 'P',
                            DesItemEstoque = peca.DesItemEstoque,
                            ItemEstoquePub = peca.ItemEstoquePub,
                            Quantidade = peca.Quantidade
                        }, transaction);
                    }
                    foreach (var servico in listServicos)
                    {
                        moduloSca.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            Contato = solicitacao.Contato,
                            NroOs = null,
                            Acao = 2,
                            NroSolicitacao = solicitacao.NroSolicitacao,
                            NroLancamento = servico.NroLancamento,
                            Evento = 'S',
                            DesItemEstoque = null,
                            ItemEstoquePub = null,
                            Quantidade = 0
                        }, transaction);
                    }
                    moduloSca.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = solicitacao.Contato,
                        NroOs = null,
                        Acao = 2,
                        NroSolicitacao = solicitacao.NroSolicitacao,
                        NroLancamento = null,
                        Evento = 'R',
                        DesItemEstoque = null,
                        ItemEstoquePub = null,
                        Quantidade = 0
                    }, transaction);
                }

                // Services and parts are deleted before the request row itself is deleted.
                ofiSQLServicoSolicitadoModulo.ExcluirOfiServicoSolicitado(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, (System.Data.Common.DbTransaction)transaction);
                ofiSQLPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

                // For the FORD brand the contact's default service (SgPadrao) is cleared, unless
                // any service type of this request is the warranty code "G". Example: types
                // ["C","G"] keep the default, while ["C"] or no rows clear it.
                if (CNPMarcas.VerificaMarca(marca, "FORD") && !RetornaGarantia(request.Empresa, request.Revenda, request.Contato, solicitacao.NroSolicitacao, transaction))
                {
                    ofiSQLAtendimentoModulo.AlteraSgPadrao(new AlteraSGPadraoModel()
                    {
                        SgPadrao = null,
                        Exemplo = null,
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato
                    }, transaction);
                }

                ofiSQLSolicitacaoModulo.ExcluiOfiSolicitacao(new DTO.Models.Oficina.OfiSolicitacaoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = request.NroSolicitacao
                }, transaction);

                base.DbContext.FazCommit(transaction);
                return "Exclusão de solicitação realizada com sucesso.";
            }
            catch (Exception ex)
            {
                base.DbContext.FazRollback(transaction);
                throw new BeltaroException(ex, "Erro ao excluir solicitação.", ex.Message, new System.Diagnostics.StackTrace(true), errorCode: 500);
            }
        }

        /// <summary>
        /// Returns true when at least one service type returned for the request equals "G", and
        /// false for an empty list. The loop does not stop early, so every entry is read.
        /// </summary>
        private bool RetornaGarantia(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            var ofiSQLSolicitacaoModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo(base.DbContext);
            var retornoGarantia = ofiSQLSolicitacaoModulo.RetornaTipoServicoOsFord(empresa, revenda, contato, nroSolicitacao, transaction);
            bool exibeAviso = false;
            foreach (var retorno in retornoGarantia)
            {
                if (retorno == "G")
                    exibeAviso = true;
            }
            return exibeAviso;
        }


        /// <summary>
        /// Builds popup controls chosen by codigoOrigem. Agenda, service and item-request controls
        /// start as empty defaults. ControlePopupOrdemServico stays unassigned unless the origin is
        /// 18.
        /// </summary>
        public DTO.Models.Oficina.SolicitacoesPopupResponse SolicitacoesPopup(SolicitacoesPopupRequest request, int codigoOrigem)
        {
            SolicitacoesPopupResponse result = new SolicitacoesPopupResponse();
            result.ControlePopupAgenda = new SolicitacoesPopupAgenda();
            result.ControlePopupAtendimento = new SolicitacoesPopupAtendimento();
            result.ControlePopupAtendimento.ControlePoliticasRennotia = new ControlePoliticasRennotia();
            result.ControlePopupRequisicaoItens = new SolicitacoesPopupRequisicaoItens();
            // Origins 16, 17 and 18 replace the default service-control object, including the
            // policy control created above. Origin 18 additionally fills the work-order tab, 19
            // fills only the agenda tab, and 20 and 21 fill only the item-request tab. Any other
            // code returns the defaults unchanged.
            if (codigoOrigem == 16 || codigoOrigem == 17 || codigoOrigem == 18)
            {
                result.ControlePopupAtendimento = ControleAbaAtendimento(request);
            }
            if (codigoOrigem == 18)
            {
                result.ControlePopupOrdemServico = ControleAbaOrdemServico(request);
            }
            if (codigoOrigem == 19)
            {
                result.ControlePopupAgenda = ControleAbaAgenda(request);
            }
            if (codigoOrigem == 20 || codigoOrigem == 21)
            {
                result.ControlePopupRequisicaoItens = ControleAbaRequisicaoItens(request);
            }
            return result;
        }
        /// <summary>
        /// Contato and NroSolicitacao must both have values, because .Value throws on null. The
        /// request must also exist, since its fields are read without a null check.
        /// </summary>
        private DTO.Models.Oficina.SolicitacoesPopupAbaOrdemServico ControleAbaOrdemServico(SolicitacoesPopupRequest request)
        {
            var oficinaUModulo = new MelveLin.Oficina.Modulo.OfiSolicitacaoModulo();
            Utils.Geral.GerProjetosModulo geral = new GerProjetosModulo(null);
            SolicitacoesPopupAbaOrdemServico retorno = new SolicitacoesPopupAbaOrdemServico();
            bool atualizarMarca = false;
            string Marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            string tipoMarca = GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPO_MARCA");
            var retornoOfiSolicitacao = oficinaUModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato.Value, request.NroSolicitacao.Value, null);
            retorno.MenuDeSintomas1Visivel = CNPMarcas.VerificaMarca(Marca, "RENNOTIA");
            retorno.ImprimirOsSaidaBraritiaVisivel = CNPMarcas.VerificaMarca(Marca, "IVEC");
            // Editing the service type is turned off only when the request's default service code
            // is 83. Editing the description always follows the same flag.
            retorno.AlterarTipoServicoHabilitado = ((int?)retornoOfiSolicitacao.SolicitacaoServPadrao == (int?)83) ? false : true;
            retorno.AlterarDesSolicitacaoHabilitado = retorno.AlterarTipoServicoHabilitado;
            // PSA
            if (geral.UtilizaServiceBoxPsa(request.Empresa, request.Revenda, request.Usuario, Marca, StringExtensionMethods.ToChar(tipoMarca), false))
            {
                atualizarMarca = (retornoOfiSolicitacao.PsaFfTipo == 1) ? false : true;
                retorno.AlterarTipoServicoHabilitado = atualizarMarca;
                retorno.AlterarDesSolicitacaoHabilitado = atualizarMarca;
            }

            return retorno;
        }
    }
}
