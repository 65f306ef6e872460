/*
 * Moves selected part lines from one open service order to another open order of the same vehicle,
 * inside one transaction, after approval checks. The expected call order is AbreTelaSecionaItens
 * to list the movable parts with a pending-approval flag, then ValidaItensSelecionados to check
 * the user's choice and list destination orders. TransferirFinal comes last and runs ValidarInfos
 * and then TransfereItensOS. ValidarInfos can throw a yes/no confirmation, so TransferirFinal is
 * called again with the answer in PerguntaSolicitarFuncao. TransfereItensOS copies each related
 * table to the destination with fresh launch numbers, relinks rows through maps of old to new
 * numbers, and then deletes the origin rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every method uses the DbContext inherited from BaseModulo. The helper modules built in
    /// TransfereItensOS receive it together with the open transaction object.
    /// </summary>
    public class TransferirItemOsModulo : BaseModulo
    {
        /// <summary>
        /// Builds the selection list for the transfer screen from the parts of the order given by
        /// empresa, revenda, OS number and contato. It throws a 412 error when that order has no
        /// parts at all.
        /// </summary>
        public List<TransferirItemInfo> AbreTelaSecionaItens(AbreTransferirItemOsRequest request)
        {
            var listaPecas = new OfiOrdemServicoModulo()
                            .RetornaOfiPecasOs(request.Empresa, request.Revenda, request.NroOs, request.Contato);
            if (!listaPecas.IsAny())
            {
                throw new BeltaroException("Peças não encontradas!", null, 412);
            }

            //1070163/02 - alteração - retirar do select reservas antigas com quantidade 0
            List<TransferirItemInfo> listaItens = new List<TransferirItemInfo>();
            List<int> lancamentos = new List<int>();
            foreach (var item in listaPecas)
            {
                // A part is offered only when nothing was returned and its quantity is positive; a
                // null returned quantity counts as zero. For example, quantity 2 with null
                // returned is kept, while quantity 2 with 1 returned, or quantity 0, is dropped.
                if (item.QtdDevolvida.GetValueOrDefault(0).IsEqual(0) && item.Quantidade > 0)
                {
                    // The launch numbers kept here are exactly those of listaItens, so the
                    // pending-approval lookup only covers offered parts.
                    lancamentos.Add(item.NroLancamento);
                    listaItens.Add(new TransferirItemInfo(item));
                }
            }

            // Sets Pendente in place on the same item objects that are then returned.
            MarcaAprovPendente(request.Empresa, request.Revenda, request.NroOs, listaItens, lancamentos);

            return listaItens;
        }

        /// <summary>
        /// Checks the items the user marked and finds destination orders. At least one item must
        /// have Sel 'S', none may be flagged Pendente "Sim", and another open order for the same
        /// vehicle must exist.
        /// </summary>
        public ValidaItensSelecionadosResult ValidaItensSelecionados(ValidaItensSelecionadosRequest request)
        {
            var resposta = new ValidaItensSelecionadosResult();

            var itensSelecionados = request.ListaItens.Where(x => x.Sel == 'S');
            if (!itensSelecionados.IsAny())
            {
                throw new BeltaroException("Selecione pelo menos um item para prosseguir. Itens não selecionados.", null, 412);
            }

            // Pendente is read from the request as received and compared with the exact text "Sim"
            // that MarcaAprovPendente sets.
            if (itensSelecionados.Any(x => x.Pendente == "Sim"))
            {
                throw new BeltaroException("Há itens selecionados que já foram enviados para aprovação e estão com aprovação pendente. Aguarde a aprovação ou selecione itens que não foram enviados para aprovação.", null, 412);
            }

            // Lists other orders of the same empresa and revenda whose service visit has the same
            // chassis, excluding the current order and keeping only SITUACAO_OS 0, sorted by order
            // number. Orcamentos is 'Sim' when that order's contato has any budget whose SITUACAO
            // is not 8; ValidarInfos later refuses such a destination.
            var querry = @"SELECT 
                        OS.NRO_OS AS NroOs,
                        OS.CONTATO AS Contato,
                        OS.EMPRESA AS Empresa,
                        OS.REVENDA AS Revenda,
                        CASE
                            WHEN EXISTS (
                                SELECT * 
                                FROM OFI_ORCAMENTO ORC
                                WHERE ORC.EMPRESA = OS.EMPRESA
                                  AND ORC.REVENDA = OS.REVENDA
                                  AND ORC.CONTATO = OS.CONTATO
                                  AND ORC.SITUACAO <> 8
                            ) THEN 'Sim'
                            ELSE 'Não'
                        END AS Orcamentos
                    FROM 
                        OFI_ORDEM_SERVICO OS
                    INNER JOIN 
                        OFI_ATENDIMENTO AT
                        ON OS.EMPRESA = AT.EMPRESA
                        AND OS.REVENDA = AT.REVENDA
                        AND OS.CONTATO = AT.CONTATO
                    WHERE 
                        AT.CHASSI = :Chassi
                        AND OS.NRO_OS <> :NroOs
                        AND OS.EMPRESA = :Empresa
                        AND OS.REVENDA = :Revenda
                        AND OS.SITUACAO_OS = 0
                    ORDER BY 
                        OS.NRO_OS ";

            // The anonymous object's property names match the :Chassi, :NroOs, :Empresa and
            // :Revenda bind names of the query.
            var listaNroOs = DbContext.ObterLista<NroOsTransferirItemModel>(querry, new { request.Request.Chassi, request.Request.NroOs, request.Request.Empresa, request.Request.Revenda });
            if (!listaNroOs.IsAny())
            {
                throw new BeltaroException("Não foi possível encontrar mais itens em outra O.S. com mesmo veículo selecionado.", null, 412);
            }

            // The selected subset is materialised here, so the result holds a fixed list rather
            // than the deferred filter over the request.
            resposta.ListaItens = itensSelecionados.ToList();
            resposta.ListaNroOs = listaNroOs;

            return resposta;
        }

        /// <summary>
        /// Marks each item "Sim" when an undecided approval request exists for its launch number,
        /// else "Não". When no pending request is found at all, the loop is skipped and every item
        /// keeps the Pendente value it was constructed with.
        /// </summary>
        public void MarcaAprovPendente(int empresa, int revenda, int nroOs, List<TransferirItemInfo> listaPecas, List<int> lancamentos)
        {
            var solicitacaoPendente = SolicitacaoPendente(empresa, revenda, nroOs, lancamentos);

            if (solicitacaoPendente.Any())
            {
                foreach (var item in listaPecas)
                {
                    // Matching is by launch number only, since empresa, revenda and OS were
                    // already fixed by the query.
                    if (solicitacaoPendente.Exists(x => x.NroLancamento == item.NroLancamento))
                    {
                        item.Pendente = "Sim";
                        continue;
                    }

                    item.Pendente = "Não";
                }
            }
        }

        /// <summary>
        /// Returns the undecided approval requests (APROVADO still null) of function 840 for part
        /// items of type 'P' on this order whose launch number is in the list. Each row also
        /// carries the approver's name.
        /// </summary>
        public List<SolicitacaoPendenteModel> SolicitacaoPendente(int empresa, int revenda, int nroOs, List<int> lancamentos)
        {
            // GER_USUARIO is joined through USUARIO_APROV, so Nome is the user assigned to approve
            // the request, not the requester.
            string consulta = @"SELECT  GUS.NOME Nome, GAI.NRO_LANCAMENTO NroLancamento
                          FROM    GER_APROVACAO GAP
                          INNER   JOIN GER_APROVACAO_ITEM GAI
                          ON      GAI.EMPRESA = GAP.EMPRESA
                          AND     GAI.REVENDA = GAP.REVENDA
                          AND     GAI.APROVACAO = GAP.APROVACAO
                          AND     GAI.TIPO = 'P'
                          INNER   JOIN GER_USUARIO GUS
                          ON      GUS.USUARIO = GAP.USUARIO_APROV
                          WHERE   GAP.EMPRESA = :empresa
                          AND     GAP.REVENDA = :revenda
                          AND     GAP.FUNCAO = 840
                          AND     GAI.NRO_OS = :nroOs
                          AND     GAI.NRO_LANCAMENTO in :lancamentos
                          AND     GAP.APROVADO IS NULL ";

            return DbContext.ObterLista<SolicitacaoPendenteModel>(consulta, new { empresa, revenda, nroOs, lancamentos });
        }

        /// <summary>
        /// Runs the approval checks and then the data move; the success text is returned only when
        /// both finish.
        /// </summary>
        public string TransferirFinal(TransferirFinalRequest request)
        {
            // ValidarInfos sits outside the try. Its own messages, including the yes/no
            // confirmation, therefore reach the caller unchanged instead of being replaced by the
            // generic transfer error below.
            ValidarInfos(request);
            try
            {
                TransfereItensOS(request);
            }
            catch (Exception e)
            {
                // Any failure in the move, whatever its cause, is reported with this fixed text
                // about the destination lacking a matching request and service type. The original
                // exception is kept as the inner exception and its message is passed as the
                // detail.
                throw new BeltaroException(e, "Ocorreram erros na inclusão dos itens." + Environment.NewLine + Environment.NewLine +
                                        "Não foi encontrado mesmo número de solicitação e tipo de serviço na OS de destino." + Environment.NewLine + Environment.NewLine +
                                        "Acessar[Oficina > Ordem de Serviço > Manutenção], na aba[Solicitações] incluir uma solicitação com mesmo número e tipo de solicitação.", e.Message);
            }

            return $"Ação realizada com sucesso!";

        }

        /// <summary>
        /// Copies the selected parts' rows to the destination order and deletes them from the
        /// origin, all in one transaction. It commits at the end, or rolls back and rethrows on any
        /// exception. OFI_PECA_SOLICITADA is copied first, so its new launch numbers are known when
        /// the OS-part and pending-part copies are relinked. All copies run before any delete.
        /// </summary>
        public void TransfereItensOS(TransferirFinalRequest request)
        {
            OfiPecaSolicitadaModulo ofiPecaSolicitada = new OfiPecaSolicitadaModulo(DbContext);
            FuncoesGerais funcoesGeraisModulo = new FuncoesGerais(DbContext);
            PecItemEstoqueModulo pecItemEstoque = new PecItemEstoqueModulo(DbContext);
            OfiPecaOSModulo OfiPecaOs = new OfiPecaOSModulo(DbContext);
            VwbVendaNormalOsModulo vwbVendaNormalOs = new VwbVendaNormalOsModulo(DbContext);
            PecRomaneioModulo pecRomaneio = new PecRomaneioModulo(DbContext);
            OfiPecaPendenteModulo ofiPecaPendente = new OfiPecaPendenteModulo(DbContext);

            Dictionary<string, string> listaPecasSolDesc = new Dictionary<string, string>();
            // pecaSolLanc maps "requestNumber;originLaunch" of OFI_PECA_SOLICITADA to the new
            // launch number. osLanc maps an origin OFI_PECA_OS launch number to its new one. For
            // example, origin part 15 copied as 42 gives osLanc["15"] = "42", which the romaneio
            // copy then uses.
            Dictionary<string, string> pecaSolLanc = new Dictionary<string, string>();
            Dictionary<string, string> osLanc = new Dictionary<string, string>();

            // This one launch-number list filters every origin query below, tying all tables to
            // the selected parts.
            var lancamentos = request.ListaItens.Select(x => x.NroLancamento).ToList();
            var transacao = DbContext.IniciaTransacao();

            try
            {
                var listaPecasSol = ofiPecaSolicitada.ObterOfiPecaSolicitada(request.Request.Empresa, request.Request.Revenda, request.Request.Contato, request.Request.NroOs, lancamentos, transacao);
                foreach (var peca in listaPecasSol.ToList())
                {
                    // The description is read once per distinct stock item; parts without a stock
                    // item skip the lookup.
                    if (peca.ItemEstoque.HasValue)
                    {
                        if (!listaPecasSolDesc.ContainsKey(peca.ItemEstoque.Value.ToString()))
                        {
                            var item = pecItemEstoque.GetPecItemEstoque(peca.Empresa, peca.ItemEstoque.Value, transacao);
                            listaPecasSolDesc.Add(peca.ItemEstoque.Value.ToString(), item.DesItemEstoque);
                        }
                    }

                    // The objects read from the origin are changed in place; the delete loops
                    // below read the origin rows again, so they act on the origin keys.
                    peca.Contato = request.NroOsSelecionada.Contato;
                    var nroLancamentoOrigem = peca.NroLancamento;
                    // New OFI_PECA_SOLICITADA numbers are drawn per destination contato and
                    // request number, with the open transaction passed along.
                    peca.NroLancamento = funcoesGeraisModulo.BuscaProximoNumeroTran(
                        request.Request.Empresa,
                        request.Request.Revenda,
                        "OFI_PECA_SOLICITADA",
                        $"{request.NroOsSelecionada.Contato}|{peca.NroSolicitacao}", 1, "", 0, transacao);
                    // Key "request;originLaunch" lets the OS-part and pending-part copies link back
                    // to the new requested-part row; a duplicate key would make Add throw and roll
                    // back the whole transfer.
                    pecaSolLanc.Add($"{peca.NroSolicitacao};{nroLancamentoOrigem}", peca.NroLancamento.ToString());

                    ofiPecaSolicitada.InserirOfiPecaSolicitada(peca, transacao);
                }

                var listaPecasOs = OfiPecaOs.ObterOfiPecaOS(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao);
                foreach (var peca in listaPecasOs.ToList())
                {
                    var nroLancamentoOrigem = peca.NroLancamento;
                    // New OFI_PECA_OS numbers are drawn per destination OS number, unlike the
                    // requested-part numbers above, which are drawn per contato and request.
                    peca.NroOS = request.NroOsSelecionada.NroOs;
                    peca.Contato = request.NroOsSelecionada.Contato;
                    peca.NroLancamento = funcoesGeraisModulo.BuscaProximoNumeroTran(
                        request.Request.Empresa,
                        request.Request.Revenda,
                        "OFI_PECA_OS",
                        $"{peca.NroOS}", 1, "", 0, transacao);
                    // Add throws on a repeated origin number, which would roll back the whole
                    // transfer.
                    osLanc.Add($"{nroLancamentoOrigem}", peca.NroLancamento.ToString());

                    // Returns the origin request's service type only when the destination contato
                    // has a request with the same number and the same TIPO_SERVICO_OS; otherwise
                    // nothing comes back.
                    var consulta = "SELECT TIPO_SERVICO_OS " +
                                   "FROM OFI_SOLICITACAO OS1 " +
                                   "WHERE OS1.EMPRESA = :Empresa " +
                                   "AND OS1.REVENDA = :Revenda " +
                                   "AND OS1.CONTATO = :Contato " +
                                   "AND OS1.NRO_SOLICITACAO = :NroSolicitacao " +
                                   "AND EXISTS ( " +
                                   "  SELECT TIPO_SERVICO_OS " +
                                   "   FROM OFI_SOLICITACAO OS2 " +
                                   "   WHERE OS2.EMPRESA = OS1.EMPRESA " +
                                   "   AND OS2.REVENDA = OS1.REVENDA " +
                                   "   AND OS2.NRO_SOLICITACAO =  OS1.NRO_SOLICITACAO " +
                                   "   AND OS2.CONTATO = :Contato2 " +
                                   "   AND OS2.TIPO_SERVICO_OS = OS1.TIPO_SERVICO_OS) ";

                    var param = new
                    {
                        request.Request.Empresa,
                        request.Request.Revenda,
                        request.Request.Contato,
                        peca.NroSolicitacao,
                        Contato2 = request.NroOsSelecionada.Contato
                    };

                    var teste = DbContext.ExecuteScalar<string>(consulta, param, transacao);
                    // When the destination has no matching request, NroLancamentoSOL is left as it
                    // was, and the part is inserted still holding the origin requested-part
                    // number.
                    if (!string.IsNullOrEmpty(teste))
                    {
                        // The part row's link to its origin requested-part row is looked up in
                        // pecaSolLanc, which is keyed by the origin requested-part numbers; when no
                        // key matches, valor stays null and the result of ToInt is what gets
                        // stored.
                        pecaSolLanc.TryGetValue($"{peca.NroSolicitacao};{peca.NroLancamentoSOL}", out string valor);
                        peca.NroLancamentoSOL = valor.ToInt();
                    }

                    // Inserted with the destination OS, contato and the new launch number set
                    // above.
                    OfiPecaOs.InsertOfiPecaOS(peca, transacao);
                }

                // VWB_VENDA_NORMAL_OS rows change only their OS and launch number, drawn per
                // destination OS. No later copy refers to these numbers.
                var listaPecasVw = vwbVendaNormalOs.ObterListaVwbVendaNormalOs(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao);
                foreach (var item in listaPecasVw.ToList())
                {
                    item.NroOs = request.NroOsSelecionada.NroOs;
                    item.NroLancamento = funcoesGeraisModulo.BuscaProximoNumeroTran(
                        request.Request.Empresa,
                        request.Request.Revenda,
                        "VWB_VENDA_NORMAL_OS",
                        $"{item.NroOs}", 1, "", 0, transacao);

                    vwbVendaNormalOs.CriaRegistroVwbVendaNormalOs(item, transacao);
                }

                // Romaneio rows move to the destination OS and contato and point at the new
                // OFI_PECA_OS numbers held in osLanc. OFI_PECA_OS must therefore be copied before
                // this loop.
                var listaPecasPec = pecRomaneio.ObterListaPecRomaneio(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao);
                foreach (var item in listaPecasPec.ToList())
                {
                    item.NroOs = request.NroOsSelecionada.NroOs;
                    item.Contato = request.NroOsSelecionada.Contato;
                    // Romaneio rows still hold the old launch number, and osLanc is keyed by the
                    // old OFI_PECA_OS numbers; an unmatched key leaves valor null before ToInt.
                    osLanc.TryGetValue($"{item.NroLancamento}", out string valor);
                    item.NroLancamento = valor.ToInt();
                    pecRomaneio.CriaRegistroPecRomaneio(item, transacao);
                }

                // Pending-part rows depend on pecaSolLanc, filled by the first loop.
                var listaOfiPecaPendente = ofiPecaPendente.ObterListaOfiPecaPendente(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao);
                foreach (var item in listaOfiPecaPendente.ToList())
                {
                    item.NroOs = request.NroOsSelecionada.NroOs;
                    item.Contato = request.NroOsSelecionada.Contato;
                    // Pending-part rows are looked up by request number and their old launch
                    // number against keys built from the origin requested-part numbers; an
                    // unmatched key leaves valor null.
                    pecaSolLanc.TryGetValue($"{item.NroSolicitacao};{item.NroLancamento}", out string valor);
                    item.NroLancamento = valor.ToInt();
                    ofiPecaPendente.CriaRegistroOfiPecaPendente(item, transacao);
                }

                // Deletion starts with rows that point at part rows: pending parts, then romaneio,
                // then VWB sales. Each query reads the origin order again, so the copies just
                // inserted under the destination are not touched.
                foreach (var item in ofiPecaPendente.ObterListaOfiPecaPendente(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao))
                {
                    ofiPecaPendente.ExcluiRegistroOfiPecaPendente(
                        item.Empresa,
                        item.Revenda,
                        item.Contato,
                        item.ItemEstoque,
                        item.Contador,
                        transacao);
                }

                foreach (var item in pecRomaneio.ObterListaPecRomaneio(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao))
                {
                    pecRomaneio.ExcluiRegistroPecRomaneio(item.Empresa, item.Revenda, item.Contato, item.NroOs, item.Romaneio, transacao);
                }

                foreach (var item in vwbVendaNormalOs.ObterListaVwbVendaNormalOs(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao))
                {
                    vwbVendaNormalOs.ExcluiRegistroVwbVendaNormalOs(item.Empresa, item.Revenda, item.NroOs, item.NroLancamento, transacao);
                }

                // The origin requested-part rows are found through their OS-part rows, so they are
                // read before those are deleted.
                listaPecasSol = ofiPecaSolicitada.ObterOfiPecaSolicitada(request.Request.Empresa, request.Request.Revenda, request.Request.Contato, request.Request.NroOs, lancamentos, transacao);
                // The origin rows are fetched again here rather than reusing listaPecasOs, whose
                // objects now hold destination values.
                foreach (var item in OfiPecaOs.ObterOfiPecaOS(request.Request.Empresa, request.Request.Revenda, request.Request.NroOs, lancamentos, transacao))
                {
                    OfiPecaOs.DeleteOfiPecaOS(item, transacao);
                }

                // Deleted by the origin keys read before the OS parts were removed.
                foreach (var item in listaPecasSol)
                {
                    ofiPecaSolicitada.ExcluiRegistroOfiPecaSolicitada(
                        item.Empresa,
                        item.Revenda,
                        item.Contato,
                        item.NroSolicitacao,
                        item.NroLancamento,
                        transacao);
                }

                // Nothing is committed until every copy and every delete has succeeded.
                DbContext.CommitTransaction(transacao);
            }
            catch (Exception)
            {
                // Rolls back all inserts and deletes, then rethrows the original exception for
                // TransferirFinal to wrap.
                DbContext.RollbackTransaction(transacao);
                throw;
            }
        }

        /// <summary>
        /// Decides whether the transfer may go ahead, throwing to stop it. The destination must
        /// have no open budget, and every selected launch number must still exist on the origin. A
        /// user with permission for function 840 goes through VerificaFuncaoESituacaoAprovacao as
        /// their own approver. A user whose screen type is 'A' needs an approved request on the
        /// destination contato or, after confirming, one sent to their manager. Any other user is
        /// asked to confirm; on "S", approval requests are created per item for their manager.
        /// </summary>
        public void ValidarInfos(TransferirFinalRequest request)
        {
            FuncoesGerais funcoesGeraisModulo = new FuncoesGerais();
            GerAprovacaoModulo aprovacaoModulo = new GerAprovacaoModulo();

            // infosFunc supplies both the screen type and the manager used as approver below.
            var infosFunc = new GerUsuarioModulo().ObterRegistroGerUsuario(request.Request.Usuario);
            var tipoTela = infosFunc.TipoTelaSolicitacao;

            // ToUpper lets the check match the destination query's 'Sim' in any letter case.
            if (request.NroOsSelecionada.Orcamentos.ToUpper() == "SIM")
            {
                throw new BeltaroException("Os itens da O.S. estão inclusos em um orçamento. Cancele o orçamento para realizar a transferência.", null, 412);
            }

            // If any selected launch is no longer on the origin order, the counts differ and the
            // transfer stops with a request to refresh.
            if (!ItensExistem(request.Request.NroOs, request.Request.Empresa, request.Request.Revenda, request.ListaItens.Select(x => x.NroLancamento).ToList()))
            {
                throw new BeltaroException("Um ou mais itens selecionados já foram movidos. Atualize a tela de Ordem de Serviço e tente novamente.", null, 412);
            }

            // Holding the permission for function 840 routes the user through this branch before
            // the screen type is considered.
            if (funcoesGeraisModulo.PermissaoFuncao(request.Request.Usuario, 840))
            {
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                    request.Request.Empresa,
                    request.Request.Revenda,
                    request.Request.Contato,
                    request.Request.Usuario, 840, null, true,
                    request.Request.Usuario, -1,
                    'P', 0, 0, 0, 0, "", false, null, "Cliente sem cadastro aprovado", null, request.NroOsSelecionada.NroOs, null
                );
            }
            else if (tipoTela == 'A')
            {
                bool possuiErro = false;
                string mensagemErro = "";
                // possuiErro and mensagemErro are filled by reference. A false result with
                // possuiErro set is a hard error, while false without it leads to the confirmation
                // question.
                if (!aprovacaoModulo.SolicitacaoAprovada(
                    request.Request.Empresa,
                    request.Request.Revenda,
                    request.NroOsSelecionada.Contato,
                    840,
                    request.Request.Usuario,
                    ref possuiErro, 0, 0, 0, 0, true,
                    ref mensagemErro, null, null, false))
                {
                    if (possuiErro)
                    {
                        throw new BeltaroException(mensagemErro, null, 412);
                    }
                    // An empty answer means the question has not been asked yet. The exception
                    // carries a yes/no dialog, and the answer is expected in
                    // PerguntaSolicitarFuncao on the next call.
                    if (string.IsNullOrEmpty(request.PerguntaSolicitarFuncao))
                    {
                        var message = $@"Solicitar autorização para o atendimento? ";

                        var config = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            message);

                        throw new BeltaroException("Operação necessita de confirmação", "", beltaroConfirmation: config);
                    }
                    // Only "S" proceeds; any other answer ends with "Ação não realizada".
                    if (request.PerguntaSolicitarFuncao == "S")
                    {
                        // Here the manager from infosFunc is passed as approver, where the
                        // permission branch passes the user.
                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                            request.Request.Empresa,
                            request.Request.Revenda,
                            request.Request.Contato,
                            request.Request.Usuario, 840, null, true,
                            infosFunc.Gerente, -1,
                            'P', 0, 0, 0, 0, "", false, null, "Cliente sem cadastro aprovado", null, request.NroOsSelecionada.NroOs, null);
                    }
                    else
                    {
                        throw new BeltaroException("Ação não realizada", null, 412);
                    }
                }
            }
            else
            {
                // Same confirmation handshake as in the 'A' branch.
                if (string.IsNullOrEmpty(request.PerguntaSolicitarFuncao))
                {
                    var message = $@"Solicitar autorização para o atendimento? ";

                    var config = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                        message);

                    throw new BeltaroException("Operação necessita de confirmação", "", beltaroConfirmation: config);
                }
                if (request.PerguntaSolicitarFuncao == "S")
                {
                    // One approval item is built per selected launch number, tagged with function
                    // 840 and type 'P', the same values SolicitacaoPendente filters on.
                    List<ItemParaAprovacaoModel> listaItens = new List<ItemParaAprovacaoModel>();
                    foreach (var item in request.ListaItens)
                    {
                        listaItens.Add(new ItemParaAprovacaoModel
                        {
                            Empresa = request.Request.Empresa,
                            Revenda = request.Request.Revenda,
                            Contato = request.Request.Contato,
                            Usuario = request.Request.Usuario,
                            NroOs = request.Request.NroOs,
                            Funcao = 840,
                            Tipo = 'P',
                            NroLancamento = item.NroLancamento
                        });
                    }

                    // If this call returns without throwing, ValidarInfos returns normally and
                    // TransferirFinal goes on to TransfereItensOS.
                    new GerAprovacaoModulo(DbContext).SolicitaAprovacaoParaItens(listaItens, 840, infosFunc.Gerente, true);
                }
                else
                {
                    throw new BeltaroException("Ação não realizada", null, 412);
                }
            }
        }

        /// <summary>
        /// Reports whether every given launch number still exists on the origin OS by comparing the
        /// row count with the list count. For example, three launches with two rows found gives 2
        /// against 3 and returns false. With one row per launch number, a launch listed twice also
        /// makes the counts differ.
        /// </summary>
        public bool ItensExistem(int nroOs, int empresa, int revenda, List<int> lancamentos)
        {
            var consulta = @"select  NRO_LANCAMENTO
                          from    OFI_PECA_OS
                          where   NRO_OS = :nroOs
                          and     EMPRESA = :empresa
                          and     REVENDA = :revenda
                          and     NRO_LANCAMENTO in :lancamentos ";

            var registros = DbContext.ObterListaScalar<string>(consulta, new
            { nroOs, empresa, revenda, lancamentos });

            return registros.Count == lancamentos.Count;
        }
    }
}
