/*
 * Implements service-order operations for the workshop: a tool lookup for a commission modal, the
 * guarded reopening of an internal order, removal of the entry-invoice records tied to a vehicle's
 * aggregate/disaggregate entry, and the full deletion of a service order. ExcluirOS validates the
 * order in sequence and asks for confirmation by throwing a status-208 exception that carries a
 * yes/no dialog. On the confirmed call it works inside a transaction, either the caller's or one
 * it opens on DbContext and commits or rolls back itself. Under that transaction it returns parts,
 * then ProcessaExclusaoOS deletes dependent rows before the order row itself, ending with
 * ExclusaoItemOs for multi-taxation balances. Modules such as ofiOrdemServicoModulo,
 * ofiPecaOSModulo and DbContext are class members shared across this partial class.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Contabilidade.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using NPOI.SS.Formula.Functions;
using Renci.SshNet.Compression;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Application.Oficina.Modulo;

public partial class OrdemServicoModulo : IOrdemServicoModulo
{
    /// <summary>
    /// Rejects a zero Empresa or Revenda with status 412, then requires the order number to
    /// resolve, then fills the list from one of two sources chosen by TipoOperacao; a null source
    /// yields an empty list, never null.
    /// </summary>
    public List<BuscaFerramentaComissaoFIModalResponseModel> BuscaFerramentaComissaoFI(BuscaFerramentaComissaoFIRequestModel pFiltro)
    {
        if (pFiltro.Empresa == 0)
            throw new BeltaroException("Nenhuma empresa informada!", null, 412);

        if (pFiltro.Revenda == 0)
            throw new BeltaroException("Nenhuma revenda informada!", null, 412);

        // The resolved number is only compared with zero; neither lookup below filters by this
        // order, only by company, dealership and the tool or mechanic filters.
        var os = ofiOrdemServicoModulo.ObtemNumeroOS(new ObtemNumeroOSRequestModel { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, NrOS = pFiltro.NumeroOS });

        if (os == 0)
            throw new BeltaroException("Ordem de Serviço não encontrada.", null, 412);

        List<BuscaFerramentaComissaoFIModalResponseModel> lResponse = new List<BuscaFerramentaComissaoFIModalResponseModel>();
        // Exact, case-sensitive match: "S" reads the dealership's tool register, while any other
        // value, including null or "s", reads tool movements filtered by mechanic.
        if (pFiltro.TipoOperacao == "S")
        {
            var lista = ofiFerramentaModulo
                .GetFerramentaByEmpresaRevenda(new GetFerramentaByEmpresaRevendaRequestModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    DesFerramenta = pFiltro.DesFerramenta,
                    Ferramenta = pFiltro.Ferramenta
                });

            if (lista != null)
            {
                lResponse = new List<BuscaFerramentaComissaoFIModalResponseModel>();
                foreach (var item in lista)
                {
                    lResponse.Add(new BuscaFerramentaComissaoFIModalResponseModel
                    {
                        DesFerramenta = item.DesFerramenta,
                        Ferramenta = item.Ferramenta,
                        Qtd = item.Qtd,
                        QtdAlocada = item.QtdAlocada,
                        QtdReal = item.QtdReal
                    });
                }
            }
        }
        else
        {
            var lista = ofiMovimentoFerramentaModulo
             .GetMovimentoFerramenta(new GetMovimentoFerramentaRequestModel
             {
                 Empresa = pFiltro.Empresa,
                 Revenda = pFiltro.Revenda,
                 Ferramenta = pFiltro.Ferramenta,
                 DesFerramenta = pFiltro.DesFerramenta,
                 Mecanico = pFiltro.Mecanico
             });

            if (lista != null)
            {
                foreach (var item in lista)
                {
                    // Movement rows only carry a quantity, so QtdAlocada and QtdReal keep their
                    // default values in this branch.
                    lResponse.Add(new BuscaFerramentaComissaoFIModalResponseModel
                    {
                        DesFerramenta = item.DesFerramenta,
                        Ferramenta = item.Ferramenta,
                        Qtd = item.Qtd
                    });
                }
            }
        }

        return lResponse;
    }

    /// <summary>
    /// Runs its checks in a fixed order: PAF-ECF alteration guard, permission 89, internal-service
    /// flag, parameter flag, parts total, then confirmation; the first two guards that fail return
    /// silently or throw 412.
    /// </summary>
    public void AbreOSInterna(int empresa, int revenda, int nroOs, int usuario, int contato, bool perguntaSimNao = false)
    {
        FuncoesGerais funcoesGerais = new FuncoesGerais();
        OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        ListaBotõesTelaManutencaoOrdemServico listaBotoes = new ListaBotõesTelaManutencaoOrdemServico();
        GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        var mensagemAux = "";
        var ofiParParametros = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { Empresa = empresa, Revenda = revenda });
        var ofiOrdemServico = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(empresa, revenda, nroOs);
        // Blocks only when the dealership is both in homologation and uses PAF-ECF and the order
        // cannot be altered; in that case it returns without an exception, and the buttons and
        // message filled by reference are not passed back to the caller.
        if (gerRevendaModulo.Homologacao(empresa, revenda) && gerRevendaModulo.UsaPAFECF(empresa, revenda) && !ofiOrdemServicoModulo.VerificaSePodeAlterarOS(ref listaBotoes, ref mensagemAux, empresa, revenda, nroOs, contato))
            return;

        // The permission check comes before the internal-service test, so a user without function
        // 89 gets an exception even for an order that would otherwise return silently.
        if (!funcoesGerais.PermissaoFuncao(usuario, 89))
            throw new BeltaroException("Usuário não possui permissão para executar a função.", null, 412);

        // Only an order whose ServicoInterno equals 9 continues; any other value ends the call
        // with no error.
        if (ofiOrdemServico.ServicoInterno != 9)
            return;

        if (ofiParParametros.ServicoInterno == 'S')
            throw new BeltaroException("A nota fiscal foi emitida. Efetue o cancelamento.", null, 412);

        var totalPecas = ofiPecaOSModulo.RetornaTotalQuantidadeTipoOSI(empresa, revenda, nroOs);
        if (totalPecas > 0)
            throw new BeltaroException("OS interna possui peças. Efetue o cancelamento da nota fiscal.", null, 412);

        // Two-call protocol: without perguntaSimNao the caller receives status 208 with the dialog
        // and must call again passing true.
        if (!perguntaSimNao)
        {
            var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma abertura da O.S. Interna ?");
            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
        }

        throw new BeltaroException("Botão de Reabre OS Interna está em desenvolvimento.", null, 412);
    }

    /// <summary>
    /// Returns true when no aggregate/disaggregate record exists for the vehicle and order;
    /// otherwise runs five deletions, each in its own try/catch, so a failure does not stop later
    /// steps and only turns the result to false, with the exception itself swallowed.
    /// </summary>
    public bool ExcluiNFEntradaDesagrega(int empresa, int revenda, int nroOS, string veiculo, IDbTransaction transaction = null)
    {
        VeiVeiculoRegistroPecasModulo veiVeiculoRegistroPecasModulo = new VeiVeiculoRegistroPecasModulo();
        OfiFormaPagamentoModulo ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo();
        FatOperacaoCondicaoModulo fatOperacaoCondicaoModulo = new FatOperacaoCondicaoModulo();
        FatMovimentoItemModulo fatMovimentoItemModulo = new FatMovimentoItemModulo();
        FatMovimentoCapaModulo fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
        bool exclusaoEfetiva = true;

        // The lookup uses the company, vehicle and order only; the deletions below take Empresa
        // and Revenda from the found record, so the revenda argument does not affect which rows
        // are removed.
        OfiAgregaDesagregaAux ofiAgregaDesagrega = veiVeiculoRegistroPecasModulo.ObtemAgregaDesagregaFiltradoOS(empresa, veiculo, nroOS, transaction);

        //Exclui formas de pagto da condição
        if (ofiAgregaDesagrega != null)
        {
            try
            {
                ofiFormaPagamentoModulo.DeletaFormaPagamentoCondicaoNF(ofiAgregaDesagrega.Empresa, ofiAgregaDesagrega.Revenda, ofiAgregaDesagrega.ContatoNFEntrada, ofiAgregaDesagrega.CondicaoNFDesagrega, transaction);
            }
            catch
            {
                exclusaoEfetiva = false;
            }
            //Exclui operacao condição
            try
            {
                fatOperacaoCondicaoModulo.DeletaFatOperacaoModulo(ofiAgregaDesagrega.Empresa, ofiAgregaDesagrega.Revenda, ofiAgregaDesagrega.FatOperacao, ofiAgregaDesagrega.CondicaoNFDesagrega, transaction);
            }
            catch { exclusaoEfetiva = false; }
            //Exclui item nf
            try
            {
                // Invoice items are deleted before the invoice header, and the aggregate record is
                // deleted last, after the invoice it points to.
                fatMovimentoItemModulo.DeletaFatMovimentoItem(ofiAgregaDesagrega.Empresa, ofiAgregaDesagrega.Revenda, ofiAgregaDesagrega.NumeroNotaFiscal, ofiAgregaDesagrega.SerieNotaFiscal, ofiAgregaDesagrega.TipoTransacao, transaction);
            }
            catch { exclusaoEfetiva = false; }
            //Exclui capa nf
            try
            {
                fatMovimentoCapaModulo.DeletaFatMovimentoCapa(ofiAgregaDesagrega.Empresa, ofiAgregaDesagrega.Revenda, ofiAgregaDesagrega.NumeroNotaFiscal, ofiAgregaDesagrega.SerieNotaFiscal, ofiAgregaDesagrega.TipoTransacao, transaction);
            }
            catch { exclusaoEfetiva = false; }
            //Exclui agrega
            try
            {
                veiVeiculoRegistroPecasModulo.DeletaVeiculoRegistroPecas(ofiAgregaDesagrega.Empresa, veiculo, nroOS, transaction);
            }
            catch { exclusaoEfetiva = false; }
        }
        return exclusaoEfetiva;
    }

    /// <summary>
    /// Returns null outside PAF-ECF homologation; in homologation it returns the response with the
    /// message and buttons, early when alteration is refused.
    /// </summary>
    public RespostaLCTO ExcluirOS(OfiOrdemServicoExclusaoModel request, DbTransaction dbTransaction = null)
    {

        string marcaRevenda = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);

        var ordemDeServicoComSolicitacao = ofiOrdemServicoModulo.ObterOrdemServico(request.Empresa, request.Revenda, request.NroOS);
        if (ordemDeServicoComSolicitacao == null)
            throw new BeltaroException("Ordem de Serviço não encontrada.", null, 412);

        RespostaLCTO response = null;
        if (gerRevendaModulo.Homologacao(request.Empresa, request.Revenda) && gerRevendaModulo.UsaPAFECF(request.Empresa, request.Revenda))
        {
            response = new RespostaLCTO();
            // The button list must be initialised before VerificaSePodeAlterarOS, which receives
            // and may rewrite it by reference.
            response.ListaBotoes = ofiOrdemServicoModulo.InicializaListaBotõesTelaManutencaoOrdemServico(response.ListaBotoes);

            var mensagemAux = "";
            mensagemAux = response.MensagemCliente;
            var listaBotoesAux = response.ListaBotoes;
            if (!ofiOrdemServicoModulo.VerificaSePodeAlterarOS(ref listaBotoesAux, ref mensagemAux, request.Empresa, request.Revenda, request.NroOS, (int)ordemDeServicoComSolicitacao.Contato))
            {
                response.MensagemCliente = mensagemAux;
                response.ListaBotoes = listaBotoesAux;
                return response;
            }
            response.MensagemCliente = mensagemAux;
            response.ListaBotoes = listaBotoesAux;
        }

        // An overdue order is blocked before any other rule; the message names function 382 as the
        // way to authorise unblocking.
        if (ofiOrdemServicoModulo.OsVencida(request.Empresa, request.Revenda, request.NroOS, dbTransaction))
            throw new BeltaroException("A ordem de serviço está vencida." +
                "\r\n\r\nAutorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante]." +
                "\r\n\r\nÉ necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].", null, 412);


        // Situation 'T' services block deletion here; situation 'E' services are checked
        // separately further down with a different message.
        if (ofiServicoOSModulo.ObterListOfiServicoOsPorSituacao(request.Empresa, request.Revenda, request.NroOS, 'T', dbTransaction).Count > 0)
            throw new BeltaroException("Ordem de Serviço possui serviços lançados, não é possível excluir", null, 412);

        // Blocks when any of the four service flags exceeds 1, or, for a Scania dealership, when
        // the PMS flag is 8 or 9; for example ServicoExterno = 2 blocks even with all other flags
        // at 0 or 1.
        if (!(ordemDeServicoComSolicitacao.ServicoInterno <= 1 &&
            ordemDeServicoComSolicitacao.ServicoExterno <= 1 &&
            ordemDeServicoComSolicitacao.ServicoGarantia <= 1 &&
            ordemDeServicoComSolicitacao.ServicoRevisao <= 1) ||
            (Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "SCA") &&
            (ordemDeServicoComSolicitacao.ServicoPmsScania == 8 ||
             ordemDeServicoComSolicitacao.ServicoPmsScania == 9)))
        {
            throw new BeltaroException("Ordem de Serviço enviada para o frente de caixa", null, 412);
        }

        // For Scania only, PMS flag 7 together with an existing RR record blocks deletion.
        if (Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "SCA") &&
            scaDadosGarantiaModulo.PossuiRR(request.Empresa, request.Revenda, request.NroOS) &&
            ordemDeServicoComSolicitacao.ServicoPmsScania == 7)
        {
            throw new BeltaroException("Ordem de Serviço possui RR, não é possível excluir", null, 412);
        }

        // Situations 0 through 6 pass; 7 and above are refused.
        if (ordemDeServicoComSolicitacao.SituacaoOS > 6)
            throw new BeltaroException("Situação da O.S. não permite exclusão.", null, 412);

        if (!funcoesGerais.PermissaoFuncao(request.Usuario, 12))
            throw new BeltaroException("Usuário não possui permissão para executar a função.", "", null, 412);

        // A zero romaneio form for the user stops deletion, since item returns later need that
        // form.
        if (gerUsuarioModulo.ObterRomaneioPecas(request.Empresa, request.Revenda, request.Usuario) == 0)
            throw new BeltaroException("[Erro 2038] Usuário não possui formulário de romaneio de peças padrão.", null, 412);

        if (ofiServicoOSModulo.ObterListOfiServicoOsPorSituacao(request.Empresa, request.Revenda, request.NroOS, 'E', dbTransaction).Count > 0)
            throw new BeltaroException("Existe um serviço em andamento. Está Ordem de Serviço não pode ser excluída", null, 412);

        // Items of launch type 2 are read before confirmation and reused after it; deletion is
        // blocked only when both lists are non-empty.
        var listaItensDev = ofiPecaOSModulo.ObterListaItensPorTipoLancamento(request.Empresa, request.Revenda, request.NroOS, 2, dbTransaction);
        var listaQtdePorItem = ofiPecaOSModulo.ObterListaQtdePorItem(request.Empresa, request.Revenda, request.NroOS, dbTransaction);

        // Se a OS possui devolução bloqueia a exclusão
        if (listaItensDev.Count > 0 && listaQtdePorItem.Count > 0)
            throw new BeltaroException("A O.S. já possui devoluções. A devolução das peças restantes deve ser realizada manualmente", null, 412);

        var ListaOSAConsiderar = pecRomaneioModulo.ObterItensPorOS(request.Empresa, request.Revenda, request.NroOS, dbTransaction);

        if (ListaOSAConsiderar.Count > 0)
            throw new BeltaroException("OS possui requisição/devolução de item, impossível excluir.", null, 412);

        // First call without ConfirmaExclusao throws status 208 with a yes/no dialog; every check
        // above runs again on the confirming call.
        if (string.IsNullOrEmpty(request.ConfirmaExclusao))
        {
            var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma exclusão da O.S.?");
            throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
        }
        // Ownership rule: only a transaction opened here is committed or rolled back here; a
        // transaction passed in is left for the caller to finish.
        var isTransactionInternal = false;
        if (dbTransaction == null)
        {
            dbTransaction = DbContext.BeginTrasaction();
            isTransactionInternal = true;
        }

        try
        {
            var devolucaoItens = true;
            // Automatic return of parts runs only when there are no type-2 items; otherwise
            // devolucaoItens stays true and deletion proceeds directly.
            if (listaItensDev.Count == 0)
            {
                var listaOSPecaConPeca = ofiOrdemServicoModulo.ObterConPecaOs(request.Empresa, request.Revenda, request.NroOS, dbTransaction);
                devolucaoItens = funcoesGeraisOficinaModulo.DevolucaoItens(
                    request.Empresa, request.Revenda, request.Usuario, ordemDeServicoComSolicitacao.Contato, request.NroOS, 0, 0, listaOSPecaConPeca,
                    out bool achouParametro, out string connectionString, out string dependenciaModulos, out double pretoXProxTransOS,
                    new PecParametrosDMSModulo(), new OrdemServicoModulo(), new Pecas.Modulo.ConfiguraRomaneioModulo(), dbTransaction);
            }
            // If DevolucaoItens returns false the order rows are kept, but the after-sales contact
            // is still closed and the transaction is still committed.
            if (devolucaoItens)
            {
                ProcessaExclusaoOS(request.Empresa, request.Revenda, request.NroOS, (int)ordemDeServicoComSolicitacao.Contato, dbTransaction);
            }

            // Runs whether or not the order rows were deleted, closing the after-sales contact
            // with -1 as its fourth argument.
            this.gravaContatoPosVenda.FechaContatoPosVenda(request.Empresa, request.Revenda, (int)ordemDeServicoComSolicitacao.Contato, -1, dbTransaction);

            if (isTransactionInternal)
            {
                DbContext.CommitTransaction();
            }
        }
        catch (Exception ex)
        {
            // Se for uma chamada de transação interna o rollback é interno também
            if (isTransactionInternal)
            {
                DbContext.RollbackTransaction();
            }

            // Every exception, including a BeltaroException with another status, is rethrown as
            // status 412 carrying only the message.
            throw new BeltaroException(ex.Message, null, 412);
        }

        return response;
    }

    /// <summary>
    /// Deletes children before the order row: accessories, pending parts, workshop scheduling,
    /// parts, services, then marks the budget situation 8 and closes the contact before removing
    /// logs, movement records, prints and payment forms.
    /// </summary>
    public void ProcessaExclusaoOS(int empresa, int revenda, int nroOs, long contato, DbTransaction dbTransaction = null)
    {
        // The brand here is compared with "SCA" by plain equality, whereas ExcluirOS tests it with
        // CNPMarcas.VerificaMarca.
        var marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;
        var ofiAcessorioVeiculoOsModulo = new OfiAcessorioVeiculoOSModulo(DbContext);
        var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
        var ofiOrcamentoModulo = new OfiOrcamentoModulo(DbContext);
        var gerLogLancamentoModulo = new GerLogLancamentoModulo(DbContext);
        var ofiFichaMovimentoModulo = new OfiFichaMovimentoModulo(DbContext);
        var ofiImpressoesOsModulo = new OfiImpressoesOsModulo(DbContext);
        var ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo(DbContext);
        var ofiPecaOrcamentoModulo = new OfiPecaOrcamentoModulo(DbContext);

        ofiAcessorioVeiculoOsModulo.ExcluirPorOs(empresa, revenda, nroOs, dbTransaction);
        this.ofiPecaPendenteModulo.ExcluirPorContato(empresa, revenda, contato, dbTransaction);
        // Scheduling is deleted twice, once keyed by contact and once by order number, so rows
        // stored under either key are removed.
        ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(empresa, revenda, contato, dbTransaction);
        ofiProgramacaoOficinaModulo.ExcluirOfiProgramacaoOficina(empresa, revenda, nroOs, dbTransaction);
        this.ofiPecaOSModulo.ExcluirPorOs(empresa, revenda, nroOs, dbTransaction);
        this.ofiServicoOSModulo.ExcluirPorOs(empresa, revenda, nroOs, dbTransaction);
        ofiOrcamentoModulo.AlterarSituacaoOrcamento(empresa, revenda, nroOs, 8, dbTransaction);
        this.cacContatoModulo.FecharContato(empresa, revenda, contato, true, dbTransaction);
        gerLogLancamentoModulo.ExcluirPorContato(empresa, revenda, contato, dbTransaction);
        ofiFichaMovimentoModulo.ExcluirPorOs(empresa, revenda, nroOs, dbTransaction);
        ofiImpressoesOsModulo.ExcluirPorOs(empresa, revenda, nroOs, dbTransaction);
        ofiFormaPagamentoOsModulo.ExcluirPorOs(empresa, revenda, nroOs, dbTransaction);
        if (marcaRevenda == "SCA")
        {
            this.scaOrdemServicoMotoristaService.ExcluiRegistroScaOrdemServicoMotorista(empresa, revenda, contato, dbTransaction);
        }
        // The order row goes only after every dependent row above; the attendance update and item
        // cleanup that follow are keyed by contact, not by order number.
        ofiOrdemServicoModulo.ExcluirOfiOrdemServico(empresa, revenda, nroOs, dbTransaction);
        // Attendance is set to situation 8, the same code used for the budget above, with the
        // contact passed as a string.
        ofiAtendimentoModulo.AlteraSituacao(empresa, revenda, 8, contato.ToString(), dbTransaction);
        // Passes 0 for both solicitation and launch, so nroSolicitacao.Value below is 0 in this
        // path.
        ExclusaoItemOs(empresa, revenda, contato, 0, 0, dbTransaction);
        ofiPecaOrcamentoModulo.AtualizaPecasRejeitadas(empresa, revenda, contato, dbTransaction);
    }

    /// <summary>
    /// Acts only when the dealership parameter PECA_MAIS_DE_UMA_TRIBUTACAO is on; for each
    /// multi-tax row it adds the row's quantity back to the entry-invoice two-tax balance, then
    /// deletes the multi-tax rows.
    /// </summary>
    public void ExclusaoItemOs(int empresa, int revenda, long contato, int? nroSolicitacao, int? nroLancamento, DbTransaction transaction = null)
    {
        var utilizaTributacoesMultiplas = pecParametroModulo.ObterParametro(empresa, revenda, "PECA_MAIS_DE_UMA_TRIBUTACAO");
        // Exclui tributações múltiplas
        if (utilizaTributacoesMultiplas)
        {
            var ofiPecaOsMaistribBusiness = new OfiPecaOSMaistribModulo(DbContext);
            var dados = this.ofiPecaOSModulo.BuscaOfiPecaOsMaisTribItem(empresa, revenda, contato, nroSolicitacao, nroLancamento, transaction);
            foreach (var item in dados)
            {
                // The balance row is identified by the entry-invoice fields with the E suffix; the
                // tax and quantity fields are zero and both timestamps are set to the current
                // time.
                var pecPecaDuasTributacoesModel = new PecPecaDuasTributacoesModel()
                {
                    Empresa = item.EmpresaNotaFiscalE,
                    Revenda = item.RevendaNotaFiscalE,
                    NumeroNotaFiscal = item.NumeroNotaFiscalE,
                    SerieNotaFiscal = item.SerieNotaFiscalE,
                    TipoTransacao = item.TipoTransacaoE,
                    Contador = item.ContadorE,
                    OrdemItemNf = item.OrdemItemNfE,
                    DataHoraEntradaSaida = DateTime.Now,
                    DataHoraDocumento = DateTime.Now,
                    AliquotaIcms = 0,
                    AliquotaIcmsRetido = 0,
                    CodigoTributacaoItem = 0,
                    CodigoFiscalOperacao = 0,
                    QuantidadeNota = 0,
                    QuantidadeSaldo = 0,
                    ItemEstoque = item.ItemEstoque
                };
                // Adds item.Quantidade to the balance; for example a row of 3 units raises that
                // invoice line's balance by 3.
                this.pecPecaDuasTributacoes.SomaQuantidadePecPecaDuasTributacoes(pecPecaDuasTributacoesModel, item.Quantidade, transaction);
                // nroSolicitacao must be non-null whenever a row exists, or .Value throws
                // InvalidOperationException; the delete uses the same contact, solicitation and
                // launch keys on every iteration.
                ofiPecaOsMaistribBusiness.DeletaOfiPecaOsMaisTrib(empresa, revenda, contato, nroSolicitacao.Value, nroLancamento, transaction);
            }
        }
    }
}
