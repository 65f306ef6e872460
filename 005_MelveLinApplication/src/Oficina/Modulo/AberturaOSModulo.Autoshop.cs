/*
 * Opens a service order from a workshop service contact, creates and cancels the quote tied to
 * that contact, and allocates the requested parts for either path. AbrirOSAutoshop and
 * CriarOrcamentoAutoshop each validate first, then open a database transaction and route every
 * requested part through LancaPecasSolicitadas. A non-null order number makes that loop add parts
 * to the order; a null one makes it reserve stock through ReservaPecaOrcada and MovimentacaoItem.
 * Part failures come back as one accumulated message rather than as exceptions, and any non-empty
 * message makes the caller roll back the whole transaction and throw with status 412.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina.Checklist.Listas;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.RENNOTIA;
using MelveLin.Geral;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using System.Collections;
using MelveLin.Application.Ecommerce;
using MelveLin.Application.BeltaroPromo.Motor;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// Opens the service order for a contact. Validation and read-only lookups run before the
        /// transaction starts, so a failed check opens no transaction. After BeginTrasaction, every
        /// write shares dbTransaction and is committed or rolled back as one unit by CommitRollback
        /// at the end.
        /// </summary>
        public void AbrirOSAutoshop(AbrirOSAutoshopRequest request, int? UsuarioAprovador = null, bool origemOS = false)
        {
            // The contact, its default term and its vehicle data are read first; the validations
            // below throw if the contact is missing or has no chassis.
            var atendimento = ofiAtendimentoModulo.ObterManutencaoAtendimento(request.Empresa, request.Revenda, request.Contato);
            var termoPadraoId = moduloOfiParametro.ObterTermoPadraoDefault(request.Empresa, request.Revenda);

            // Order matters here: ValidacoesSituacao reads atendimento.Situacao, so the null check
            // in ValidacoesLocalizaAtendimentoVeiculo must run before it.
            ValidacoesLocalizaAtendimentoVeiculo(request, atendimento);
            ValidacoesSituacao(request, UsuarioAprovador, atendimento);
            ValidaPreencherChecklist(request);



            // The follow-up record is looked up by the contact's chassis, and its Modelo and
            // Chassi are what the new order uses.
            var FichaSeguimento = moduloOfiFichaSeguimento.ObterFichaSeguimento(new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest() { Chassi = atendimento.Chassi });

            // One timestamp fills the emission and conclusion date and time fields, so all four
            // hold the same instant.
            DateTime dataOS = DateTime.Now;
            string mensagemFalhaPecaSolicitada = "";
            var infoCliente = moduloFatCliente.DictionaryFatCliente(atendimento.Cliente);
            var tipoTransacaoOrigem = moduloOfiParametro.ObterTipoTransacaoParametros(request.Empresa, request.Revenda);
            // Throws before the transaction opens when the client is not marked foreign and its
            // tax-id check fails.
            ValidaClienteEstrangeiro(request, atendimento, infoCliente);

            DbTransaction dbTransaction = DbContext.BeginTrasaction();
            // Holds the outcome of the try block. It becomes false when part allocation returns a
            // message or when any exception is caught, and CommitRollback then rolls back.
            var pecasAlocadasComSucesso = true;

            try
            {

                var ordemServico = new AberturaOSModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    UsuarioLogado = request.UsuarioLogado,
                    Cliente = atendimento.Cliente,
                    Contato = request.Contato,
                    Modelo = FichaSeguimento.Modelo,
                    Chassi = FichaSeguimento.Chassi,
                    DataEmissao = dataOS,
                    HoraEmissao = dataOS,
                    ValorVeiculo = "0",
                    CategoriaOS = request.Categoria.ToString(),
                    PrioridadeVeiculo = request.PrioridadeVeiculo?.ToString(),
                    Kilometragem = request.Kilometragem.ToString(),
                    HoraConclusao = dataOS,
                    DataConclusao = dataOS,
                    Perguntas = new PerguntasUsuario()
                    {
                        PerguntaVerificaGeralNFVei = "N",
                        PerguntaLiberadoContratoManutencao = "N",
                        PerguntaAutorizacaoAtendimento = "N",
                        PerguntaMecanicoUsuario = "N",
                        PerguntaGeraContato = "N"
                    },
                    ServicoInterno = atendimento.ServicoInterno,
                    ServicoExterno = atendimento.ServicoExterno,
                    ServicoGarantia = atendimento.ServicoGarantia,
                    TipoTransacaoExterna = tipoTransacaoOrigem.TipoTransacaoExterna,
                    TipoTransacaoInterna = tipoTransacaoOrigem.TipoTransacaoInterna,
                    TipoTransacaoGarantia = tipoTransacaoOrigem.TipoTransacaoGarantia
                };



                // The generated order number may come back in NroOS or in NroOSExt as text. The
                // parse below prefers NroOS and falls back to NroOSExt; if neither parses,
                // numeroOs stays 0.
                var ordemServicoGerada = GerarOSUnica(ordemServico, dbTransaction, true);

                var isNumberNroOS = int.TryParse(ordemServicoGerada.NroOS, out int nroOS);
                var isNumberNroOSExt = int.TryParse(ordemServicoGerada.NroOSExt, out int nroOSExt);

                int numeroOs = 0;
                if (isNumberNroOS)
                    numeroOs = nroOS;
                else if (isNumberNroOSExt)
                    numeroOs = nroOSExt;


                // A 0 number throws status 400 here. It is inside the try, so the catch below
                // turns it into a rollback and a 412 carrying the same message.
                ValidaFalhaGeracaoOs(ordemServicoGerada, numeroOs);

                // A nullable mechanic; the lifted comparison mecanico > 0 is false for null, so no
                // mechanic is written to the order's entries in that case.
                var mecanico = moduloOfiParametro.ObterMecanicoPadraoAutoshop(request.Empresa, request.Revenda, request.UsuarioLogado, dbTransaction);

                if (mecanico > 0)
                {
                    ofiServicoOSModulo.GravaMecanicoEmLancamentosDaOS(request.Empresa, request.Revenda, numeroOs, mecanico.Value, dbTransaction);
                }

                var moduloPapCd = new FormaPagamentoApplicationModulo(this.DbContext);
                var dadosIdentificacao = new DadosIdentificacaoAtendimentoModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    Usuario = request.UsuarioLogado,
                    CodigoOrigem = (int)Origem.MobileAcolhimentoAutomatico
                };
                // When the request has no service type, 'E' is passed as the default.
                moduloPapCd.ConverteFormaPagamentoParaOS(dadosIdentificacao, numeroOs,atendimento.Cliente, request.TipoServicoOs ?? 'E', dbTransaction);



                // Adds each requested part to the new order. The default mechanic is passed as the
                // fallback when a part has no mechanic of its own, and a non-empty result means at
                // least one part failed.
                mensagemFalhaPecaSolicitada = LancaPecasSolicitadas(request, numeroOs, mecanico, dbTransaction, origemOS);

                // Runs even when part allocation has failed, because the outcome is decided only
                // at the end, where a failure rolls back every write made here.
                new OfiPecaOrcamentoModulo(DbContext).AtualizaSituacaoPecasOrcamentoAberturaOS(request.Empresa, request.Revenda, request.Contato, dbTransaction);

                // A default term is recorded on the contact only when the parameters return one.
                if (termoPadraoId != null)
                {
                    var termoPadrao = new OfiAtendimentoObsModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        Observacao = null,
                        TermoPadraoId = termoPadraoId
                    };

                    ofiAtendimentoObsModulo.CriaRegistroOfiAtendimentoObs(termoPadrao, dbTransaction);
                }

                if (!string.IsNullOrEmpty(mensagemFalhaPecaSolicitada))
                {
                    pecasAlocadasComSucesso = false;
                }

            }
            catch (Exception ex)
            {
                // Only an exception whose exact type is BeltaroException passes this test;
                // subclasses do not. Any other exception goes on to become a 412 after rollback.
                if (ex.GetType() == typeof(BeltaroException) && ((BeltaroException)ex).GetStatusCode() == 208)
                {
                    throw; // Manter Lançamento de erro de falta de checklist da fabrica.
                }

                pecasAlocadasComSucesso = false;
                // A part-allocation message already collected takes precedence over the
                // exception's own message.
                if (string.IsNullOrEmpty(mensagemFalhaPecaSolicitada))
                {
                    mensagemFalhaPecaSolicitada = ex.Message;
                }
            }
            CommitRollback(mensagemFalhaPecaSolicitada, pecasAlocadasComSucesso);
        }

        /// <summary>
        /// Ends the transaction opened by the caller. On failure it rolls back first and then
        /// throws, so the caller never returns normally after a rollback.
        /// </summary>
        private void CommitRollback(string mensagemFalha, bool pecasAlocadasComSucesso)
        {
            if (pecasAlocadasComSucesso)
            {
                DbContext.CommitTransaction();
            }
            else
            {
                DbContext.RollbackTransaction();

                throw new BeltaroException(mensagemFalha, statusCode: 412);
            }
        }

        private void ValidaPreencherChecklist(AbrirOSAutoshopRequest request)
        {
            // A true result here is what blocks opening: the error tells the user that at least
            // one mandatory checklist must be filled in.
            var verificarChecklist = ValidaObrigatoriedadeChecklist(request.Empresa, request.Revenda, request.Contato);
            if (verificarChecklist)
            {
                throw new BeltaroException($"Ao menos um checklist obrigatório para este atendimento deverá estar preenchido.", statusCode: 412);
            }
        }

        private void ValidaClienteEstrangeiro(AbrirOSAutoshopRequest request, DTO.Results.Oficina.Atendimento.ManutencaoAtendimentoResult atendimento, IDictionary<string, object> dictionaryCliente)
        {
            string mensagemFalha = "";

            // A null value or any value other than "S" counts as not foreign, so those clients go
            // through the tax-id check.
            if (dictionaryCliente["CLIENTE_ESTRANGEIRO"]?.ToString() != "S")
            {
                // VerificaCnpjCpf fills mensagemFalha through ref, and a true return is what
                // signals the failure thrown below.
                if (VerificaCnpjCpf(request.Empresa, request.Revenda, atendimento.Cliente, ref mensagemFalha, null, true))
                {
                    throw new BeltaroParametrosRequestInvalidos(mensagemFalha);
                }
            }
        }

        private static void ValidaFalhaGeracaoOs(AberturaOSResposta ordemServicoGerada, int numeroOs)
        {
            // Zero or negative means neither number field parsed as a positive integer.
            if (numeroOs <= 0)
            {
                throw new BeltaroException($"Falha na geração da O.S.: {ordemServicoGerada.MensagemCliente}", statusCode: 400);
            }
        }

        private static void ValidacoesSituacao(AbrirOSAutoshopRequest request, int? UsuarioAprovador, DTO.Results.Oficina.Atendimento.ManutencaoAtendimentoResult atendimento)
        {
            // Situations not listed here fall out of the switch without throwing, the same as
            // Aberto.
            switch (atendimento.Situacao)
            {
                case (int)DTO.Models.Oficina.Enums.SituacaoAtendimento.OSAberta:
                    throw new BeltaroException($"[Erro 2803] Ordem de serviço já aberta para o atendimento [{request.Contato}].", statusCode: 412);

                case (int)DTO.Models.Oficina.Enums.SituacaoAtendimento.AprovacaoOrcamento:
                    // A quote awaiting approval does not block opening. Instead, the approval
                    // check runs with the requesting user and the optional approver.
                    MelveLin.Geral.Modulos.GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(request.Empresa, request.Revenda, request.Contato, request.UsuarioLogado,
                        148, $"Aprovar orçamento nro. [{atendimento.NroOrcamento}].", true, UsuarioAprovador, 
                        -1, 'O', 0.0, 0.0, 0.0M, 0.0M, $"Aprovar orçamento nro. [{atendimento.NroOrcamento}].");
                    break;

                case (int)DTO.Models.Oficina.Enums.SituacaoAtendimento.Cancelado:
                    throw new BeltaroException($"[Erro 2804] Atendimento [{request.Contato}] cancelado. Não é possível abrir ordem de serviço.", statusCode: 412);

                case (int)DTO.Models.Oficina.Enums.SituacaoAtendimento.Encerrado:
                    throw new BeltaroException($"[Erro 2805] Atendimento [{request.Contato}] encerrado. Não é possível abrir ordem de serviço.", statusCode: 412);

                case (int)DTO.Models.Oficina.Enums.SituacaoAtendimento.Aberto:
                    //Todos os estados e situações permitidos para abertura de OS
                    break;
            }
        }

        private static void ValidacoesLocalizaAtendimentoVeiculo(AbrirOSAutoshopRequest request, DTO.Results.Oficina.Atendimento.ManutencaoAtendimentoResult atendimento)
        {
            if (atendimento is null)
            {
                throw new BeltaroException($"[Erro 2801] Atendimento [{request.Contato}] não localizado.", statusCode: 412);
            }

            // A contact without a chassis cannot proceed, because the follow-up lookup uses the
            // chassis.
            if (atendimento.Chassi is null)
            {
                throw new BeltaroException($"[Erro 2802] Veículo não definido para o atendimento [{request.Contato}].", statusCode: 412);
            }
        }

        /// <summary>
        /// Copies the order's transaction type onto the contact record.
        /// </summary>
        private void AtualizarTransacaoContato(OfiOrdemServicoModel ordemServico, DbTransaction conexao)
        {
            string tipoTransacao = string.Empty;
            // Priority is external, then warranty, then internal. For example, with ServicoExterno
            // = 1 and ServicoInterno = 1, TransacaoExterna is used.
            if (ordemServico?.ServicoExterno == 1)
            {
                tipoTransacao = ordemServico?.TransacaoExterna;
            }
            else if (ordemServico?.ServicoGarantia == 1)
            {
                tipoTransacao = ordemServico?.TransacaoGarantia;
            }
            else if (ordemServico?.ServicoInterno == 1)
            {
                tipoTransacao = ordemServico?.TransacaoInterna;
            }


            // No update runs when the order is null or no flag picked a non-empty type.
            if (ordemServico is not null && !string.IsNullOrEmpty(tipoTransacao))
            {
                string sql = "UPDATE CAC_CONTATO SET TIPO_TRANSACAO = :tipoTransacao WHERE EMPRESA = :Empresa and REVENDA = :Revenda AND CONTATO = :Contato";

                // The anonymous object's property names (tipoTransacao, Empresa, Revenda, Contato)
                // must match the :named placeholders in the SQL.
                DbContext.Execute(sql, new
                {
                    tipoTransacao,
                    ordemServico.Empresa,
                    ordemServico.Revenda,
                    ordemServico.Contato
                }, conexao, true, false);
            }
        }

        /// <summary>
        /// Creates a quote instead of an order. The same part loop reserves stock and then creates
        /// the quote, and the commit or rollback depends on whether any part failed. On success it
        /// returns the new quote number.
        /// </summary>
        public long CriarOrcamentoAutoshop(DadosIdentificacaoAtendimentoModel infoContato)
        {
            var modOfiOrcamento = new OfiOrcamentoModulo(DbContext);
            
            // A contact that already has a non-cancelled quote is rejected with 400 before any
            // transaction starts.
            if (SolicitacaoContemOrcamento(infoContato))
            {
                throw new BeltaroException($"Solicitação do Atendimento {infoContato.Contato} já possui Orçamento gerado.", "", null, 400);
            }

            // Only the identifying fields are filled, because LancaPecasSolicitadas reads just
            // Empresa, Revenda, Contato and UsuarioLogado from the request.
            var request = new AbrirOSAutoshopRequest
            {
                Contato = infoContato.Contato,
                Empresa = infoContato.Empresa,
                Revenda = infoContato.Revenda,
                UsuarioLogado = infoContato.Usuario
            };

            var transaction = (DbTransaction)DbContext.IniciaTransacao();
            // A null order number sends every part to ReservaPecaOrcada instead of adding it to an
            // order.
            var mensagemFalha = LancaPecasSolicitadas(request, null, null, transaction);

            if (string.IsNullOrEmpty(mensagemFalha))
            {
                var nroOrcamento = new MelveLin.Geral.Modulos.ManipulaOrcamentoModulo(DbContext).CriarOrcamentoAutoshop(infoContato, transaction);

                // Copies the contact's solicitation onto the new quote number inside the same
                // transaction, before the commit.
                modOfiOrcamento.EspelhaSolicitacaoParaOrcamento(infoContato.Empresa, infoContato.Revenda, infoContato.Contato, nroOrcamento, transaction);

                DbContext.CommitTransaction();
                
                return nroOrcamento;
            }
            else
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException(mensagemFalha, statusCode: 412);
            }
        }

        /// <summary>
        /// Cancels the contact's active quote. With a caller-supplied transaction it neither
        /// commits nor rolls back, and exceptions reach the caller unchanged. Without one, it opens
        /// its own transaction and replaces any failure with a 412 after rollback.
        /// </summary>
        public void CancelarOrcamentoAutoshop(CancelaOrcamentoModel request, DbTransaction transaction = null)
        {
            var infoContato = new DadosIdentificacaoAtendimentoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = request.Contato,
                CodigoOrigem = (int)Origem.MobileAcolhimentoAutomatico
            };

            // The existence check runs before the permission check, so a contact with no active
            // quote gets this 400 whatever the user's permissions.
            if (!SolicitacaoContemOrcamento(infoContato, transaction)) 
            {
                throw new BeltaroException(statusCode: 400, message: $"[Erro 2657] Nenhum orçamento encontrado para o contato {infoContato.Contato}.");
            }

            var manipularOrcamento = new ManipulaOrcamentoModulo();
            var nroOrcamento = manipularOrcamento.BuscaNroOrcamentoSolicitacao(request.Empresa, request.Revenda, request.Contato);

            // The user must hold function 127 to cancel; the quote number is looked up first so
            // the error can name it.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario, 127))
            {
                throw new BeltaroException($"O usuário não tem permissão para cancelar o orçamento {nroOrcamento}. Função necessária: 127.", statusCode: 412);
            }

            var dadosOrcamento = new DadosIdentificacaoOrcamentoModel()
            {
                InfoContato = infoContato,
                NumeroOrcamento = nroOrcamento
            };

            if (transaction != null)
            {
                var moduloOrcamento = new MelveLin.Geral.Modulos.ManipulaOrcamentoModulo(DbContext, transaction);
                // The two true flags are passed the same way on both paths, so cancellation
                // behaves alike with or without a caller transaction.
                moduloOrcamento.CancelaOrcamento(dadosOrcamento, System.DateTime.Now, true, true);
            }
            else
            {
                DbTransaction dbTransaction = DbContext.BeginTrasaction();
                try
                {
                    new MelveLin.Geral.Modulos.ManipulaOrcamentoModulo(DbContext, dbTransaction).CancelaOrcamento(dadosOrcamento, System.DateTime.Now, true, true);
                    DbContext.CommitTransaction();
                }
                catch
                {
                    DbContext.RollbackTransaction();
                    throw new BeltaroException(statusCode: 412, message: $"Não foi possível atualizar a situação do orçamento {nroOrcamento} para 8 (cancelado).");
                }
            }
        }

        public bool SolicitacaoContemOrcamento(DadosIdentificacaoAtendimentoModel infoContato, DbTransaction transaction = null)
        {
            // Counts the contact's solicitation rows that hold a quote number whose quote is not
            // in situation 8, which the cancel path describes as cancelled. The outer join
            // together with COALESCE to 0 means a quote number with no matching quote row still
            // counts as active.
            var select = @"SELECT COUNT(1) 
                            FROM OFI_SOLICITACAO OFS
							    LEFT OUTER JOIN OFI_ORCAMENTO OFR 
			                    ON OFS.NRO_ORCAMENTO = OFR.NRO_ORCAMENTO and 
			                    OFR.EMPRESA = OFS.EMPRESA and
			                    OFR.REVENDA = OFS.REVENDA
							WHERE
							    OFS.EMPRESA = :Empresa AND 
                                OFS.REVENDA = :Revenda AND 
                                OFS.CONTATO = :Contato AND 
                                OFS.NRO_ORCAMENTO IS NOT NULL AND 
							    COALESCE(OFR.SITUACAO,0) <> 8";

            // Any count above zero returns true. Without a transaction the query runs outside one.
            return DbContext.ExecuteScalar<int>(select, new
            {
                infoContato.Empresa,
                infoContato.Revenda,
                infoContato.Contato
            }, transaction) > 0;
        }

        /// <summary>
        /// Processes each requested part of the contact. A failure on one part is caught and folded
        /// into the returned message, so the loop still attempts the rest. An empty string means
        /// every part succeeded, and so does having no parts at all.
        /// </summary>
        private string LancaPecasSolicitadas(AbrirOSAutoshopRequest request, int? numeroOs, int? mecanico, DbTransaction dbTransaction, bool origemOs = false)
        {
            var mensagemFalha = "";
            var pecas = ObtemListaPecaSolicitada(request.Empresa, request.Revenda, request.Contato, dbTransaction);

            if (pecas != null && pecas.Count > 0)
            {
                var moduloOrdemServico = new OrdemServicoModulo(DbContext);
                var moduloMovimentaItem = new MelveLin.Geral.Modulos.MovimentaItemModulo(DbContext);
                var estoqueEcommerceModulo = new EstoqueEcommerceModulo(DbContext);

                foreach (var peca in pecas)
                {
                    try
                    {
                        // Reloads the stored requested-part record by solicitation and entry
                        // number; a null entry number is looked up as 0.
                        var ofiPecaSolicitada = moduloOfiPecaSolicitada.ObterOfiPecaSolicitada(peca.Empresa, peca.Revenda, peca.Contato, peca.Solicitacao, peca.NroLancamento.GetValueOrDefault(0), dbTransaction);

                        var dadosPecaOS = new DadosIdentificacaoPecaModel
                        {
                            CodigoOrigem = (int)MelveLin.DTO.Models.Geral.Origem.MobileAcolhimentoAutomatico,
                            ContadorItem = peca.NroLancamento,
                            Contato = peca.Contato,
                            Empresa = peca.Empresa,
                            ItemEstoque = ofiPecaSolicitada.ItemEstoque.GetValueOrDefault(0),
                            Revenda = peca.Revenda,
                            Usuario = request.UsuarioLogado
                        };

                        var pecaSelecionada = selPecaPaiSelectionModulo.SelecionaItemFromAtendimentoAutoShop(dadosPecaOS, peca.Solicitacao, dbTransaction);

                        if (numeroOs is not null)
                        {

                            // A part-specific mechanic wins. When that lookup returns 0, the
                            // order's default mechanic is used, which may be null.
                            var mecanicoPeca = selPecaPaiSelectionModulo.VerificaMecanicoPeca(peca.Empresa, peca.Revenda, peca.Contato, peca.Solicitacao, ofiPecaSolicitada.ItemEstoque.GetValueOrDefault(0), peca.NroLancamento.GetValueOrDefault(0), dbTransaction);

                            pecaSelecionada.Mecanico = mecanicoPeca == 0 ? mecanico : mecanicoPeca;

                            // The returned record replaces the local one, so the ecommerce update
                            // below uses the item and kit as they stand after inclusion.
                            ofiPecaSolicitada = moduloOrdemServico.IncluiPeca(ofiPecaSolicitada, pecaSelecionada, numeroOs.Value, dbTransaction, origemOs);
                        }
                        else
                        {
                            ofiPecaSolicitada = ReservaPecaOrcada(ofiPecaSolicitada, moduloMovimentaItem, dbTransaction);
                        }

                        // Runs only after the part was included or reserved without throwing.
                        // ItemEstoque.Value throws if the item is null, and that failure is caught
                        // like any other.
                        estoqueEcommerceModulo.AtualizaDataEcommerceItensKit(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value, ofiPecaSolicitada.Kit, dbTransaction);
                    }
                    catch (Exception ex)
                    {
                        // The message built so far is passed in, so failures across several parts
                        // accumulate into one message.
                        mensagemFalha = MsgFalha(numeroOs, dbTransaction, mensagemFalha, peca, ex);
                    }
                }
            }

            return mensagemFalha;
        }

        //Método responsável por validar qual a situação da peça solicitada e efetuar sua alocação.
        private OfiPecaSolicitadaModel ReservaPecaOrcada(OfiPecaSolicitadaModel ofiPecaSolicitada, MelveLin.Geral.Modulos.MovimentaItemModulo movimentaItemModulo, DbTransaction dbTransaction)
        {
            // Reads the zero-stock parameter, the purchase-provision flag and the available
            // quantity before deciding. The movement call runs before the situation check, so it
            // also runs for parts that are already allocated.
            var ofiParametroModulo = new OfiParametroModulo(DbContext);
            var estoqueZero = ofiParametroModulo.ObterAutoshopEstoqueZero(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, dbTransaction);

            var qtdSolicitada = ofiPecaSolicitada.Quantidade.GetValueOrDefault();

            var providencia = new OfiPecaPendenteModulo(DbContext).ItemDeProvidenciaCompra(ofiPecaSolicitada, dbTransaction);

            // The returned value is treated as the quantity available for the item and is compared
            // with the requested quantity below.
            decimal disponivel = (decimal)movimentaItemModulo.MovimentaItem(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.ItemEstoque.Value,
                EstoqueSaldo.Disponivel.ToString().ToUpper(), D4SomaReserva.Oficina.ToString().ToUpper(), (double)(ofiPecaSolicitada.Quantidade.GetValueOrDefault(0)), null, dbTransaction);

            // A part already allocated is returned unchanged, so a repeated run does not reserve
            // it again.
            if (ofiPecaSolicitada.Situacao.GetValueOrDefault() != (int)SituacaoPecaSolicitada.Alocada)
            {
                // The 0.001 tolerance absorbs rounding. For example, with 3 requested and 2.9995
                // available, 2.9995 >= 2.999 passes. Zero stock or a provision flag also lets a
                // short part through.
                if ((disponivel >= (ofiPecaSolicitada.Quantidade.GetValueOrDefault(0) - 0.001M)) || estoqueZero || providencia)
                {
                    ofiPecaSolicitada = MovimentacaoItem(ofiPecaSolicitada, movimentaItemModulo, disponivel, qtdSolicitada, estoqueZero, dbTransaction, providencia);
                }

                else
                {
                    // Reached only when stock is short and neither zero stock nor provision
                    // applies. The exception is caught by the part loop and becomes part of the
                    // failure message.
                    throw new BeltaroParametrosRequestInvalidos($"quantidade solicitada [{ofiPecaSolicitada.Quantidade}] maior do que a quantidade disponível [{disponivel}].");
                }
            }


            return ofiPecaSolicitada;
        }

        //Método que Altera Quantidade solicitada caso o Estoque Zero esteja ligado e exista itens disponiveis.
        private OfiPecaSolicitadaModel AlteraQuantidadeItemEstoqueZero(OfiPecaSolicitadaModel ofiPecaSolicitada, MelveLin.Geral.Modulos.MovimentaItemModulo movimentaItemModulo, TelAtendimentoModulo telAtendimento, decimal disponivel, DbTransaction dbTransaction)
        {
            // Quantidade is the available amount cast to int, which drops any fraction: 3.7
            // available becomes 3.
            var request = new QuantidadeItemOrcamentoRequest
            {
                Empresa = ofiPecaSolicitada.Empresa,
                Contato = ofiPecaSolicitada.Contato,
                Revenda = ofiPecaSolicitada.Revenda,
                Cliente = cacContatoModulo.ObterCliente(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction),
                CodigoOrigem = (int)Origem.MobileAcolhimentoAutomatico,
                Usuario = ofiPecaSolicitada.Usuario,
                Quantidade = (int)disponivel,
                ItemEstoque = ofiPecaSolicitada.ItemEstoque.Value,
                NroLancamento = ofiPecaSolicitada.NroLancamento,
                NroSolicitacao = ofiPecaSolicitada.NroSolicitacao,
                TipoServicoOS = beltaroPromoMotor.RetornarTipoServicoOS(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, dbTransaction).ToString(),
            };

            // Changes the stored quantity first. The record is then reloaded so that the
            // reservation below works on the updated line.
            telAtendimento.AtendimentoOficinaAlterarQuantidadePeca(request, dbTransaction);

            ofiPecaSolicitada = moduloOfiPecaSolicitada.ObterOfiPecaSolicitada(ofiPecaSolicitada.Empresa, ofiPecaSolicitada.Revenda, ofiPecaSolicitada.Contato, ofiPecaSolicitada.NroSolicitacao, ofiPecaSolicitada.NroLancamento, dbTransaction);

            //Reservar Peça que tem estoque
            moduloOfiPecaSolicitada.MovimentaItem(ofiPecaSolicitada, movimentaItemModulo, dbTransaction, (double)disponivel);

            return ofiPecaSolicitada;
        }


        /// <summary>
        /// Decides how much of a requested part to reserve. From ReservaPecaOrcada every case lands
        /// in one branch: full stock is allocated, partial stock under zero-stock is split, and the
        /// rest become pending purchase. Every path ends by saving the record.
        /// </summary>
        private OfiPecaSolicitadaModel MovimentacaoItem(OfiPecaSolicitadaModel ofiPecaSolicitada, MelveLin.Geral.Modulos.MovimentaItemModulo movimentaItemModulo, decimal disponivel, decimal qtdSolicitada, bool estZero, DbTransaction dbTransaction, bool providencia)
        {
            // Split case, for example 5 requested, 3 available, zero stock on and no provision:
            // the line is cut to 3 and reserved, 2 are registered as pending, and the line ends
            // Alocada with quantity 3.
            if ((estZero && !providencia) && (qtdSolicitada > disponivel) && disponivel > 0)
            {
                var telAtendimento = new TelAtendimentoModulo(DbContext);

                // Altera o primeiro registro para a quantidade que tem em estoque
                ofiPecaSolicitada = AlteraQuantidadeItemEstoqueZero(ofiPecaSolicitada, movimentaItemModulo, telAtendimento, disponivel, dbTransaction);

                // Registrar os outros itens da peça como pendentes.
                int QtdItensPendentes = Convert.ToInt32(qtdSolicitada - disponivel);

                ofiPecaSolicitada = PecaEstoqueZero(ofiPecaSolicitada, QtdItensPendentes, telAtendimento, dbTransaction);

                // These fields are set after PecaEstoqueZero returns, so the saved record shows
                // the reserved amount and not the pending one.
                ofiPecaSolicitada.Quantidade = disponivel;
                ofiPecaSolicitada.QtdAlocada = ofiPecaSolicitada.Quantidade;
                ofiPecaSolicitada.Situacao = (int)SituacaoPecaSolicitada.Alocada;
            }

            else
            {
                // Same 0.001 tolerance as in ReservaPecaOrcada. When stock covers the request, the
                // full requested quantity is reserved and added to any quantity already allocated,
                // where a null allocation counts as 0.
                if (disponivel >= (ofiPecaSolicitada.Quantidade.GetValueOrDefault(0) - 0.001M))
                {
                    moduloOfiPecaSolicitada.MovimentaItem(ofiPecaSolicitada, movimentaItemModulo, dbTransaction, (double)ofiPecaSolicitada.Quantidade.GetValueOrDefault(0));

                    ofiPecaSolicitada.QtdAlocada = ofiPecaSolicitada.QtdAlocada.GetValueOrDefault() + ofiPecaSolicitada.Quantidade;
                    ofiPecaSolicitada.Situacao = (int)SituacaoPecaSolicitada.Alocada;

                    if (providencia)
                    {
                        // A provision-flagged part that was covered from stock also has its
                        // pending-provision record updated.
                        new OfiPecaPendenteModulo(DbContext).AtualizaItemProvidencia(ofiPecaSolicitada, dbTransaction);
                    }

                }
                else if ((estZero && (disponivel <= 0)) || providencia)
                {
                    // Zero stock with nothing available, or a provision flag with short stock,
                    // marks the part as pending for the buyer without reserving anything.
                    ofiPecaSolicitada.Situacao = (int)SituacaoPecaSolicitada.PendenteComprador;
                }
            }

            // Saves the record whatever branch ran, including a case where the situation was left
            // unchanged.
            moduloOfiPecaSolicitada.AlteraOfiPecaSolicitada(ofiPecaSolicitada, dbTransaction);

            return ofiPecaSolicitada;
        }




    }
}
