/*
 * Keeps entry-invoice line balances in the PEC_PECA_DUAS_TRIBUTACOES table in step with invoices
 * and with balcão attendance items, for Empresa and Revenda where parametro.UsaMaisDeUmaTributacao
 * is set. GravaNotaPecPecaDuasTributacoes validates a note and writes its rows inside one Conexao
 * transaction: entry notes create balance rows, and exit notes also save references to the entry
 * lines they consume. CancelaNotaPecPecaDuasTributacoes and ExcluiItensNotaEntrada first run
 * VerificaCancelarExcluirNotaPecPecaDuasTributacoes and return its response when it refuses. The
 * balcão methods link selected items to entry lines with free balance, and add to or subtract from
 * that balance as items are committed, released, resized or removed. After each note operation
 * BitributacaoControleErros stamps a status letter on the note header, and
 * ReprocessaNotasPendentes replays notes stamped 'P' or 'C'.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Derives from BaseModulo. Its DbContext is used only by
    /// BuscaQtdDisponivel_PecPecaDuasTributacoes. The other methods reach data through the
    /// repository field, parametro and static AtendimentoBalcaoModulo helpers.
    /// </summary>
    public class PecPecaDuasTributacoesModulo : BaseModulo
    {
        /// <summary>
        /// Both non-default constructors build this with no arguments, independent of the
        /// _dbContext passed to base.
        /// </summary>
        private readonly PecPecaDuasTributacoesRepositoryModulo repository;
        /// <summary>
        /// Answers UsaMaisDeUmaTributacao per Empresa and Revenda. Several balcão methods do
        /// nothing at all when it returns false.
        /// </summary>
        private readonly PecParametrosDMSModulo parametro;
        private readonly SelPecaPaiSelectionModulo selPecaPaiSelectionModulo;
        /// <summary>
        /// Used only by InserirItemNovoComAsInfosDaNota to write new balcão lines. The static
        /// AtendimentoBalcaoModulo lookups do not go through this instance.
        /// </summary>
        private readonly AtendimentoBalcaoModulo atendimentoBalcao;
        /// <summary>
        /// Set only by the third constructor. It is passed on to the AtendimentoBalcaoModulo built
        /// there and is not read anywhere else.
        /// </summary>
        private readonly IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo;

        /// <summary>
        /// Chains with a null context, so base receives null.
        /// </summary>
        public PecPecaDuasTributacoesModulo() : this(null)
        { }
        /// <summary>
        /// Leaves beltaroPromoMotorAlteraOpcaoModulo null and builds atendimentoBalcao with its
        /// parameterless constructor.
        /// </summary>
        public PecPecaDuasTributacoesModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            this.repository = new PecPecaDuasTributacoesRepositoryModulo();
            this.parametro = new PecParametrosDMSModulo();
            this.selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo();
            this.atendimentoBalcao = new AtendimentoBalcaoModulo();
        }

          /// <summary>
          /// Same set-up as the context constructor, except that atendimentoBalcao receives the
          /// given beltaroPromoMotorAlteraOpcaoModulo.
          /// </summary>
          public PecPecaDuasTributacoesModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo, IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {
            this.repository = new PecPecaDuasTributacoesRepositoryModulo();
            this.parametro = new PecParametrosDMSModulo();
            this.selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo();
            this.beltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
            this.atendimentoBalcao = new AtendimentoBalcaoModulo(this.beltaroPromoMotorAlteraOpcaoModulo);
        }

        /// <summary>
        /// Checks TipoAtendimento, maps a reprocessing code to its base letter and looks up the
        /// transaction letters. It then writes the note inside one Conexao transaction, dispatching
        /// on TipoTransacao 'E' or 'S'. Codigo is set to 0 only when GravaNota returned items, and
        /// to 1 when an exit note has no references. Validation failures return a message before
        /// any transaction is started.
        /// </summary>
        public ResponseRetorno GravaNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota)
        {
            ResponseRetorno resp = new ResponseRetorno();

            // A null or empty TipoAtendimento is rejected before any query or transaction.
            if (nota.TipoAtendimento == null || nota.TipoAtendimento.Equals(""))
            {
                resp.Mensagem = "Campo obrigatório \'TipoAtendimento\' não enviado! \n" +
                                " Nota / Serie[" + nota.NumeroNotaFiscal.ToString() + " / " + nota.SerieNotaFiscal + " ].";
                return resp;
            }

            // When true, the first branch below is taken whatever TipoTransacao is. A reprocessed
            // 'S' note therefore goes through GravaNota and the 'T' and 'D' checks, not through
            // the reference path.
            bool controleReprocessamento = false;

            //Verifico se esta sendo solicitado um reprocessamento.
            if (nota.TipoAtendimento.Length > 1 && (nota.TipoAtendimento == "PR" || nota.TipoAtendimento == "OR"))
            {
                controleReprocessamento = true;
                if (nota.TipoAtendimento == "PR")
                { nota.TipoAtendimento = "P"; }
                else
                { nota.TipoAtendimento = "O"; }
            }

            // After the mapping only 'P', 'O' and 'A' pass.
            if (!nota.TipoAtendimento.Equals("P") && !nota.TipoAtendimento.Equals("O") && !nota.TipoAtendimento.Equals("A"))
            {
                resp.Mensagem = "Campo \'TipoAtendimento\' com valor inválido! Enviar valor 'P' - Peças ou 'O' - Oficina ou  " +
                "\n'A' - Ajuste de Inventário Nota / Serie[" + nota.NumeroNotaFiscal.ToString() + " / " + nota.SerieNotaFiscal + " ].";
                return resp;
            }

            // Supplies the TipoTransacao and SubTipoTransacao letters that choose the branches
            // below.
            TipoTransacaoDetalhe transacao = (AtendimentoBalcaoModulo.BuscaDadosTransacao(nota.TipoTransacao));

            // Started only after validation, so the early returns above need no rollback.
            Conexao transac = new Conexao();

            try
            {
                transac.IniciaTransacao();
                // After the validation above, this condition holds for every note that reaches it.
                if (((nota.TipoAtendimento == "P") || (nota.TipoAtendimento == "O") || nota.TipoAtendimento == "A") || controleReprocessamento)
                {
                    //Notas de entrada normal
                    if ((transacao.TipoTransacao == 'E') || (controleReprocessamento))
                    {
                        // GravaNota's ItensNota decides later whether the note counts as recorded.
                        resp = GravaNota(nota, transacao.TipoTransacao.ToString(), transacao.SubTipoTransacao.ToString());

                        //nada é alterado nos registros de entrada quando o tipo da transação é = 'T'ransferência
                        if (transacao.SubTipoTransacao == 'T')
                        {
                            List<FatMovimentoItemReferencia> itensRefNota = repository.BuscaItensDadosReferenciaEntradaTransferencia(nota);
                            foreach (FatMovimentoItemReferencia itemNota in itensRefNota)
                            {
                                repository.CreateFatMovimentoItemReferencia(itemNota);
                            }
                        }

                        //Se as peças foram lançadas na transação de devolução de ordem de serviço baixada
                        //esta rotina deve devolver a quantidade para o saldo da tabela PEC_PECA_DUAS_TRIBUTACOES
                        if (transacao.TipoTransacao == 'E' && transacao.SubTipoTransacao == 'D')
                        {
                            SituacaoOSResponseModel oSEncerrada = new SituacaoOSResponseModel();
                            oSEncerrada = repository.VerificaSeOS_Encerrada(nota);

                            // A null result means no service order was found, and no balance is
                            // returned.
                            if (oSEncerrada != null)
                            {
                                // Orders with CodSituacaoServicoOS 9 or -1 are skipped. For any
                                // other status, each note from ListaNotasDevolucaoOS is updated
                                // and then passed to AtualizaSaldoPecPecaDuasTrib.
                                if (oSEncerrada.CodSituacaoServicoOS != 9 && oSEncerrada.CodSituacaoServicoOS != -1)
                                {
                                    List<DevolucaoNotaPecaOSModel> listaNotasDevRepP = new List<DevolucaoNotaPecaOSModel>();
                                    listaNotasDevRepP = repository.ListaNotasDevolucaoOS(nota);

                                    foreach (DevolucaoNotaPecaOSModel notaDevPeca in listaNotasDevRepP)
                                    {
                                        repository.AtualizaNotaOPOMaisTrib(notaDevPeca);
                                        repository.AtualizaSaldoPecPecaDuasTrib(notaDevPeca, 0);
                                    }
                                }
                            }
                        }
                    }
                    //Notas de saída possuem gravação das notas de entrada referenciadas
                    else if (transacao.TipoTransacao == 'S')
                    {
                        // An exit note must reference entry-note lines. With none, the whole note
                        // is abandoned with Codigo 1 and stamped 'P', the status
                        // ReprocessaNotasPendentes later sends back through this method.
                        List<FatMovimentoItemReferencia> itensRef = repository.BuscaItensDadosReferencia(nota);
                        //Não encontrou referência a nota de saída
                        if (itensRef.Count == 0)
                        {
                            // Rolls back and closes here because this return skips the commit at
                            // the end.
                            transac.FazRollback();
                            transac.FechaConexao();
                            resp.Codigo = 1;
                            resp.Mensagem = "Nota/Serie [ " + nota.NumeroNotaFiscal.ToString() + " / " + nota.SerieNotaFiscal + " ] com itens de referência não encontrados. " + BitributacaoControleErros(nota, "P");
                            return resp;
                        }

                        // For an inventory adjustment, GravaNota still records the items but no
                        // references are saved. Each referenced entry line is read, and its entire
                        // QuantidadeSaldo is passed to SubtraiQuantidadePecPecaDuasTributacoes.
                        if (nota.TipoAtendimento == "A")
                        {
                            resp = GravaNota(nota, transacao.TipoTransacao.ToString(), transacao.SubTipoTransacao.ToString());

                            //Ajuste de inventário, foge regra normal
                            foreach (FatMovimentoItemReferencia itemRef in itensRef)
                            {
                                PecPecaDuasTributacoesModel notaItemAtendimento = repository.BuscaPecPecaDuasTributacoes(
                                    itemRef.RefEmpresa,
                                itemRef.RefRevenda,
                                itemRef.RefNumeroNotaFiscal,
                                itemRef.RefSerieNotaFiscal,
                                itemRef.RefTipoTransacao,
                                itemRef.RefContador,
                                itemRef.RefOrdem,
                                itemRef.RefItemNF);
                                // QuantidadeSaldo is handled as a double elsewhere in this class,
                                // hence the cast to decimal for the subtraction.
                                repository.SubtraiQuantidadePecPecaDuasTributacoes(notaItemAtendimento, (decimal)notaItemAtendimento.QuantidadeSaldo);
                            }

                        }
                        else
                        {
                            // Other exit notes save every reference first, then record the items,
                            // then attach the referenced entry items to the response.
                            foreach (FatMovimentoItemReferencia itemRef in itensRef)
                            {
                                repository.CreateFatMovimentoItemReferencia(itemRef);
                            }
                            resp = GravaNota(nota, transacao.TipoTransacao.ToString(), transacao.SubTipoTransacao.ToString());
                            resp.ItensNotaEntradaReferenciada = repository.BuscaItensNotaEntradaReferenciada(nota);
                        }

                        // For 'P' notes, the attendance's PEC_PECA_BALCAO lines are deleted, using
                        // the Contato of the first reference only. itensRef is non-empty here
                        // because the empty case returned above.
                        if (nota.TipoAtendimento == "P")
                        {
                            //Exclui as referências a nota de entrada na tabala PEC_PECA_BALCAO
                            PecPecaBalcao filtro = new PecPecaBalcao();
                            filtro.Empresa = nota.Empresa;
                            filtro.Revenda = nota.Revenda;
                            filtro.AtendeBalcao = (long)itensRef[0].Contato;
                            repository.ExcluiPecPecaBalcao(filtro);
                        }
                    }
                }

                // Success depends only on GravaNota having returned items. With items, the message
                // is replaced and status 'F' stamped. Without items, GravaNota's message gets the
                // 'P' stamp result appended.
                if (resp.ItensNota.Count > 0)
                {
                    resp.Codigo = 0;
                    resp.Mensagem = "Itens da Nota/Serie [ " + nota.NumeroNotaFiscal.ToString() + " / " + nota.SerieNotaFiscal + " ] Gravados com Sucesso!";
                    // Appends an empty string when the stamp succeeds, or the stamp's error text
                    // when it fails.
                    resp.Mensagem += BitributacaoControleErros(nota, "F");
                }
                else
                {
                    resp.Mensagem += BitributacaoControleErros(nota, "P");
                }

                // Reached in both outcomes above, so a note without items is still committed with
                // its 'P' stamp.
                transac.FazCommit();
                transac.FechaConexao();

            }
            catch (Exception ex)
            {
                // Any exception rolls back the transaction and adds the error text plus the result
                // of a 'P' stamp to the message.
                transac.FazRollback();
                String erro = "Erro: " + ex.Message + BitributacaoControleErros(nota, "P");
                resp.Mensagem += erro;
            }

            return resp;
        }

        /// <summary>
        /// Loads the note's items: the devolution query for 'E'/'D', the general query otherwise.
        /// Each item is tagged with the transaction letters and status 'F', then one
        /// CreatePecDuasTributacoes call is made per item. It opens no transaction;
        /// GravaNotaPecPecaDuasTributacoes calls it inside its own.
        /// </summary>
        public ResponseRetorno GravaNota(NotaFiscalRequestModel nota, String tipoTransacao, String subTipoTransacao)
        {
            ResponseRetorno resp = new ResponseRetorno();

            List<PecPecaDuasTributacoesModel> itensNota = tipoTransacao == "E" && subTipoTransacao == "D" ? repository.BuscaItensNotaEntradaDevolucao(nota, tipoTransacao, subTipoTransacao) : repository.BuscaItensNota(nota, tipoTransacao, subTipoTransacao);
            // Assigned before the empty check, so callers can read ItensNota.Count whether or not
            // items were found.
            resp.ItensNota = itensNota;

            if (itensNota.Count == 0)
            {
                resp.Mensagem = "Nota fiscal [ " + nota.NumeroNotaFiscal.ToString() + " ] série [ " + nota.SerieNotaFiscal + " ] não possui itens.";
                return resp;
            }

            foreach (PecPecaDuasTributacoesModel item in itensNota)
            {
                // Every item gets the same letters, so all rows of one note share
                // OperacaoEntradaSaida, TipoOperacao and Status.
                item.OperacaoEntradaSaida = tipoTransacao;
                item.TipoOperacao = subTipoTransacao;
                item.Status = "F";

                repository.CreatePecDuasTributacoes(item);
            }

            return resp;
        }

        /// <summary>
        /// Decides whether a note's rows may be cancelled or deleted. With no rows,
        /// PermiteCancelarExcluirNota is set to false. For an entry note, any row whose
        /// QuantidadeSaldo differs from QuantidadeNota has already been consumed, and the note is
        /// refused with those items listed. Exit notes pass and get their referenced entry items
        /// attached.
        /// </summary>
        public ResponseRetorno VerificaCancelarExcluirNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota)
        {
            ResponseRetorno resp = new ResponseRetorno();
            resp.ItensNota = repository.BuscaItensDuasTributacoes(nota);
            if (resp.ItensNota.Count == 0)
            {
                resp.Mensagem = "Nota/Serie [ " + nota.NumeroNotaFiscal.ToString() + " / " + nota.SerieNotaFiscal + " ], não possui itens para cancelar na tabela PEC_PECA_DUAS_TRIBUTACOES!";
                resp.PermiteCancelarExcluirNota = false;
                return resp;
            }

            TipoTransacaoDetalhe transacao = (AtendimentoBalcaoModulo.BuscaDadosTransacao(nota.TipoTransacao));
            resp.PermiteCancelarExcluirNota = true;

            if (transacao.TipoTransacao == 'E')
            {
                // Example: a row with QuantidadeNota 10 and QuantidadeSaldo 7 lands in
                // ItensComMovimentacao, because 3 units were already drawn from it.
                resp.ItensComMovimentacao = resp.ItensNota.FindAll(item => !item.QuantidadeNota.IsEqual(item.QuantidadeSaldo));
                if (resp.ItensComMovimentacao.Count != 0)
                {
                    // Builds one message line per moved item, giving its public stock code, note
                    // quantity and balance.
                    string itensMovimentados = "";
                    foreach (PecPecaDuasTributacoesModel ItemMovimentado in resp.ItensComMovimentacao)
                    {
                        itensMovimentados += $"item estoque {ItemMovimentado.ItemEstoquePublico} - Qtde na Nota: {ItemMovimentado.QuantidadeNota} - Saldo: {ItemMovimentado.QuantidadeSaldo}\n";
                    }

                    resp.PermiteCancelarExcluirNota = false;
                    resp.Mensagem = $"Nota de entrada [{nota.NumeroNotaFiscal}] não pode ser Cancelada/Excluída. Existem itens que foram movimentados na tabela PEC_PECA_DUAS_TRIBUTACOES!\n {itensMovimentados}";
                    return resp;
                }
            }

            // For an exit note the caller also receives the entry items it referenced, which a
            // cancellation may give quantity back to.
            if (transacao.TipoTransacao == 'S')
            {
                resp.ItensNotaEntradaReferenciada = repository.BuscaItensNotaEntradaReferenciada(nota);
            }

            resp.Codigo = 0;
            resp.Mensagem = "Itens da nota " + nota.NumeroNotaFiscal.ToString() + " e série " + nota.SerieNotaFiscal + ", podem ser cancelados!";
            return resp;
        }

        /// <summary>
        /// Runs the check above first and returns its response unchanged when the check refuses.
        /// Inside a Conexao transaction, only notes whose TipoAtendimento is exactly 'P' or 'O' are
        /// processed. Any other value commits without writing and still reports success.
        /// </summary>
        public ResponseRetorno CancelaNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota)
        {

            ResponseRetorno resp = VerificaCancelarExcluirNotaPecPecaDuasTributacoes(nota);
            if (!resp.PermiteCancelarExcluirNota) { return resp; }

            Conexao transac = new Conexao();

            try
            {
                transac.IniciaTransacao();
                if (nota.TipoAtendimento == "P" || nota.TipoAtendimento == "O")
                {
                    TipoTransacaoDetalhe transacao = (AtendimentoBalcaoModulo.BuscaDadosTransacao(nota.TipoTransacao));

                    // Entry and exit notes both have their rows cancelled. For an exit note,
                    // quantity may then be returned to the referenced entry lines.
                    if (transacao.TipoTransacao == 'E')
                    {
                        repository.CancelaNotaPecPecaDuasTributacoes(nota, transacao.TipoTransacao.ToString(), transacao.SubTipoTransacao.ToString());
                    }

                    if (transacao.TipoTransacao == 'S')
                    {
                        repository.CancelaNotaPecPecaDuasTributacoes(nota, transacao.TipoTransacao.ToString(), transacao.SubTipoTransacao.ToString());
                        bool deveDevolverQtdeNota = false;

                        // For 'O' notes the service-order check decides. For 'P' notes the
                        // quantity is always returned.
                        if (nota.TipoAtendimento == "O")
                        {
                            deveDevolverQtdeNota = VerificaSePodeDevolverQuantidadeNotaOS(nota);
                        }


                        // Quantity goes back to the entry notes when the note is 'P', or when
                        // VerificaSePodeDevolverQuantidadeNotaOS returned false. When it returned
                        // true, nothing is returned here.
                        if (nota.TipoAtendimento == "P" || deveDevolverQtdeNota == false)
                            repository.DevolveQuantidadeNotaEntradaPecPecaDuasTributacoes(nota);
                        resp.ItensNotaEntradaReferenciada = repository.BuscaItensNotaEntradaReferenciada(nota);
                    }

                    // Reloads the rows after cancelling so the response shows their current state.
                    resp.ItensNota = repository.BuscaItensDuasTributacoes(nota);
                }
                transac.FazCommit();
                transac.FechaConexao();
            }
            catch (Exception ex)
            {
                // A failure rolls back and stamps 'C', the status ReprocessaNotasPendentes sends
                // back to this method.
                transac.FazRollback();
                resp.Mensagem += "Erro: " + ex.Message + BitributacaoControleErros(nota, "C");
                return resp;
            }
            // Set whenever no exception occurred, including when no branch above ran. The text
            // returned by the 'F' stamp is not added to the message.
            resp.Codigo = 0;
            resp.Mensagem = "Itens da nota/serie [" + nota.NumeroNotaFiscal.ToString() + " / " + nota.SerieNotaFiscal + " ]. Cancelados na tabela PEC_PECA_DUAS_TRIBUTACOES com sucesso!";
            BitributacaoControleErros(nota, "F");
            return resp;
        }

        /// <summary>
        /// Returns true only when the repository's tipoOS is 'E', 'I', 'G' or 'R' and the status
        /// field for that letter is not 9; the inline comments treat 9 as a closed order. Example:
        /// tipoOS 'I' with ServicoInterno 3 gives true, and with ServicoInterno 9 gives false. An
        /// empty tipoOS, any other letter or any exception gives false.
        /// </summary>
        public bool VerificaSePodeDevolverQuantidadeNotaOS(NotaFiscalRequestModel nota)
        {
            TipoOSResponseModel dadosOSOperacao = new TipoOSResponseModel();

            bool devolverQtdeNota = false;
            try
            {
                dadosOSOperacao = repository.VerificaSePodeDevolverQuantidadeNotaOS(nota);

                if (String.IsNullOrEmpty(dadosOSOperacao.tipoOS))
                {
                    return false;
                }

                switch (dadosOSOperacao.tipoOS)
                {
                    case "E":
                        if (dadosOSOperacao.ServicoExterno == 9) { break; } //se Ordem de serviço fechada, não devolvo qtde nota
                        devolverQtdeNota = true;
                        break;
                    case "I":
                        if (dadosOSOperacao.ServicoInterno == 9) { break; } //se Ordem de serviço fechada, não devolvo qtde nota
                        devolverQtdeNota = true;
                        break;
                    case "G":
                        if (dadosOSOperacao.ServicoGarantia == 9) { break; } //se Ordem de serviço fechada, não devolvo qtde nota
                        devolverQtdeNota = true;
                        break;
                    case "R":
                        if (dadosOSOperacao.servicoRevisao == 9) { break; } //se Ordem de serviço fechada, não devolvo qtde nota
                        devolverQtdeNota = true;
                        break;
                }
                return devolverQtdeNota;
            }
            catch (Exception)
            {

                // Any exception yields false, the same answer as an empty tipoOS.
                return false;
            }
        }
        /// <summary>
        /// Deletes an entry note's rows once the shared check finds no moved rows; otherwise it
        /// returns the check's response. The rows are read into the response before the delete so
        /// the caller sees what was removed. No Conexao transaction is opened here, and errors are
        /// appended to the message.
        /// </summary>
        public ResponseRetorno ExcluiItensNotaEntrada(NotaFiscalRequestModel notaEntrada)
        {
            ResponseRetorno response = VerificaCancelarExcluirNotaPecPecaDuasTributacoes(notaEntrada);

            if (response.ItensComMovimentacao.Count != 0) { return response; }

            try
            {
                response.ItensNota = repository.BuscaItensDuasTributacoes(notaEntrada);
                repository.ExcluiPecDuasTributacoes(notaEntrada);

                response.Codigo = 0;
                response.Mensagem = $"Nota Fiscal de entrada [{notaEntrada.NumeroNotaFiscal}] foi excluída com sucesso na tabela PEC_PECA_DUAS_TRIBUTACOES.";
            }
            catch (Exception ex)
            {
                response.Mensagem += "Erro(ExcluiItensNotaEntrada): " + ex.Message;
                return response;
            }

            return response;
        }

        /// <summary>
        /// Packs the arguments into a RequestTelaModalBuscaNotaEntradaParaDevolucao, with Ordem
        /// going to OrdemItem, and returns the repository's data for that entry-note item.
        /// </summary>
        public DadosItemNotaEntrada DevolucaoCompraInclusaoItem(int Empresa, int Revenda, long NumeroNotaFiscal, string SerieNotaFiscal, int? Fornecedor, DateTime DataNotaFiscal, string TipoTransacaoModalNF, int ItemEstoque, int Ordem, decimal Quantidade)
        {
            var temp = new RequestTelaModalBuscaNotaEntradaParaDevolucao()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroNotaFiscal = NumeroNotaFiscal,
                SerieNotaFiscal = SerieNotaFiscal,
                Fornecedor = Fornecedor,
                DataNotaFiscal = DataNotaFiscal,
                TipoTransacaoModalNF = TipoTransacaoModalNF,
                ItemEstoque = ItemEstoque,
                OrdemItem = Ordem
            };

            DadosItemNotaEntrada itemDevolucao = repository.BuscaDadosItemNotaEntradaParaDevolucao(temp);

            return itemDevolucao;
        }

        /// <summary>
        /// When a balcão item is removed, adds its Quantidade back to the linked entry-note line.
        /// It acts only when the parameter is set, the balcão item and its
        /// PEC_PECA_DUAS_TRIBUTACOES row are both found, and either QuantidadeComprometida is above
        /// zero or the item's transaction subtype is 'D'.
        /// </summary>
        public void ExclusaoItemAtendimentoBalcaoAjusteQuantidadePecPecaBalcao(int Empresa, int Revenda, long Contato, int ItemEstoque, int? Ordem)
        {
            //So faz algo se o parametro estiver setado
            if (parametro.UsaMaisDeUmaTributacao(Empresa, Revenda))
            {
                ItemAtendimentoBalcaoModel notaEntradaFiltro = repository.BuscaDadosItemAtendimentoBalcao(Empresa, Revenda, Contato, ItemEstoque, Ordem);
                if (notaEntradaFiltro != null)
                {
                    PecPecaDuasTributacoesModel notaItemAtendimento = repository.BuscaPecPecaDuasTributacoes(
                        notaEntradaFiltro.EmpresaNotaFiscalEntrada,
                        notaEntradaFiltro.RevendaNotaFiscalEntrada,
                        notaEntradaFiltro.NumeroNotaFiscalEntrada,
                        notaEntradaFiltro.SerieNotaFiscalEntrada,
                        notaEntradaFiltro.TipoTransacaoNotaFiscalEntrada,
                        notaEntradaFiltro.ContadorNotaFiscalEntrada,
                        notaEntradaFiltro.OrdemItemNf,
                        notaEntradaFiltro.ItemEstoque);
                    if (notaItemAtendimento != null)
                    {
                        // Uses the balcão item's own TipoTransacao, not the entry note's, to read
                        // the subtype.
                        var tipoTransacao = AtendimentoBalcaoModulo.BuscaDadosTransacao(notaEntradaFiltro.TipoTransacao);
                        if (notaEntradaFiltro.QuantidadeComprometida > 0m || tipoTransacao.SubTipoTransacao == 'D')//Se tem a quantidade comprometida
                        {
                            repository.SomaQuantidadePecPecaDuasTributacoes(notaItemAtendimento, notaEntradaFiltro.Quantidade);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an error message when a balcão item's quantity may not be changed, and an empty
        /// string otherwise. It blocks only when the parameter is set, CodigoOrigem is 32, and the
        /// selected item has Comprometido 'S' with QtdeComprometida above zero.
        /// </summary>
        public string PermiteAlterarQuantidadeItemBiTributacao(PecPecaBalcaoChaveModel item)
        {
            if (parametro.UsaMaisDeUmaTributacao(item.Empresa, item.Revenda) && item.CodigoOrigem == 32)
            {
                var itemModel = AtendimentoBalcaoModulo.GetPecaSelecionada(item.Empresa, item.Revenda, item.AtendeBalcao, item.ItemEstoque, item.Ordem);
                if (itemModel is not null)
                {
                    if (itemModel.Comprometido == 'S' && itemModel.QtdeComprometida > 0)
                    {
                        return "Empresa utiliza controle de notas no fluxo de BiTributação, descomprometa o item para alterar a quantidade!";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Adjusts the linked entry-note balance when a committed balcão item's quantity changes,
        /// by the difference between the stored Quantidade and NovaQuantidade. Example: 5 changed
        /// to 3 adds 2 back, 5 changed to 8 subtracts 3, and equal values change nothing. It does
        /// nothing when the parameter is off or the balcão item is not found.
        /// </summary>
        public void AlteraQuantidadeItemBalcaoAjustePecPecaDuasTributacoes(int Empresa, int Revenda, long? Contato, int ItemEstoque, int? Ordem, decimal NovaQuantidade)
        {
            //So faz algo se o parametro estiver setado
            if (parametro.UsaMaisDeUmaTributacao(Empresa, Revenda))
            {
                var waw = repository.BuscaDadosItemAtendimentoBalcao(Empresa, Revenda, Contato, ItemEstoque, Ordem);
                if (waw != null)
                {

                    PecPecaDuasTributacoesModel notaItemAtendimento = repository.BuscaPecPecaDuasTributacoes(
                        waw.EmpresaNotaFiscalEntrada,
                        waw.RevendaNotaFiscalEntrada,
                        waw.NumeroNotaFiscalEntrada,
                        waw.SerieNotaFiscalEntrada,
                        waw.TipoTransacaoNotaFiscalEntrada,
                        waw.ContadorNotaFiscalEntrada,
                        waw.OrdemItemNf,
                        waw.ItemEstoque);
                    //Tem alguma nota associada?
                    if (waw.QuantidadeComprometida > 0m)//Se tem a quantidade comprometida
                    {
                        if (waw.Quantidade > NovaQuantidade)
                        {
                            //Deve devolver item para o estoque da nota
                            var qtdeDevolver = waw.Quantidade - NovaQuantidade;
                            repository.SomaQuantidadePecPecaDuasTributacoes(notaItemAtendimento, qtdeDevolver);
                        }
                        if (waw.Quantidade < NovaQuantidade)
                        {
                            //Deve diminuir item do estoque da nota
                            var qtdeNecessario = NovaQuantidade - waw.Quantidade;
                            repository.SubtraiQuantidadePecPecaDuasTributacoes(notaItemAtendimento, qtdeNecessario);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True whenever the parameter is off. Otherwise true only if BuscaNotasItemSaldoDisponivel
        /// returns at least one entry line for the item.
        /// </summary>
        public bool ItemDisponivelParaSelecao(int empresa, int revenda, int ItemEstoque)
        {
            return (!parametro.UsaMaisDeUmaTributacao(empresa, revenda)
                || repository.BuscaNotasItemSaldoDisponivel(empresa, revenda, ItemEstoque).Count > 0);
        }

        /// <summary>
        /// Straight pass-through to the repository's attendance ordering lookup.
        /// </summary>
        public int BuscaNumeroOrdemAtendimento(int Empresa, int Revenda, long? Contato)
        {
            return repository.BuscaNumeroOrdemAtendimentoBalcao(Empresa, Revenda, Contato);
        }

        /// <summary>
        /// Spreads a requested quantity over the item's entry-note lines in the order the
        /// repository returns them. It returns one ListaItensNotasEntrada per line used, with
        /// QuantidadeUtilizada set. Before a line is used, quantities already reserved on it by
        /// uncommitted lines of the same attendance are deducted. Any quantity no line can cover
        /// comes back as a final entry with EncontrouNotaEntrada false and no note number.
        /// </summary>
        public List<ListaItensNotasEntrada> BuscaNotasEntradaInclusaoItem(int Empresa, int Revenda, int ItemEstoque, double QuantidadeSolicitada, long? Contato, bool RemovePrimeiroItem = false, double QuantidadePrimeiroItemLista = 0)
        {
            List<ListaItensNotasEntrada> notasUtilizaveis = new List<ListaItensNotasEntrada>();

            List<ListaItensNotasEntrada> saldoItemEstoque = repository.BuscaNotasItemSaldoDisponivel(Empresa, Revenda, ItemEstoque);
            List<ItemAtendimentoBalcaoModel> itensDoAtendimento = repository.BuscaDadosItensAtendimentoBalcao(Empresa, Revenda, Contato, ItemEstoque);
            // Worked in double, so the end-of-loop test below needs a tolerance.
            var quantidade_restante = QuantidadeSolicitada;
            if (saldoItemEstoque.Count > 0)
            {
                // Lowers the target by an amount the caller already placed. Example: a request of
                // 10 with QuantidadePrimeiroItemLista 4 leaves 6 to distribute.
                if (RemovePrimeiroItem)
                {
                    quantidade_restante = quantidade_restante - QuantidadePrimeiroItemLista;
                }
                foreach (ListaItensNotasEntrada notaItem in saldoItemEstoque)
                {
                    //Verifico se família já contém esse item lincado na nota
                    if (itensDoAtendimento.Count > 0)
                    {
                        List<ItemAtendimentoBalcaoModel> itensComMesmaNota = itensDoAtendimento.FindAll(item => item.EmpresaNotaFiscalEntrada == notaItem.Empresa
                        && item.RevendaNotaFiscalEntrada == notaItem.Revenda
                        && item.NumeroNotaFiscalEntrada == notaItem.NumeroNotaFiscal
                        && item.SerieNotaFiscalEntrada == notaItem.SerieNotaFiscal
                        && item.TipoTransacaoNotaFiscalEntrada == notaItem.TipoTransacao
                        && item.ContadorNotaFiscalEntrada == notaItem.Contador
                        && item.OrdemItemNf == notaItem.OrdemItemNf);

                        if (itensComMesmaNota.Count > 0)
                        {
                            foreach (var item in itensComMesmaNota)
                            {
                                // Lines with committed quantity are skipped, since
                                // ComprometeItemPecPecaDuasTributacoes already subtracted that
                                // from the stored balance. Uncommitted lines only reduce the
                                // in-memory QuantidadeSaldo of the returned object.
                                if (item.QuantidadeComprometida == 0)
                                {
                                    //Abatemos essa quantidade
                                    notaItem.QuantidadeSaldo = notaItem.QuantidadeSaldo - Convert.ToDouble(item.Quantidade);
                                }
                            }
                        }

                    }

                    // Example: 10 remaining with balances 4 and 8 uses 4, then 6, and stops at 0.
                    // With balances 4 and 3, it uses both and the final entry below carries the
                    // other 3.
                    if (notaItem.QuantidadeSaldo > 0)
                    {
                        notaItem.QuantidadeUtilizada = notaItem.QuantidadeSaldo >= quantidade_restante ? quantidade_restante : notaItem.QuantidadeSaldo;
                        // A line with NumeroNotaFiscal 0 is still used, but marked as not found.
                        notaItem.EncontrouNotaEntrada = notaItem.NumeroNotaFiscal > 0;
                        notasUtilizaveis.Add(notaItem);
                        quantidade_restante -= notaItem.QuantidadeUtilizada;
                    }
                    // The tolerance absorbs rounding left by the double subtractions so the loop
                    // stops at zero.
                    if (quantidade_restante.IsEqual(0, tolerancia: 0.000001))
                    {
                        break;
                    }

                }
            }

            // Also fires when no line has balance, so the whole request comes back as a single
            // entry without a note.
            if (quantidade_restante > 0)
            {
                ListaItensNotasEntrada item = new ListaItensNotasEntrada();
                item.Empresa = Empresa;
                item.Revenda = Revenda;
                item.ItemEstoque = ItemEstoque;
                item.QuantidadeUtilizada = quantidade_restante;
                item.EncontrouNotaEntrada = false;
                notasUtilizaveis.Add(item);
            }


            return notasUtilizaveis;
        }

        /// <summary>
        /// Returns the free balance of the balcão line's linked entry line after deducting its
        /// uncommitted siblings on the same line. Returns 0 when the stored balance is already
        /// below the requested Quantidade. When the request exceeds the result, the ten entry-note
        /// fields of itemBalcao are cleared and written back, unlinking it. Example: balance 10,
        /// sibling 3, request 6 gives 7 and keeps the link; request 8 gives 7 and unlinks.
        /// </summary>
        public double BuscaSaldoAtualNotaAlteracaoQuantidade(PecPecaBalcaoModel itemBalcao)
        {
            double temp = 0;
            var qtdSolicitada = (double)itemBalcao.Quantidade;
            var notaItemAtendimento = repository.BuscaPecPecaDuasTributacoes(itemBalcao.EmpresaNotaFiscalEntrada,
            itemBalcao.RevendaNotaFiscalEntrada,
            itemBalcao.NumeroNotaFiscalEntrada,
            itemBalcao.SerieNotaFiscalEntrada,
            itemBalcao.TipoTransacaoNotaFiscalEntrada,
            itemBalcao.ContadorNotaFiscalEntrada,
            itemBalcao.OrdemItemNf,
            itemBalcao.ItemEstoque);

            if (notaItemAtendimento.QuantidadeSaldo >= (double)itemBalcao.Quantidade)//Se na nota existe saldo suficente
            {
                //Busca lista de itens do atendimento ligados a nota
                var itemLd = repository.BuscaDadosItensAtendimentoBalcao(itemBalcao.Empresa, itemBalcao.Revenda, itemBalcao.AtendeBalcao, itemBalcao.ItemEstoque);

                //Filtro por nf
                var selecaoItemLd = itemLd.FindAll(item =>
                        item.EmpresaNotaFiscalEntrada == notaItemAtendimento.Empresa &&
                        item.RevendaNotaFiscalEntrada == notaItemAtendimento.Revenda &&
                        item.NumeroNotaFiscalEntrada == notaItemAtendimento.NumeroNotaFiscal &&
                        item.SerieNotaFiscalEntrada == notaItemAtendimento.SerieNotaFiscal &&
                        item.TipoTransacaoNotaFiscalEntrada == notaItemAtendimento.TipoTransacao &&
                        item.ContadorNotaFiscalEntrada == notaItemAtendimento.Contador &&
                        item.OrdemItemNf == notaItemAtendimento.OrdemItemNf
                );
                foreach (var item in selecaoItemLd)
                {
                    //Se na lista o item nao for a a linha a ser atualizada
                    //e tambem nao estiver comprometido soma quantidade para retira-la da quantidade utilizada
                    if (item.Ordem != itemBalcao.Ordem && item.QuantidadeComprometida == 0)
                    {
                        notaItemAtendimento.QuantidadeSaldo -= (double)item.Quantidade;
                    }

                }
                temp = notaItemAtendimento.QuantidadeSaldo;
            }

            if (qtdSolicitada > temp)
            {
                //Removemos as associações

                itemBalcao.EmpresaNotaFiscalEntrada = null;
                itemBalcao.RevendaNotaFiscalEntrada = null;
                itemBalcao.NumeroNotaFiscalEntrada = null;
                itemBalcao.SerieNotaFiscalEntrada = null;
                itemBalcao.TipoTransacaoNotaFiscalEntrada = null;
                itemBalcao.ContadorNotaFiscalEntrada = null;
                itemBalcao.OrdemItemNf = null;
                itemBalcao.NfeChaveAcessoEntrada = null;
                itemBalcao.CodigoTributacaoItemEntrada = null;
                itemBalcao.CodFisOpeItemEntrada = null;

                repository.RemoveDadosNotaEntradaItemAtendimento(itemBalcao);


            }
            return temp;
        }
        /// <summary>
        /// Rechecks every uncommitted line of a balcão attendance. A linked line whose entry note
        /// no longer covers its Quantidade is unlinked. Every unlinked line is then spread over
        /// available notes with BuscaNotasEntradaInclusaoItem. The first result updates the
        /// existing line, and each further result adds a new line through
        /// InserirItemNovoComAsInfosDaNota.
        /// </summary>
        public void ValidaItensAtendimentoBiTributacao(int Empresa, int Revenda, long Contato)
        {
            List<PecPecaBalcaoModel> listaItensBalcao = AtendimentoBalcaoModulo.GetPecasSelecionadas(Empresa, Revenda, Contato);

            var todosItens = listaItensBalcao.FindAll(item => item.Comprometido != 'S');
            foreach (var item in todosItens)
            {
                if (item.NumeroNotaFiscalEntrada > 0 && !NotaEntradaAindaTemQuantidadeSolicitadaDoItem(item))
                {
                    item.EmpresaNotaFiscalEntrada = null;
                    item.RevendaNotaFiscalEntrada = null;
                    item.NumeroNotaFiscalEntrada = null;
                    item.SerieNotaFiscalEntrada = null;
                    item.TipoTransacaoNotaFiscalEntrada = null;
                    item.ContadorNotaFiscalEntrada = null;
                    item.OrdemItemNf = null;
                    item.NfeChaveAcessoEntrada = null;
                    item.CodigoTributacaoItemEntrada = null;
                    item.CodFisOpeItemEntrada = null;

                    repository.RemoveDadosNotaEntradaItemAtendimento(item);
                }
                // Runs after the block above, so a line cleared there is relinked in the same
                // pass.
                if (item.NumeroNotaFiscalEntrada == null || item.NumeroNotaFiscalEntrada == 0)
                {
                    List<ListaItensNotasEntrada> notasUtilizaveis = BuscaNotasEntradaInclusaoItem(Empresa, Revenda, item.ItemEstoque, Convert.ToDouble(item.Quantidade), Contato);
                    if (notasUtilizaveis.Count > 0)
                    {
                        // A single result without a note leaves the line unlinked. With several
                        // results, every entry is written, including a trailing one without a
                        // note.
                        if (notasUtilizaveis.Count != 1 || notasUtilizaveis[0].NumeroNotaFiscal != 0)
                        {
                            // qtdeasd counts the entries handled, so only the first one reuses the
                            // existing line.
                            int qtdeasd = 0;
                            foreach (var notaItem in notasUtilizaveis)
                            {
                                if (qtdeasd == 0)
                                {
                                    //Atualiza o item atual da
                                    repository.AtualizarDadosNoRegistroExistenteDaBalcao(notaItem, item);
                                }
                                else
                                {
                                    //Realiza a inserção de um novo item para essa familia
                                    InserirItemNovoComAsInfosDaNota(item, notaItem);
                                }
                                qtdeasd = qtdeasd + 1;
                            }
                        }

                    }

                }

            }




        }

        /// <summary>
        /// When the parameter is set and the balcão line is linked to a note
        /// (NumeroNotaFiscalEntrada above 0), adds the line's QtdeComprometida back to that
        /// entry-note line. Nothing happens if the entry-note row is not found.
        /// </summary>
        public void DescomprometeItemPecPecaDuasTributacoes(int Empresa, int Revenda, long Contato, int ItemEstoque, int? Ordem)
        {
            // The item is read first because the Empresa and Revenda used for the parameter check
            // are taken from it.
            PecPecaBalcaoModel itemAtendimento = AtendimentoBalcaoModulo.GetPecaSelecionada(Empresa, Revenda, Contato, ItemEstoque, Ordem);
            //So faz algo se o parametro estiver setado
            if (parametro.UsaMaisDeUmaTributacao(itemAtendimento.Empresa, itemAtendimento.Revenda))
            {
                if (itemAtendimento.NumeroNotaFiscalEntrada > 0)
                {
                    PecPecaDuasTributacoesModel notaItemAtendimento = repository.BuscaPecPecaDuasTributacoes(itemAtendimento.EmpresaNotaFiscalEntrada,
                    itemAtendimento.RevendaNotaFiscalEntrada,
                    itemAtendimento.NumeroNotaFiscalEntrada,
                    itemAtendimento.SerieNotaFiscalEntrada,
                    itemAtendimento.TipoTransacaoNotaFiscalEntrada,
                    itemAtendimento.ContadorNotaFiscalEntrada,
                    itemAtendimento.OrdemItemNf,
                    itemAtendimento.ItemEstoque);
                    if (notaItemAtendimento != null)
                    {
                        repository.SomaQuantidadePecPecaDuasTributacoes(notaItemAtendimento, itemAtendimento.QtdeComprometida);
                    }
                }
            }

        }

        /// <summary>
        /// True only when the parameter is set and the given transaction's subtype is 'D'.
        /// </summary>
        public bool BloqueiaInclusaoPecasDevolucaoAtendimentoBalcao(int Empresa, int Revenda, string TipoTransacao)
        {
            return parametro.UsaMaisDeUmaTributacao(Empresa, Revenda) && AtendimentoBalcaoModulo.BuscaDadosTransacao(TipoTransacao).SubTipoTransacao == 'D';
        }

        /// <summary>
        /// Writes the upper-cased status letter onto the note header. Returns an empty string, or a
        /// line-break plus 'Erro:' and the message when the update throws, so callers can append
        /// the result without checking it. This class stamps 'P', 'C' and 'F'.
        /// </summary>
        public string BitributacaoControleErros(NotaFiscalRequestModel notaEntrada, String statusBiTributacao)
        {
            try
            {
                repository.AtualizaStatusBitributacaoFatMovimentoCapa(notaEntrada, statusBiTributacao.ToUpper());
            }
            catch (Exception ex)
            {
                return "\nErro: " + ex.Message;
            }

            return "";
        }

        /// <summary>
        /// Requires positive Empresa and Revenda, then returns the repository's pending notes in
        /// NotasPendentes with Codigo 0. On an exception only the message is set.
        /// </summary>
        public ResponseRetorno SelecionaNotaBiTributacoesPendetes(NotaFiscalPendenteRequestModel filtro)
        {
            ResponseRetorno resp = new ResponseRetorno();

            if (filtro.Empresa <= 0 || filtro.Revenda <= 0)
            {
                resp.Mensagem = "É obrigatório o preenchimento dos Campos 'Empresa' e 'Revenda'!";
                return resp;
            }

            try
            {
                resp.NotasPendentes = repository.SelecionaNotaBiTributacoesPendetes(filtro);

            }
            catch (Exception ex)
            {
                resp.Mensagem = "Erro: " + ex.Message;
                return resp;
            }
            resp.Codigo = 0;
            return resp;
        }

        /// <summary>
        /// Loads the pending notes and replays each one, adding one response per note in load
        /// order. Each note is rebuilt with 'R' appended to its TipoAtendimento, for example 'P'
        /// becoming 'PR'. Status 'P' goes back through GravaNotaPecPecaDuasTributacoes and 'C'
        /// through CancelaNotaPecPecaDuasTributacoes. Any other status still adds an empty
        /// response.
        /// </summary>
        public List<ResponseRetorno> ReprocessaNotasPendentes(ReprocessaNFPendentesRequestModel filtro)
        {
            {
                List<ResponseRetorno> respList = new List<ResponseRetorno>();

                if (filtro.Empresa <= 0 || filtro.Revenda <= 0)
                {
                    respList.Add(new ResponseRetorno { Mensagem = "É obrigatório o preenchimento dos Campos 'Empresa' e 'Revenda'!" });
                    return respList;
                }

                ResponseRetorno resp = new ResponseRetorno();

                try
                {
                    resp.NotasPendentes = repository.RetornaNotasPendentes(filtro);


                    foreach (var nota in resp.NotasPendentes)
                    {
                        ResponseRetorno respItem = new ResponseRetorno();
                        NotaFiscalRequestModel notaItem = new NotaFiscalRequestModel();

                        notaItem.Empresa = nota.Empresa;
                        notaItem.Revenda = nota.Revenda;
                        notaItem.NumeroNotaFiscal = nota.NumeroNotaFiscal;
                        notaItem.SerieNotaFiscal = nota.SerieNotaFiscal;
                        notaItem.TipoTransacao = nota.TipoTransacao;
                        notaItem.Contador = nota.Contador;
                        notaItem.TipoAtendimento = nota.TipoAtendimento;
                        notaItem.TipoAtendimento += "R";

                        if (nota.StatusBitributacao.Equals('P'))
                        {
                            respItem = GravaNotaPecPecaDuasTributacoes(notaItem);
                        }
                        else if (nota.StatusBitributacao.Equals('C'))
                        {
                            respItem = CancelaNotaPecPecaDuasTributacoes(notaItem);
                        }

                        respList.Add(respItem);
                    }

                }
                catch (Exception ex)
                {
                    // An exception keeps the responses already collected and puts the error on the
                    // first one, creating that response when the list is empty.
                    if (respList.Count == 0)
                    {
                        respList.Add(new ResponseRetorno());
                    }
                    respList[0].Mensagem = "Erro: " + ex.Message;
                    return respList;
                }
                return respList;
            }
        }
        /// <summary>
        /// Looks up the entry-note line by its seven key fields plus ItemEstoque and subtracts
        /// QuantidadeItem from its balance. With ComprometeItem false the lookup still runs but
        /// nothing is changed.
        /// </summary>
        public void ComprometeItemPecPecaDuasTributacoes(
            int? EmpresaNotaFiscalEntrada,
            int? RevendaNotaFiscalEntrada,
            long? NumeroNotaFiscalEntrada,
            String SerieNotaFiscalEntrada,
            String TipoTransacaoNotaFiscalEntrada,
            int? ContadorNotaFiscalEntrada,
            int? OrdemItemNf,
            int ItemEstoque,
            decimal QuantidadeItem,
            bool ComprometeItem = true)
        {
            PecPecaDuasTributacoesModel notaItemAtendimento = repository.BuscaPecPecaDuasTributacoes(
               EmpresaNotaFiscalEntrada,
               RevendaNotaFiscalEntrada,
               NumeroNotaFiscalEntrada,
               SerieNotaFiscalEntrada,
               TipoTransacaoNotaFiscalEntrada,
               ContadorNotaFiscalEntrada,
               OrdemItemNf,
               ItemEstoque);
            //Tem alguma nota associada?
            if (ComprometeItem)//Se tem a quantidade comprometida
            {
                repository.SubtraiQuantidadePecPecaDuasTributacoes(notaItemAtendimento, QuantidadeItem);
            }

        }

        /// <summary>
        /// Adds a new balcão line for the same item, linked to the given entry-note result. The
        /// selection is built by SelPecaPaiSelectionModulo for QuantidadeUtilizada with
        /// CodigoOrigem 32. Its ContadorItem is set to the repository's next counter plus one
        /// before atendimentoBalcao writes the line.
        /// </summary>
        public void InserirItemNovoComAsInfosDaNota(PecPecaBalcaoModel item, ListaItensNotasEntrada nota)
        {

            DadosIdentificacaoPecaModel dadosItem = new DadosIdentificacaoPecaModel
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                CodigoOrigem = 32,
                ContadorItem = item.Ordem,
                Contato = item.AtendeBalcao,
                ItemEstoque = item.ItemEstoque
            };

            SelPecaPaiInsereNaSelecaoModel selecao = new SelPecaPaiInsereNaSelecaoModel();
            selecao = selPecaPaiSelectionModulo.SelecionaItemFromAtendimentoBalcao(dadosItem, nota.QuantidadeUtilizada);
            selecao.dadosDoItem.ContadorItem = repository.BuscaProximoContadorItem(selecao) + 1;
            selecao.ItemNotaEntrada = nota;
            atendimentoBalcao.GravarItem(selecao);
        }

        /// <summary>
        /// True when the item's Quantidade fits in the balance RetornaSaldoItem reports, with equal
        /// values counting as enough. Example: Quantidade 5 against balance 5 is true, and 6 is
        /// false. It uses its own repository instance rather than the field.
        /// </summary>
        public bool NotaEntradaAindaTemQuantidadeSolicitadaDoItem(PecPecaBalcaoModel item)
        {
            var repos = new PecPecaDuasTributacoesRepositoryModulo();

            PecPecaDuasTributacoesModel saldo = repos.RetornaSaldoItem(item);

            return item.Quantidade <= (decimal)saldo.QuantidadeSaldo;
        }

        /// <summary>
        /// Throws BeltaroException with code 412 in three cases: only one of the two dates is
        /// given, no filter is given at all, or no rows are found. A Contador of 0 counts as a
        /// filter, because the test is Contador &gt;= 0.
        /// </summary>
        public List<ConsultaNotasBitributacaoRetorno> ConsultaNotasBitributacao(ConsultaNotasBitributacaoFiltro filtros)
        {
            if (filtros.DataInicial is not null && filtros.DataFinal is null || filtros.DataInicial is null && filtros.DataFinal is not null)
            {
                throw new BeltaroException("Necessário preencher ambas as datas inicial e final quando uma for preenchida.", 412);
            }

            if (!(filtros.NumeroNotaFiscal > 0 || !String.IsNullOrEmpty(filtros.SerieNotaFiscal) || !String.IsNullOrEmpty(filtros.TipoTransacao) || filtros.Contador >= 0 || filtros.ItemEstoque > 0 || !String.IsNullOrEmpty(filtros.ItemEstoquePublico) || !String.IsNullOrEmpty(filtros.ItemDescricao) || filtros.DataInicial is not null || filtros.DataFinal is not null))
            {
                throw new BeltaroException("Necessário preencher ao menos um filtro para a consulta.", 412);
            }

            List<ConsultaNotasBitributacaoRetorno> resultado = repository.ConsultaNotasBitributacao(filtros);

            if (resultado.Count == 0)
            {
                throw new BeltaroException("Nenhum registro encontrado para os parâmetros informados.", 412);
            }

            return resultado;
        }

        /// <summary>
        /// Runs its own SQL through the base DbContext rather than the repository. It selects entry
        /// rows ('E') with QTDE_SALDO above zero and STATUS 'F' for one Empresa, Revenda and
        /// ITEM_ESTOQUE, joined to PEC_ITEM_ESTOQUE for the public code. QuantidadeUtilizada is
        /// always selected as 0.
        /// </summary>
        public BuscaQtdDisponivel_PecPecaDuasTributacoesModel BuscaQtdDisponivel_PecPecaDuasTributacoes(int empresa, int revenda, int itemEstoque)
        {
            string sql = @" SELECT 
				   PDT.EMPRESA Empresa, 
                   PDT.REVENDA Revenda,        
                   PDT.ITEM_ESTOQUE ItemEstoque, 
                   PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                   PDT.DATA_HORA_ENTRADA_SAIDA DataHoraEntradaSaida, 
                   PDT.OPERACAO_ENTRADA_SAIDA OperacaoEntradaSaida, 
                   PDT.TIPO_OPERACAO TipoOperacao, 
                   PDT.DATA_HORA_DOCUMENTO DataHoraDocumento,  
                   PDT.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                   PDT.SERIE_NOTA_FISCAL SerieNotaFiscal,  
                   PDT.TIPO_TRANSACAO TipoTransacao, 
                   PDT.CONTADOR Contador, 
                   PDT.ORDEM_ITEM_NF OrdemItemNf,  
                   PDT.CODIGO_FCI CodigoFci, 
                   PDT.NFE_CHAVE_ACESSO NfeChaveAcesso, 
                   PDT.ALIQUOTA_ICMS AliquotaIcms, 
                   PDT.ALIQUOTA_ICMS_RET AliquotaIcmsRet, 
                   PDT.CODTRIBUTACAO_ITEM CodtributacaoItem, 
                   PDT.CODFISCAL_OPERACAO CodfiscalOperacao,  
                   PDT.QTDE_NOTA QtdeNota, 
                   PDT.QTDE_SALDO QtdeSaldo, 
                   PDT.STATUS Status, 
                   0 QuantidadeUtilizada  
                   from PEC_PECA_DUAS_TRIBUTACOES PDT 
                   inner join PEC_ITEM_ESTOQUE PIE on (PDT.EMPRESA = PIE.EMPRESA and 
                                               PDT.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) 
                   where PDT.EMPRESA = :empresa
                     and PDT.REVENDA = :revenda
                     and PDT.ITEM_ESTOQUE = :itemEstoque
                     and PDT.OPERACAO_ENTRADA_SAIDA = 'E'
                     and PDT.QTDE_SALDO > 0
                     and PDT.STATUS = 'F' ";

            // The anonymous object's members bind by name to :empresa, :revenda and :itemEstoque,
            // and Obter's result is returned typed as a single model.
            var result = DbContext.Obter<BuscaQtdDisponivel_PecPecaDuasTributacoesModel>(sql, new
            {
                empresa,
                revenda,
                itemEstoque
            });

            return result;
        }
    }
}
