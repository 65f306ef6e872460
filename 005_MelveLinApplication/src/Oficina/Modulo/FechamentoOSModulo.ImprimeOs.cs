/*
 * Drives the closing and printing of a workshop service order (OS) and the paying-source step that
 * may come before it. BotaoImprimeOs is the entry point. Inside one database transaction it first
 * asks AtualizaFontePagadora whether the paying-source modal must be shown, then runs the
 * kilometre, Drabetix, tool and storage-note checks, and only then hands the OS to ImprimeOs for
 * the full closing. When a modal is needed it rolls back and returns flags, and the checks it has
 * already passed are run again on a later call with abriuFontePagadora or abriuModalDrabetix set.
 * ControleTelaFontePagadora and ConfirmarFontePagadora serve that modal, and both use
 * TestaAbreFontePagadora to find a paying source already recorded for the OS type.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Geral;
using System.Diagnostics;
using MelveLin.DTO.Requests.Oficina;
using System.Data;
using System.Data.Common;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo : BaseModulo
    {

        /// <summary>
        /// Builds the visibility flags for the paying-source modal. When the revenda's
        /// RevendaMontadora is not 83, only the paying-source field is shown and KM and
        /// delivered/collected are hidden. When it is 83, the paying-source field is hidden once
        /// TestaAbreFontePagadora finds a source already recorded for this OS type.
        /// </summary>
        public ConfirmarFontePagadoraResponse ControleTelaFontePagadora(ConfirmarFontePagadoraRequest request)
        {
            ConfirmarFontePagadoraResponse response = new ConfirmarFontePagadoraResponse();
            // The cast to int? compares the field with 83; a null value counts as not equal and
            // takes this branch.
            if ((int?)gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda).RevendaMontadora != 83)
            {
                response.KmSaidaVisivel = false;
                response.EntregueRetiradoVisivel = false;
                response.FontePagadoraAutoserviceVisivel = true;
            }
            else
            {
                response.FontePagadoraAutoserviceVisivel = true;
                #region CONTROLA EXIBIÇÃO DA FONTE PAGADORA 
                // A non-null FontePagadora means a source is already set for this TipoOs (E, I, G
                // or R), so the user is not asked for it again. When UsaApiAutoService returns "N"
                // this is always null and the field stays visible.
                if (TestaAbreFontePagadora(request.Empresa,
                    request.Revenda,
                    request.NroOs,
                    request.TipoOs).FontePagadora != null)
                {
                    response.FontePagadoraAutoserviceVisivel = false;
                }
                #endregion

                //PARA MONTADORAS AUTOSERVICE, SEMPRE APARECERÁ O KM E EntregueRetirado
                response.KmSaidaVisivel = true;
                response.EntregueRetiradoVisivel = true;
            }
            return response;
        }

        /// <summary>
        /// Validates and saves the modal's answers. For RevendaMontadora 83 it needs KM, paying
        /// source and delivered/collected, and the exit KM must exceed the OS's recorded
        /// Kilometragem. Otherwise only the paying source is required, and KM and
        /// delivered/collected are passed on as received. Missing data raises a BeltaroException
        /// with code 412 before any update is made.
        /// </summary>
        public string ConfirmarFontePagadora(ConfirmarFontePagadoraRequest request)
        {
            int? fontePagadora = null;
            // Same RevendaMontadora test as ControleTelaFontePagadora, so the fields the modal
            // shows are the ones required here.
            if ((int?)gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda).RevendaMontadora == 83)
            {
                if (request.KmSaidaVeiculo == null || request.FontePagadora == null || string.IsNullOrEmpty(request.EntregueRetirado))
                {
                    throw new BeltaroException("É necessário informar todos os dados solicitados.", null, 412);
                }

                // Example: with Kilometragem 1000, an exit KM of 1000 is rejected and 1001 is
                // accepted.
                if (ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs).Kilometragem >= request.KmSaidaVeiculo)
                {
                    throw new BeltaroException("KM Final deve ser maior que KM Inicial [{0}].", null, 412);
                }

                #region SOBREPÕE FONTE PAGADORA ALTERANDO APENAS SE FOR UM AUTOSERVICE INICIAL
                // The requested source is passed on only when none is recorded for this OS type.
                // If one already exists, fontePagadora stays null and the update receives null for
                // it alongside KM and delivered/collected.
                if (TestaAbreFontePagadora(request.Empresa,
                    request.Revenda,
                    request.NroOs,
                    request.TipoOs).FontePagadora == null)
                {
                    fontePagadora = request.FontePagadora;
                }
                #endregion

                ofiOrdemServicoModulo.AtualizaDadosFontePagadoraAutoservice(new AtualizaDadosFontePagadoraAutoservice
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    FontePagadora = fontePagadora,
                    KmSaida = request.KmSaidaVeiculo,
                    RetiradoEntregue = request.EntregueRetirado
                }, request.TipoOs);

            }
            else
            {
                // Outside RevendaMontadora 83 the recorded source is not consulted, so the
                // requested value is always passed to the update.
                if (request.FontePagadora == null)
                {
                    throw new BeltaroException("É necessário informar todos os dados solicitados.", null, 412);
                }
                fontePagadora = request.FontePagadora;

                ofiOrdemServicoModulo.AtualizaDadosFontePagadoraAutoservice(new AtualizaDadosFontePagadoraAutoservice
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    FontePagadora = fontePagadora,
                    KmSaida = request.KmSaidaVeiculo,
                    RetiradoEntregue = request.EntregueRetirado
                }, request.TipoOs);
            }
            return "Dados confirmados com sucesso.";
        }

        /// <summary>
        /// Closes the OS from the print button. A modal return asks the caller to show that modal
        /// and carries only its flag; a later call with the matching flag true skips that check.
        /// Validations run in a fixed order: paying source, KM, Drabetix, tools, storage note. Only
        /// after all of them does the full closing run.
        /// </summary>
        public ImprimeOsResponse BotaoImprimeOs(BotaoImprimeOsRequest request, bool abriuFontePagadora = false, bool abriuModalDrabetix = false)
        {
            var gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);
            // revenda is read once here; its Marca feeds the Drabetix check and the final
            // all-types check.
            var revenda = gerRevenda.ObterGerRevenda(request.Empresa, request.Revenda);
            ImprimeOsResponse result = new ImprimeOsResponse();
            // One transaction spans every step below. The two modal returns and the catch roll it
            // back, and only the path that reaches the end commits.
            var transaction = DbContext.IniciaTransacao();
            try
            {
                // The first pass, with abriuFontePagadora false, may return early so the
                // paying-source modal can be shown. The transaction is rolled back on that path,
                // and on the Drabetix modal return below.
                if (!abriuFontePagadora && AtualizaFontePagadora(request.Empresa, request.Revenda, request.NroOs, request.TipoOs)) {
                    result.AbreModalFontePagadora = true;
                    // ControleTelaFontePagadora makes its own reads without this transaction
                    // before the rollback below.
                    result.ControleTelaModalFontePagadora = ControleTelaFontePagadora(new ConfirmarFontePagadoraRequest
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        NroOs = request.NroOs,
                        TipoOs = request.TipoOs
                    });
                    DbContext.FazRollback(transaction);
                    return result;
                }

                // Checked before the Drabetix step, so a missing KM fails even when a Drabetix
                // modal would otherwise be shown. The exception is thrown inside the try and is
                // wrapped by the catch below.
                if (!ValidaKilometragem(request.Empresa, request.Revenda, request.NroOs))
                {
                    throw new BeltaroException("O campo KM deve ser preenchido na Manutenção da Ordem de Serviço, devido à Revenda utilizar a Nova Agend@ Ford.", null, 412);
                }

                // The Drabetix modal is requested only before it has been opened. On the second
                // call, abriuModalDrabetix lets the closing continue. By then ValidaModalDrabetix may
                // already have saved CodigoRevisaoRimDrabetix.
                if (ValidaModalDrabetix(request, revenda.Marca) && !abriuModalDrabetix)
                {
                    result.AbreModalRevisaoDrabetix = true;
                    DbContext.FazRollback(transaction);
                    return result;
                }

                // Throws when the tools-blocking parameter is on and a tool requisition is still
                // linked to this OS number.
                ValidaFerramentaRequisitadas(ofiParametroModulo.UsaBloqueaOsFerramentasDesenvolvidas(), request.NroOs);

                // ValorTotalPecas is the value compared with zero; when it is 0 this check never
                // throws.
                ValidaItensSemNotaArmazenagem(request.Empresa, request.Revenda, request.NroOs, request.CodigoTransacao, request.ValorTotalPecas);

                // REALIZAÇÃO DO FECHAMENTO DA OS POR COMPLETO
                if (ImprimeOs(new ImprimeOsRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    Contato = request.Contato,
                    Usuario = request.Usuario,
                    TipoOs = request.TipoOs,
                    TipoServicoOs = request.TipoServicoOs,
                    DevolucaoItemTerceiro = request.DevolucaoItemTerceiro,
                    CodigoCliente = request.CodigoCliente
                }, transaction).ResultadoOs)
                {
                    // VERIFICA SE AINDA POSSUI ALGUM TIPO DE OS SEM SER 'FECHADA' OU 'ENTREGUE' PARA TERMINAR TODA OS OFICINA
                    TodasOSTiposDiferentesFechadas(request.Empresa, request.Revenda, request.NroOs, revenda.Marca, transaction);
                }


                // Reached only after every validation and the full closing have run without
                // throwing.
                DbContext.FazCommit(transaction);

                result.MensagemRetorno = "Nota fiscal concluída com sucesso.";
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including the 412 BeltaroExceptions raised by the checks above,
                // rolls back the transaction. It is then rethrown as a new BeltaroException with
                // the invoice error message, the original's full text and status 412.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex, "Erro ao gerar nota fiscal", ex.ToString(), new StackTrace(true), 412);
            }
        }

        /// <summary>
        /// Decides whether an OS whose other types are still open may end. It returns true at once
        /// unless the brand passes the VerificaMarca check and EncerraTodoTipoOs is not 78. It then
        /// reads the per-type service flags, and if a fresh read shows they changed, it throws for
        /// the first flag equal to 1, in the order external, warranty, internal, revision. It never
        /// returns false: the outcome is true or an exception.
        /// </summary>
        public bool TodasOSTiposDiferentesFechadas(int empresa, int revenda, int nroOs, string marca, IDbTransaction transaction = null)
        {
            bool encerraOS = true;
            if (!CNPMarcas.VerificaMarca(marca, "TOYO")) {
                return encerraOS;
            }

            if ((int?)ofiParametroModulo.ObterRegistroOfiParametro(empresa, revenda, transaction).EncerraTodoTipoOs == 78)
            {
                return encerraOS;
            }

            // This snapshot is the baseline VerificaMudancaSituacaoTipoOs compares with its own
            // read. The pending-type message is chosen from this baseline, not from the fresh
            // read.
            var servicosTiposDiferentesFechadas = ofiOrdemServicoModulo.RetornaServicosPorOs(empresa, revenda, nroOs, transaction);

            if (VerificaMudancaSituacaoTipoOs(servicosTiposDiferentesFechadas, empresa, revenda, nroOs, transaction))
            {
                // Example: baseline ServicoExterno 0 and ServicoGarantia 1 with a detected change
                // throws the GARANTIA message. A change with no flag equal to 1 falls through and
                // returns true.
                if (servicosTiposDiferentesFechadas.ServicoExterno == 1)
                {
                    throw new BeltaroException("Há ainda lançamentos do tipo de O.S EXTERNA pendentes de encerramento. \nFavor verificar os lançamentos da aba EXTERNA para realizar o encerramento total da O.S.", null, 412);
                }
                else if (servicosTiposDiferentesFechadas.ServicoGarantia == 1)
                {
                    throw new BeltaroException("Há ainda lançamentos do tipo de O.S GARANTIA pendentes de encerramento. \nFavor verificar os lançamentos da aba GARANTIA para realizar o encerramento total da O.S.", null, 412);
                }
                else if (servicosTiposDiferentesFechadas.ServicoInterno == 1)
                {
                    throw new BeltaroException("Há ainda lançamentos do tipo de O.S INTERNO pendentes de encerramento. \nFavor verificar os lançamentos da aba INTERNO para realizar o encerramento total da O.S.", null, 412);
                }
                else if (servicosTiposDiferentesFechadas.ServicoRevisao == 1)
                {
                    throw new BeltaroException("Há ainda lançamentos do tipo de O.S REVISÃO pendentes de encerramento. \nFavor verificar os lançamentos da aba REVISÃO para realizar o encerramento total da O.S.", null, 412);
                }
            }
            return encerraOS;
        }

        /// <summary>
        /// Reads the per-type service flags again within the given transaction. It reports true
        /// when any of the four (external, warranty, internal, revision) differs from the snapshot
        /// passed in. The checks stop at the first difference, but the result is the same whichever
        /// one differs.
        /// </summary>
        private bool VerificaMudancaSituacaoTipoOs(OfiOrdemServicoSolicitacaoAux request, int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            bool ret = false;
            //Realiza uma nova verificação das situações das tabs após modificações 
            //no banco efetuadas na finalização da OS
            var servicosTiposDiferentesFechadasNovo = ofiOrdemServicoModulo.RetornaServicosPorOs(empresa, revenda, nroOs, transaction);

            if (request.ServicoExterno != servicosTiposDiferentesFechadasNovo.ServicoExterno)
            {
                ret = true;
            }
            else if (request.ServicoGarantia != servicosTiposDiferentesFechadasNovo.ServicoGarantia)
            {
                ret = true;
            }
            else if (request.ServicoInterno != servicosTiposDiferentesFechadasNovo.ServicoInterno)
            {
                ret = true;
            }
            else if (request.ServicoRevisao != servicosTiposDiferentesFechadasNovo.ServicoRevisao)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Runs the complete closing of the OS through ProcessaFechamentoOsModulo, which shares
        /// this module's DbContext and the caller's transaction. It then applies the closing values
        /// to services and parts. When project P639 is active for the revenda's brand, it also
        /// builds the third-party item return.
        /// </summary>
        private ImprimeOsResponseAux ImprimeOs(ImprimeOsRequest request, IDbTransaction transaction = null)
        {
            ImprimeOsResponseAux noteResponse = new ImprimeOsResponseAux();
            GerProjetosModulo gerProjetosModulo = new GerProjetosModulo(null);
            ProcessaFechamentoOsModulo FechamentoOSModulo = new ProcessaFechamentoOsModulo(DbContext);

            try
            {
                ProcessaFechamentoOsRequest processaFechamentoRequest = new ProcessaFechamentoOsRequest
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    Contato = request.Contato,
                    Usuario = request.Usuario,
                    TipoServicoOs = request.TipoServicoOs,
                    TipoOs = request.TipoOs,
                    ClienteNf = request.CodigoCliente
                };

                // The transaction is cast to DbTransaction, so a non-null IDbTransaction of
                // another kind makes this cast throw InvalidCastException, which the catch below
                // wraps.
                FechamentoOSModulo.ProcessaFechamentoOS(processaFechamentoRequest, false, (DbTransaction)transaction);

                noteResponse.ResultadoOs = false;

                // Runs after ProcessaFechamentoOS, inside the same transaction.
                AlteracoesImprimeOs(request, transaction);

                string revendaMarca = gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda, transaction);

                if (gerProjetosModulo.ProjetoAtivoGerProjetos(new GerProjetosModel
                {
                    Projeto = "P639",
                    Descricao = "ProjetoGarRecallAtivo",
                    Marca = revendaMarca,
                    TipoMarca = 'P'
                }, transaction))
                {
                    // The return invoice is built only when UtilizaGarRecall equals 83 and the
                    // request carries DevolucaoItemTerceiro. Its fields, including Empresa,
                    // Revenda and NroOs, come from that nested object, not from the outer request.
                    if ((int?)ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda
                    }, transaction).UtilizaGarRecall == 83 && request.DevolucaoItemTerceiro != null)
                    {
                        var devMontaNfDevolucaoTerceiro = MontaNfDescLivreDevolucaoItensTerceirosOs(new MontaNfDescLivreDevolucaoItensTerceirosOsRequest
                        {
                            Empresa = request.DevolucaoItemTerceiro.Empresa,
                            Revenda = request.DevolucaoItemTerceiro.Revenda,
                            NroOs = request.DevolucaoItemTerceiro.NroOs,
                            Usuario = request.DevolucaoItemTerceiro.Usuario,
                            Contato = request.DevolucaoItemTerceiro.Contato,
                            TipoServicoOs = request.DevolucaoItemTerceiro.TipoServicoOs,
                            TransacaoNf = request.DevolucaoItemTerceiro.TransacaoNf,
                            DevItemTerceiroTransacao = request.DevolucaoItemTerceiro.DevItemTerceiroTransacao,
                            DevItemTerceiroCondicao = request.DevolucaoItemTerceiro.DevItemTerceiroCondicao,
                            DevItemTerceiroClienteEmissao = request.DevolucaoItemTerceiro.DevItemTerceiroClienteEmissao,
                            DevItemTerceiroClienteFaturamento = request.DevolucaoItemTerceiro.DevItemTerceiroClienteFaturamento,
                            ImpNotaSeparada = request.DevolucaoItemTerceiro.ImpNotaSeparada,
                            ValPisServicos = request.DevolucaoItemTerceiro.ValPisServicos,
                            ValCofinsServicos = request.DevolucaoItemTerceiro.ValCofinsServicos,
                            ValCsllServicos = request.DevolucaoItemTerceiro.ValCsllServicos,
                            ValPisPecas = request.DevolucaoItemTerceiro.ValPisPecas,
                            ValCofinsPecas = request.DevolucaoItemTerceiro.ValCofinsPecas,
                            ValCsllPecas = request.DevolucaoItemTerceiro.ValCsllPecas,
                            TotalIssRetido = request.DevolucaoItemTerceiro.TotalIssRetido,
                            CalculaIssQnRetidoFm = request.DevolucaoItemTerceiro.CalculaIssQnRetidoFm,
                            IcmsDesoneradoDescontadoNota = request.DevolucaoItemTerceiro.IcmsDesoneradoDescontadoNota,
                            NroDias = request.DevolucaoItemTerceiro.NroDias
                        }, transaction);

                        // A null result removes nothing. Otherwise the FatFrenteCaixa record for
                        // ContatoResultante is deleted using the outer request's Empresa and
                        // Revenda.
                        if (devMontaNfDevolucaoTerceiro != null)
                        {
                            fatFrenteCaixaModulo.ExcluiRegistroFatFrenteCaixa(request.Empresa, request.Revenda, devMontaNfDevolucaoTerceiro.ContatoResultante, null, "X", false, transaction);
                        }
                    }
                }
                return noteResponse;
            }
            catch (Exception ex)
            {
                // Wraps any failure; when called from BotaoImprimeOs, the wrapped exception is
                // wrapped again by that method's catch.
                throw new BeltaroException(ex, "Erro ao gerar Nota Fiscal", ex.ToString(), new StackTrace(true), 412);
            }
        }

        /// <summary>
        /// Returns true when the paying-source modal must open. It is false only when
        /// RevendaMontadora is not 83 and TestaAbreFontePagadora found a source for this OS type.
        /// For RevendaMontadora 83 it is always true, though the lookup still runs first.
        /// </summary>
        private bool AtualizaFontePagadora(int empresa, int revenda, int nroOs, string tipoOs)
        {
            var retornoTestaTroca = TestaAbreFontePagadora(empresa, revenda, nroOs, tipoOs);
            if ((int?)gerRevendaModulo.ObterGerRevenda(empresa, revenda).RevendaMontadora != 83 && (!retornoTestaTroca.AbreAba))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up the paying source already recorded for the OS type. The defaults, AbreAba true
        /// and FontePagadora null, come back unchanged in four cases: UsaApiAutoService returns
        /// "N", no record exists, tipoOs is not E, I, G or R, or the matching field is null.
        /// Example: tipoOs "G" with FontePagadoraGar 5 gives AbreAba false and FontePagadora 5.
        /// </summary>
        private TestaAbreFontePagadoraResponse TestaAbreFontePagadora(int empresa, int revenda, int nroOs, string tipoOs)
        {
            TestaAbreFontePagadoraResponse response = new TestaAbreFontePagadoraResponse();
            response.AbreAba = true;
            response.FontePagadora = null;
            var vwbParametroModulo = new VwbParametroModulo();
            if (vwbParametroModulo.UsaApiAutoService(empresa, revenda) == "N"){
                return response;
            }

            var fontePagadora = ofiOrdemServicoModulo.ObterFontePagadoraAutoService(empresa, revenda, nroOs);
            if (fontePagadora != null)
            {

                // The four checks are independent, but tipoOs can equal only one letter, so at
                // most one of them applies.
                if (tipoOs == "E" && fontePagadora.FontePagadoraExt != null)
                {
                    response.AbreAba = false;
                    response.FontePagadora = (int)fontePagadora.FontePagadoraExt;
                }

                if (tipoOs == "I" && fontePagadora.FontePagadoraInt != null)
                {
                    response.AbreAba = false;
                    response.FontePagadora = (int)fontePagadora.FontePagadoraInt;
                }

                if (tipoOs == "G" && fontePagadora.FontePagadoraGar != null)
                {
                    response.AbreAba = false;
                    response.FontePagadora = (int)fontePagadora.FontePagadoraGar;
                }

                if (tipoOs == "R" && fontePagadora.FontePagadoraRev != null)
                {
                    response.AbreAba = false;
                    response.FontePagadora = (int)fontePagadora.FontePagadoraRev;
                }
            }

            return response;
        }

        /// <summary>
        /// Writes closing values to the OS services and parts unless ApontarServicoQtdZerada is not
        /// 83 and the OS still has a service not executed. With the parameter at 83, both updates
        /// always run. Example: a parameter other than 83 and one unexecuted service skip both
        /// updates.
        /// </summary>
        private void AlteracoesImprimeOs(ImprimeOsRequest request, IDbTransaction transaction = null)
        {
            bool ApontarSrvNaoExec = true;
            if ((int?)(ofiParametroModulo.ObterRegistroOfiParametro(request.Empresa, request.Revenda).ApontarServicoQtdZerada) != 83
                && ofiServicoModulo.PossuiServicoNaoExecutado(request.Empresa, request.Revenda, request.NroOs))
            {
                ApontarSrvNaoExec = false;
            }

            if (ApontarSrvNaoExec)
            {
                // Services are updated first, then parts, both for the same OS key and
                // transaction.
                ofiServicoOSModulo.AlteraOfiServicoOsValoresFechamentoOs(request.Empresa, request.Revenda, request.NroOs, transaction);
                ofiPecaOSModulo.AlteraOfiServicoOsValoresFechamentoOs(request.Empresa, request.Revenda, request.NroOs, transaction);
            }
        }

        /// <summary>
        /// Throws when the transaction code is a storage invoice, valorFloat is above zero and the
        /// OS has stock items. The default valorFloat of 0, or a zero stock total, lets it pass.
        /// </summary>
        private void ValidaItensSemNotaArmazenagem(int empresa, int revenda, int nroOs, string codigoTransacao, double valorFloat = 0, IDbTransaction transaction = null)
        {
            if (fatTipoTransacaoModulo.ValidaEhNfArmazem(codigoTransacao, transaction) && valorFloat > 0 && ofiPecaOSModulo.RetornaTotalItemEstoque(empresa, revenda, nroOs, transaction) > 0)
            {
                throw new BeltaroException("Itens sem Nota de Armazenagem informada.", null, 412);
            }
        }

        /// <summary>
        /// When bloqOsSemDevFerr is false the tool lookup is skipped entirely. The lookup uses only
        /// the OS number, and a null or empty result means no pending tool.
        /// </summary>
        private void ValidaFerramentaRequisitadas(bool bloqOsSemDevFerr, int nroOs, IDbTransaction transaction = null)
        {
            var ofiMovimentoFerramentaModulo = new OfiMovimentoFerramentaModulo();
            if (bloqOsSemDevFerr && !string.IsNullOrEmpty(ofiMovimentoFerramentaModulo.ObtemFerramentaPorOs(nroOs, transaction)))
            {
                throw new BeltaroException(@"As ferramentas requisitadas não foram desenvolvidas.
                                          Faça a devolução no menu Oficina > Controle de Ferramentas > Requisição / Devolução e tente novamente.", null, 412);
            }
        }

        /// <summary>
        /// Returns true when the Drabetix revision modal must be shown. That requires the brand
        /// check to pass, UtilizaRimDrabetix to be "S", no revision code saved on the OS, requests
        /// for this contact and service type, and no CodigoRevisaoRimDrabetix in the request. When
        /// the code is present it is saved to the OS and false is returned, letting BotaoImprimeOs
        /// go on.
        /// </summary>
        private bool ValidaModalDrabetix(BotaoImprimeOsRequest request, string marca, IDbTransaction transaction = null)
        {
            var nisParametroModulo = new NisParametroModulo();
            bool result = false;
            // The conditions are joined with &&, so the saved-revision lookup runs only when the
            // brand and parameter checks hold.
            if (CNPMarcas.VerificaMarca(marca, "NISS") && nisParametroModulo.UtilizaRimDrabetix(request.Empresa, request.Revenda, transaction) == "S"
                && string.IsNullOrEmpty(ofiOrdemServicoModulo.RetornaRevisaoRimDrabetixOs(request.Empresa, request.Revenda, request.NroOs, transaction)))
            {
                // The OS service type is turned into text before the lookup. The modal is
                // considered only when Drabetix requests exist for that contact and type.
                if (!string.IsNullOrEmpty(request.TipoServicoOs.ToString()))
                {
                    if (ofiSolicitacaoModulo.RetornaTotalOfiSolicitacaoDrabetix(request.Empresa, request.Revenda, request.Contato, request.TipoServicoOs.ToString(), transaction) > 0)
                    {
                        if (string.IsNullOrEmpty(request.CodigoRevisaoRimDrabetix))
                        {
                            result = true;
                        }
                        else
                        {
                            ofiOrdemServicoModulo.AtualizaRevisaoRimDrabetixOs(request.Empresa, request.Revenda, request.NroOs, request.CodigoRevisaoRimDrabetix, transaction);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false only when the revenda's brand passes the check, the new agenda is in use,
        /// and the OS exists with Kilometragem 0. A missing OS, another brand or the agenda being
        /// off all return true.
        /// </summary>
        public bool ValidaKilometragem(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            if (CNPMarcas.VerificaMarca(gerRevendaModulo.ObterGerRevenda(empresa, revenda, transaction).Marca, "FORD"))
            {
                ForParametroModulo forParametroModulo = new ForParametroModulo();
                bool isNaf = forParametroModulo.UtilizaNovaAgenda(empresa, revenda, transaction);
                OfiOrdemServicoModulo ordemServicoModulo = new OfiOrdemServicoModulo();
                var ordemServico = ordemServicoModulo.ObterOrdemServicoSimplificado(empresa, revenda, nroOs, transaction);

                if (isNaf && ordemServico != null)
                    if (ordemServico.Kilometragem == 0)
                        return false;
            }

            return true;
        }
    }
}
