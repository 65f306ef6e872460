/*
 * Validates and opens workshop service orders (OS) for a contact inside the caller's database
 * transaction, then writes the records that go with the opening. ImprimeOS reads the vehicle
 * follow-up record and the workshop parameters once. It then runs brand-specific mileage updates,
 * a credit and approved-budget gate, service-type blocks and field checks, and only after all of
 * these calls ComprometeItens and GravaOS. Opcao 1 writes one OS of type T; any other value writes
 * one OS per service type found for the agenda code, in the order E, I, G, R. A broken rule throws
 * BeltaroException, while several blocks return silently, and the method never commits or rolls
 * back the transaction itself.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// Monta DTO para impressão
        /// </summary>
        /// <param name="Opcao">1 - OS Completa, 2 OS Detalhada.</param>
        public void ImprimeOS(DTO.Models.Oficina.AberturaOSModel model, ref System.Data.Common.DbTransaction conexao, ref DTO.Models.Oficina.AberturaOSResposta modelResposta, int Opcao,
                            string PerguntaMecanicoUsuario = null, string PerguntaGeraContato = null, bool isAutoshop = false)
        {
            // Credit-gate flags: bloqCredito is set by the per-service-type parameters, and
            // bloqueioTemporario by the credit result and the release check. Both must be true,
            // with situacaoCredito above 0, before approval for function 143 is requested.
            bool analisarCredito = false;
            bool bloqCredito = false;
            bool bloqueiaDebitoRevisao = false;
            bool bloqueioTemporario = false;
            // situacaoCredito stays 0 unless the credit gate runs; any value above 0 is treated as
            // a credit problem, and 9 selects the unapproved-registration note in the approval
            // record.
            int situacaoCredito = 0;
            int impedirDebitoRevisao = 0;
            // comandoExecSP carries messages back by ref from SolicitacaoAprovada and
            // BloqueioPorTipoServico, so it is cleared before each of those uses.
            string comandoExecSP = "";
            // Collects the service-type letters handed to the after-sales contact in the multi-OS
            // path.
            string tipoServicoAux = "";
            // The dealer module supplies Marca and TipoMarca, which choose the brand-specific
            // branches below.
            MelveLin.Geral.Modulos.GerRevendaModulo revenda = new MelveLin.Geral.Modulos.GerRevendaModulo(model.Empresa, model.Revenda);
            // Follow-up record keyed by chassis. Its CHASSI value, not model.Chassi, is the key of
            // the mileage update and the value checked for presence later.
            IDictionary<string, object> ofiFichaSeguimento = moduloOfiFichaSeguimento.DictionaryOfiFichaSeguimento(model.Chassi, conexao);
            // Parameter flags are compared as the strings S or N; the null-conditional ToString
            // makes a null value unequal to both.
            IDictionary<string, object> ofiParametro = moduloOfiParametro.OfiParametroDictionary(model.Empresa, model.Revenda, conexao);

            // For these brands the mileage is required and written to the follow-up record before
            // any other check. It therefore stays updated even if the opening fails later, unless
            // the caller rolls the transaction back.
            if ((revenda.Marca == "VW") || (revenda.Marca == "DRARORO") || (revenda.Marca == "MITS") || (revenda.Marca == "SUZU"))
            {
                if (string.IsNullOrEmpty(model.Kilometragem))
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "Quilometragem" + " deve ser preenchido.");
                }
                // The KM timestamp comes from the database clock via DataHoraBD.
                DbContext.Execute(@"update OFI_FICHA_SEGUIMENTO 
                   set KM_ATUAL = :kilometragem,
                    DTA_ATUALIZACAO_KM = :dtaAtualizacaoKM
                  where CHASSI = :chassi ", new
                {
                    kilometragem = model.Kilometragem, dtaAtualizacaoKM = funcoesGerais.DataHoraBD(),
                    chassi = ofiFichaSeguimento["CHASSI"]?.ToString()
                }, conexao);
            }

            // bloqCredito becomes true when the client-without-credit block is on and the contact
            // has some service type whose own block flag is S. The && and || short-circuit, so
            // ExisteTipoServico is queried only for enabled types and stops at the first match.
            if (ofiParametro["BLOQUEAR_CLIENTE_SEM_CREDITO"]?.ToString() == "S")
            {
                // Analisar bloqueio por tipo de Serviço em parâmetros OFI

                if ((ofiParametro["BLOQUEAR_SEM_CRED_EXT"]?.ToString() == "S" && ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "E"
                    , model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao)) || 
                    (ofiParametro["BLOQUEAR_SEM_CRED_REV"]?.ToString() == "S" && ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "R"
                    , model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao)) || 
                    (ofiParametro["BLOQUEAR_SEM_CRED_GAR"]?.ToString() == "S" && ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "G"
                    , model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao)) ||
                    (ofiParametro["BLOQUEAR_SEM_CRED_INT"]?.ToString() == "S" && ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "I"
                    , model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao)))
                {
                    bloqCredito = true;
                }
                // For SCA dealers the C service type also triggers the block, governed by the
                // warranty flag BLOQUEAR_SEM_CRED_GAR.
                if (revenda.Marca == "SCA")
                {
                    if ((ofiParametro["BLOQUEAR_SEM_CRED_GAR"]?.ToString() == "S" && ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "C"
                        , model.NroOSExt, model.NroOSInt, model.NroOSGar, model.NroOSRev, conexao)))
                    {
                        bloqCredito = true;
                    }
                }
            }
            // Budget record for the client and contact. When it is null, both the conclusion-date
            // defaults and the whole credit and budget gate are skipped.
            IDictionary<string, object> conAtendimentoOrc = DictionaryConAtendimentoOrc(model.Empresa, model.Revenda, model.Cliente, model.Contato, conexao);
            if (conAtendimentoOrc != null)
            {
                // MB and RENNOTIA dealers with TipoMarca C use the planned date when there is no
                // delivery date yet. Otherwise, and for every other brand, only a delivery date
                // fills the promised date. Example: DTA_ENTREGA null, DTA_PREVISTA set and
                // TipoMarca C give the planned value.
                if (revenda.Marca == "MB" || revenda.Marca == "RENNOTIA")
                {
                    if (revenda.TipoMarca == "C" && conAtendimentoOrc["DTA_ENTREGA"] == null && conAtendimentoOrc["DTA_PREVISTA"] != null)
                    {
                        // Both fields take the same value: the date part goes to DataConclusao and
                        // the full timestamp to HoraConclusao, which the promised-time check
                        // recombines.
                        model.DataConclusao = conAtendimentoOrc["DTA_PREVISTA"].ToString().ToDate().Date;
                        model.HoraConclusao = conAtendimentoOrc["DTA_PREVISTA"].ToString().ToDateTime();
                    }
                    else if (conAtendimentoOrc["DTA_ENTREGA"] != null && conAtendimentoOrc != null)
                    {
                        model.DataConclusao = conAtendimentoOrc["DTA_ENTREGA"].ToString().ToDate().Date;
                        model.HoraConclusao = conAtendimentoOrc["DTA_ENTREGA"].ToString().ToDateTime();
                    }
                }
                else if (conAtendimentoOrc["DTA_ENTREGA"] != null && conAtendimentoOrc != null)
                {
                    model.DataConclusao = conAtendimentoOrc["DTA_ENTREGA"].ToString().ToDate().Date;
                    model.HoraConclusao = conAtendimentoOrc["DTA_ENTREGA"].ToString().ToDateTime();
                }
            }

            // Limit and available credit are filled by ref by the credit check.
            decimal? limCliente = 0;
            decimal? disponivel = 0;

            if (conAtendimentoOrc != null)
            {
                // The gate runs only when a credit block was triggered or an approved budget is
                // required.
                if (bloqCredito || ofiParametro["BLOQUEAR_SEM_ORCAMENTO"]?.ToString() == "S")
                {
                    // A non-numeric CLIENTE_FATURAMENTO leaves clienteFaturamento at 0; without
                    // SAP this gives situacaoCredito 1, a credit problem.
                    bool clienteValido = int.TryParse(conAtendimentoOrc["CLIENTE_FATURAMENTO"].ToString(), out int clienteFaturamento);
                    // Without SAP integration, a valid billing client gets a real credit check.
                    // With SAP the result is fixed at 0, meaning no problem; without SAP and with
                    // an invalid client it is 1.
                    if (!usaIntegracaoSAP && clienteValido)
                    {
                        situacaoCredito = FuncoesGerais.VerificaCreditoClienteB(model.Empresa, model.Revenda, model.Contato, 1, 0, clienteFaturamento, 1, string.Empty, DateTime.Now, ref limCliente, ref disponivel, null, false);
                    }
                    else if (usaIntegracaoSAP)
                    {
                        situacaoCredito = 0;
                    }
                    else
                    {
                        situacaoCredito = 1;
                    }

                    // A credit problem becomes a temporary block unless LiberaAtendimentoOFI
                    // releases this contact and chassis.
                    if (situacaoCredito > 0)
                        bloqueioTemporario = !funcoesGeraisOficina.LiberaAtendimentoOFI(model.Empresa, model.Revenda, model.Contato, model.Chassi, conexao);
                    else
                        bloqueioTemporario = false;

                    // The result is read below as whether an approved budget exists for the
                    // service types enabled by the four per-type parameters. It stays false when
                    // the budget rule is off.
                    if (ofiParametro["BLOQUEAR_SEM_ORCAMENTO"]?.ToString() == "S")
                    {
                        bloqueiaDebitoRevisao = funcoesGeraisOficina.VerificaOrcamentoAprovado(model.Empresa, model.Revenda, model.Contato,
                            ofiParametro["BLOQUEAR_SEM_ORCAMENTO_EXT"]?.ToString(),
                            ofiParametro["BLOQUEAR_SEM_ORCAMENTO_INT"]?.ToString(),
                            ofiParametro["BLOQUEAR_SEM_ORCAMENTO_GAR"]?.ToString(),
                            ofiParametro["BLOQUEAR_SEM_ORCAMENTO_REV"]?.ToString(),
                            conexao);
                    }

                    // analisarCredito stays true unless VER_SITCREDITO_ORCAMENTO_APR and
                    // VERIFICAR_CREDITO_COM_ORC are both N or empty.
                    analisarCredito = true;

                    if ((ofiParametro["VER_SITCREDITO_ORCAMENTO_APR"]?.ToString() == "N") || (string.IsNullOrEmpty(ofiParametro["VER_SITCREDITO_ORCAMENTO_APR"]?.ToString())))
                    {
                        if ((ofiParametro["VERIFICAR_CREDITO_COM_ORC"]?.ToString() == "N") || (string.IsNullOrEmpty(ofiParametro["VERIFICAR_CREDITO_COM_ORC"]?.ToString())))
                        {
                            analisarCredito = false;
                        }
                    }

                    // VERIFICAR_CREDITO_COM_ORC = S forces both block flags on, overriding any
                    // release from LiberaAtendimentoOFI. Approval is then requested whenever
                    // situacaoCredito is above 0.
                    if (ofiParametro["VERIFICAR_CREDITO_COM_ORC"]?.ToString() == "S")
                    {
                        bloqueioTemporario = true;
                        bloqCredito = true;
                    }
                    // With the budget rule on, a missing approved budget always throws. With
                    // credit analysis off and a budget present, the chain ends and credit is not
                    // checked; only in the other cases does the credit branch run. Example: budget
                    // rule S, both verify parameters N, budget approved and situacaoCredito 3 give
                    // no approval request.
                    if ((ofiParametro["BLOQUEAR_SEM_ORCAMENTO"]?.ToString() == "S") && (analisarCredito == false))
                    {
                        if (!bloqueiaDebitoRevisao)
                        {
                            throw new MelveLin.ExceptionManager.BeltaroException("Para abertura da OS deve-se ter um orçamento aprovado.");
                        }
                    }
                    else if ((ofiParametro["BLOQUEAR_SEM_ORCAMENTO"]?.ToString() == "S") && (bloqueiaDebitoRevisao == false))
                    {
                        throw new MelveLin.ExceptionManager.BeltaroException("Para abertura da OS deve-se ter um orçamento aprovado.");
                    }
                    else if ((bloqueioTemporario && bloqCredito) && (situacaoCredito > 0))
                    {
                        comandoExecSP = "";
                        // SolicitacaoAprovada reports through AguardandoAprovacao and
                        // comandoExecSP by ref. A request still waiting for approval stops the
                        // opening with that message.
                        if (!funcoesGeraisOficina.SolicitacaoAprovada(model.Empresa, model.Revenda, model.Contato, 143, model.UsuarioLogado, ref AguardandoAprovacao, 0, 0, 0, 0, false, ref comandoExecSP, conexao))
                        {
                            if (AguardandoAprovacao)
                            {
                                throw new MelveLin.ExceptionManager.BeltaroException(comandoExecSP);
                            }

                            // When there is no approval yet, the client's BLOQUEIO_CREDITO code
                            // picks the note added to the response. The value 5 means suspended
                            // sales; anything else points to the finance department.
                            if (DbContext.ExecuteScalar<string>(@"Select BLOQUEIO_CREDITO from FAT_CLIENTE 
                                        Where CLIENTE = :Cliente", new
                            {
                                Cliente = clienteFaturamento
                            }, conexao).ToInt() == 5)
                            {
                                // Notes are appended with a leading newline, so the response can
                                // gather several of them across checks.
                                modelResposta.MensagemCliente += "\n Cliente com venda suspensa.";
                            }
                            else
                            {
                                modelResposta.MensagemCliente += "\n Para venda a prazo, consulte o departamento financeiro";
                            }

                            // A user who holds function 143 approves the request themselves. An
                            // approval row is inserted with the same user as requester and
                            // approver and APROVADO = S, and the opening continues.
                            if (funcoesGerais.PermissaoFuncao(model.UsuarioLogado, 143, conexao))
                            {
                                const string comandoSQL = @"Insert into GER_APROVACAO 
                                                (EMPRESA, 
                                                 REVENDA, 
                                                 APROVACAO, 
                                                 CONTATO, 
                                                 FUNCAO , 
                                                 TIPO_OPERACAO, 
                                                 USUARIO_SOLIC, 
                                                 USUARIO_APROV, 
                                                 APROVADO, 
                                                 PER_SOLICITADO,
                                                 PER_APROVADO, 
                                                 VAL_SOLICITADO, 
                                                 VAL_APROVADO, 
                                                 OBS_IDA,  
                                                 OBS_VOLTA,
                                                 DTA_INCLUSAO) 
                                      values (:empresa, 
                                              :revenda, 
                                              :aprovacao, 
                                              :contato, 
                                              :funcao, 
                                              :tipoOperacao, 
                                              :usuarioSolic, 
                                              :usuarioAprov, 
                                              :aprovado, 
                                              :perSolicitado, 
                                              :perAprovado, 
                                              :valSolicitado, 
                                              :valAprovado, 
                                              :ObsIDA, 
                                              :ObsVolta,
                                              :DtaInclusao)";

                                // The approval number comes from BuscaProximoNumeroEmGerNumerador
                                // inside the same transaction. Percentages and values are zero,
                                // and the outgoing note depends on whether situacaoCredito is 9.
                                base.DbContext.Execute(comandoSQL, new
                                {
                                    empresa = model.Empresa,
                                    revenda = model.Revenda,
                                    aprovacao = funcoesGeraisOficina.BuscaProximoNumeroEmGerNumerador(model.Empresa, model.Revenda, "APROVACAO", "GER_APROVACAO", conexao),
                                    contato = model.Contato,
                                    funcao = 143,
                                    tipoOperacao = "O",
                                    usuarioSolic = model.UsuarioLogado,
                                    usuarioAprov = model.UsuarioLogado,
                                    aprovado = "S",
                                    perSolicitado = 0,
                                    perAprovado = 0,
                                    valSolicitado = 0d,
                                    valAprovado = 0d,
                                    ObsIDA = situacaoCredito == 9 ? "Cliente sem cadastro aprovado " : "Cliente com problemas na situação financeira",
                                    ObsVolta = "",
                                    DtaInclusao = funcoesGerais.DataHoraBD(conexao)
                                }, conexao);
                            }
                            else
                            {
                                // Without function 143 the opening stops, throwing the approval
                                // message with this note added.
                                comandoExecSP += "\nCliente com problema de crédito/cadastro não aprovado em seu cadastro. Usuário sem a função 143.";
                                throw new MelveLin.ExceptionManager.BeltaroException(comandoExecSP);
                            }
                        }
                        // Every path through this branch that does not throw reaches here, whether
                        // the request was already approved or just self-approved.
                        modelResposta.MensagemCliente += (string.Format("\n{0}", comandoExecSP));
                    }
                }
            }

            // Cleared so BloqueioPorTipoServico starts from an empty message.
            comandoExecSP = "";
            // For Opcao 1 the single category is checked with an empty type letter. A false result
            // ends the method silently, before the field checks and before any write except the
            // mileage update and an inserted approval row.
            if (!string.IsNullOrEmpty(model.CategoriaOS) && Opcao == 1 && !BloqueioPorTipoServico(model.Empresa, model.Revenda,
                model.UsuarioLogado, model.Contato, model.CategoriaOS.ToInt(), ref comandoExecSP, string.Empty, conexao))
            {
                return;
            }

            // For Opcao 2 each filled per-type category is checked with its letter E, I, G or R,
            // stopping silently at the first block.
            if (Opcao == 2)
            {
                if (!string.IsNullOrEmpty(model.CategoriaOSExt) && !BloqueioPorTipoServico(model.Empresa,
                    model.Revenda, model.UsuarioLogado, model.Contato, model.CategoriaOSExt.ToInt(), ref comandoExecSP, "E", conexao))
                {
                    return;
                }

                if (!string.IsNullOrEmpty(model.CategoriaOSInt) && !BloqueioPorTipoServico(model.Empresa,
                    model.Revenda, model.UsuarioLogado, model.Contato, model.CategoriaOSInt.ToInt(), ref comandoExecSP, "I", conexao))
                {
                    return;
                }

                if (!string.IsNullOrEmpty(model.CategoriaOSGar) && !BloqueioPorTipoServico(model.Empresa,
                    model.Revenda, model.UsuarioLogado, model.Contato, model.CategoriaOSGar.ToInt(), ref comandoExecSP, "G", conexao))
                {
                    return;
                }

                if (!string.IsNullOrEmpty(model.CategoriaOSRev) && !BloqueioPorTipoServico(model.Empresa,
                    model.Revenda, model.UsuarioLogado, model.Contato, model.CategoriaOSRev.ToInt(), ref comandoExecSP, "R", conexao))
                {
                    return;
                }
            }

            // With manual numbering (NRO_AUTOMATICO_OS = N) the OS number must be given and
            // unused. model.NroOS.ToInt() is reached only after the emptiness check has passed.
            if ((ofiParametro["NRO_AUTOMATICO_OS"]?.ToString() == "N") && (string.IsNullOrEmpty(model.NroOS)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "Número O.S." + " deve ser preenchido.");
            }

            if ((ofiParametro["NRO_AUTOMATICO_OS"]?.ToString() == "N") && (funcoesGeraisOficina.ExisteOS(model.Empresa, model.Revenda, model.NroOS.ToInt(), conexao)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException(@"[Erro 2162] Já existe uma Ordem de Serviço cadastrada no sistema com este número.");
            }

            // The chassis must exist in the follow-up record read at the start, not merely in the
            // model.
            if (string.IsNullOrEmpty(ofiFichaSeguimento["CHASSI"]?.ToString()))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "chassi" + " deve ser preenchido.");
            }

            if ((ofiParametro["INFORMAR_PRIORIDADE_OFICINA"]?.ToString() == "S" && (string.IsNullOrEmpty(model.PrioridadeVeiculo))))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "prioridade do veículo" + " deve ser preenchido.");
            }

            // Any positive result from BloqueioMesmoTipoServico ends the method silently, without
            // an exception.
            if (funcoesGeraisOficina.BloqueioMesmoTipoServico(model.Empresa, model.Revenda, model.Contato, model.UsuarioLogado, conexao) > 0)
            {
                return;
            }

            // Category checks mirror the block checks above. Opcao 1 needs CategoriaOS; Opcao 2
            // needs the category of each service type present on the contact, and a type with no
            // services needs none.
            if ((Opcao == 1) && (string.IsNullOrEmpty(model.CategoriaOS)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "categoria da O.S." + " deve ser preenchido.");
            }

            if ((Opcao == 2) && (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "E", model.NroOSExt, model.NroOSInt,
                model.NroOSGar, model.NroOSRev, conexao)) && (string.IsNullOrEmpty(model.CategoriaOSExt)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "categoria da O.S. Externa" + " deve ser preenchido.");
            }

            if ((Opcao == 2) && (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "I", model.NroOSExt, model.NroOSInt,
                model.NroOSGar, model.NroOSRev, conexao)) && (string.IsNullOrEmpty(model.CategoriaOSInt)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "categoria da O.S. Interna" + " deve ser preenchido.");
            }

            if ((Opcao == 2) && (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "G", model.NroOSExt, model.NroOSInt,
                model.NroOSGar, model.NroOSRev, conexao)) && (string.IsNullOrEmpty(model.CategoriaOSGar)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "categoria da O.S. Garantia" + " deve ser preenchido.");
            }

            if ((Opcao == 2) && (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "R", model.NroOSExt, model.NroOSInt,
                model.NroOSGar, model.NroOSRev, conexao)) && (string.IsNullOrEmpty(model.CategoriaOSRev)))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "categoria da O.S. Revisão" + " deve ser preenchido.");
            }

            // Mileage is required here for every brand, whereas the earlier check applied only to
            // the listed brands.
            if (string.IsNullOrEmpty(model.Kilometragem))
            {
                throw new MelveLin.ExceptionManager.BeltaroException("O campo " + "quilometragem" + " deve ser preenchido.");
            }

            // Emission defaults to the dealer's date and time from DataHora, and the emission hour
            // reuses that same value.
            if (model.DataEmissao == null)
            {
                model.DataEmissao = funcoesGerais.DataHora(model.Empresa, model.Revenda, DateTime.Now, false, true, conexao);
            }

            if (model.HoraEmissao == null)
            {
                model.HoraEmissao = model.DataEmissao;
            }
            // Users without function 863 have a missing conclusion date or time defaulted to now
            // and must promise a moment later than now. If both are defaulted, the rebuilt value
            // drops milliseconds and cannot be later than DateTime.Now, so the check rejects it.
            if (!funcoesGerais.PermissaoFuncao(model.UsuarioLogado, 863 /*Permite passar data anterior na criação da O.S*/ , conexao))
            {
                if (model.DataConclusao == null)
                {
                    model.DataConclusao = DateTime.Now;
                }
                if (model.HoraConclusao == null)
                {
                    model.HoraConclusao = DateTime.Now;
                }

                // The date of DataConclusao and the time of HoraConclusao are compared, rebuilt as local time.
                // For example, 10:00 today when it is 10:05 is rejected with status 412.
                if (
                    new DateTime
                    (
                        model.DataConclusao.Value.Year,
                        model.DataConclusao.Value.Month,
                        model.DataConclusao.Value.Day,
                        model.HoraConclusao.Value.Hour,
                        model.HoraConclusao.Value.Minute,
                        model.HoraConclusao.Value.Second,
                        DateTimeKind.Local
                    ) <= DateTime.Now
                    )
                {
                    throw new MelveLin.ExceptionManager.BeltaroException("Hora prometida inferior ao horário atual!", statusCode: 412);
                }

            }
            // This date floor applies to every user, including holders of function 863, who may
            // still give an earlier time today. Example: for them, yesterday is rejected, while
            // today at 08:00 passes when it is 10:00.
            if (model.DataConclusao != null && model.DataConclusao < System.DateTime.Now.Date)
            {
                throw new MelveLin.ExceptionManager.BeltaroException("Data de Conclusão inferior a data do sistema.");
            }

            // With a revision coupon and no Lorneren revision-debit parameter, the opening stops
            // silently.
            if (model.CupomRevisao == "S")
            {
                if (string.IsNullOrEmpty(ofiParametro["FAB_DEBITO_REVISAO_LORNEREN"]?.ToString()) && impedirDebitoRevisao == 0)
                {
                    return;
                }
            }

            // The CRM module shares this DbContext and transaction, so its action record is
            // committed or rolled back together with the orders.
            MelveLin.CRM.Modulo.CacProvidenciaModulo cacProvidencia = new MelveLin.CRM.Modulo.CacProvidenciaModulo(DbContext, conexao);
            // Called once for the contact, before any OS is written, for both options.
            ComprometeItens(model.Empresa, model.Revenda, model.Contato, conexao, null);

            // CodigoAgenda defaults to the contact; the multi-OS path uses it to find which
            // service types to open.
            if (!model.CodigoAgenda.HasValue)
            {
                model.CodigoAgenda = model.Contato;
            }

            // If GravaOS returns false, the method ends without the CRM action, the check-in
            // update or the VW step.
            if (Opcao == 1) // Cria apenas uma OS
            {
                if (!GravaOS(model, ref modelResposta, ref conexao, "T", PerguntaMecanicoUsuario, PerguntaGeraContato, null, isAutoshop))
                {
                    return;
                }

                // FORMA_CONTATO fills both contact-form arguments. This ToString has no
                // null-conditional, so the parameter value must not be null.
                cacProvidencia.NovaProvidencia(
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.UsuarioLogado,
                    model.UsuarioLogado,
                    ofiParametro["FORMA_CONTATO"].ToString().ToInt(),
                    ofiParametro["FORMA_CONTATO"].ToString().ToInt(),
                    "Realizada abertura de Ordem de Serviço.",
                    null,
                    -1,
                    "S", "N", "O", "M", "N");
            }
            else // Cria onde existir agendamento
            {
                // These class fields are set before the GravaOS calls of this path.
                // GravaContinuacao is set back to false on each return and after the last OS.
                PrimeiraOs = true;
                GravaContinuacao = true;

                // The model itself supplies the Contato, Empresa and Revenda parameters.
                // TipoRevisaoServico is replaced only by a non-empty value.
                string retornoTpRevisaoAgenda = DbContext.ExecuteScalar<string>(@"SELECT TIPO_REVISAO_SERVICO 
                      FROM CAC_CONTATO 
                     WHERE CONTATO = :Contato
                       AND EMPRESA = :Empresa
                       AND REVENDA = :Revenda", model, conexao);
                if (!string.IsNullOrEmpty(retornoTpRevisaoAgenda))
                {
                    TipoRevisaoServico = retornoTpRevisaoAgenda;
                }

                // Solicitations are read once and used only when warranty orders are split per
                // solicitation.
                List<DTO.Models.Oficina.OfiSolicitacaoResultModel> ListaOfiSolicitacao = moduloOfiSolicitacao.ObterListaOfiSolicitacao(model.Empresa, model.Revenda, model.Contato, conexao);
                // Each service type found for the agenda code gets its own OS, in the fixed order
                // E, I, G, R. The first GravaOS failure stops the rest and leaves the orders
                // already written in the transaction.
                if (ExisteTipoServico(model.Empresa, model.Revenda, model.CodigoAgenda.Value, "E", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    if (!GravaOS(model, ref modelResposta, ref conexao, "E", PerguntaMecanicoUsuario, PerguntaGeraContato))
                    {
                        GravaContinuacao = false;
                        return;
                    }
                }

                if (ExisteTipoServico(model.Empresa, model.Revenda, model.CodigoAgenda.Value, "I", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    if (!GravaOS(model, ref modelResposta, ref conexao, "I", PerguntaMecanicoUsuario, PerguntaGeraContato))
                    {
                        GravaContinuacao = false;
                        return;
                    }
                }

                if (ExisteTipoServico(model.Empresa, model.Revenda, model.CodigoAgenda.Value, "G", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    // When this parameter splits warranty orders, one OS is written per
                    // solicitation of type G, passing its NroSolicitacao; otherwise a single
                    // warranty OS is written. This parameter module is built without the
                    // transaction.
                    if (new OfiParametroModulo().GeraOSGarantiaPorSolicitacao(model.Empresa, model.Revenda))
                    {
                        foreach (DTO.Models.Oficina.OfiSolicitacaoResultModel solicitacao in ListaOfiSolicitacao)
                        {
                            if (solicitacao.TipoServicoOs == 'G')
                            {
                                if (!GravaOS(model, ref modelResposta, ref conexao, "G", PerguntaMecanicoUsuario, PerguntaGeraContato, null, false, solicitacao.NroSolicitacao))
                                {
                                    GravaContinuacao = false;
                                    return;
                                }
                            }
                        }
                    }
                    else if (!GravaOS(model, ref modelResposta, ref conexao, "G", PerguntaMecanicoUsuario, PerguntaGeraContato))
                    {
                        GravaContinuacao = false;
                        return;
                    }
                }

                if (ExisteTipoServico(model.Empresa, model.Revenda, model.CodigoAgenda.Value, "R", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    if (!GravaOS(model, ref modelResposta, ref conexao, "R", PerguntaMecanicoUsuario, PerguntaGeraContato))
                    {
                        GravaContinuacao = false;
                        return;
                    }
                }

                // One CRM action covers all orders written in this path.
                cacProvidencia.NovaProvidencia(
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.UsuarioLogado,
                    model.UsuarioLogado,
                    ofiParametro["FORMA_CONTATO"].ToString().ToInt(),
                    ofiParametro["FORMA_CONTATO"].ToString().ToInt(),
                    "Realizada abertura de Ordem de Serviço.",
                    null,
                    -1,
                    "S", "N", "O", "M", "N");

                GravaContinuacao = false;

                // Letters are appended in the order E, I, G, R, then C for SCA, checked against
                // the contact rather than the agenda code. Example: external and warranty services
                // give EG.
                tipoServicoAux = "";
                if (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "E", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    tipoServicoAux = "E";
                }
                if (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "I", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    tipoServicoAux += "I";
                }
                if (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "G", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    tipoServicoAux += "G";
                }
                if (ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "R", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    tipoServicoAux += "R";
                }
                if ((revenda.Marca == "SCA") && ExisteTipoServico(model.Empresa, model.Revenda, model.Contato, "C", model.NroOSExt, model.NroOSInt,
                    model.NroOSGar, model.NroOSRev, conexao))
                {
                    tipoServicoAux += "C";
                }

                // NroOS here is the class's value, not model.NroOS, and it is written to every
                // check-in row of the contact.
                DbContext.Execute(@"update MOB_CHECKIN 
                       set NRO_OS = :NroOS
                      where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                       and CONTATO = :Contato", new
                {
                    NroOS = NroOS,
                    model.Empresa,
                    model.Revenda,
                    model.Contato
                }, conexao);

                // The after-sales contact receives the collected service letters and the chassis.
                GravaContatoPosVenda contatoPosVenda = new();
                contatoPosVenda.GravaContatoPV(model.Empresa, model.Revenda, model.Cliente, model.Contato, 0, "15",
                    null, tipoServicoAux, "", model.Chassi);

                // Only TOYO dealers store the logged user's seller on the contact's attendance
                // rows.
                if (revenda.Marca == "TOYO")
                {
                    DbContext.Execute(@"update OFI_ATENDIMENTO  
                  set VENDEDOR = :Vendedor
                    where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO = :Contato", new
                    {
                        Vendedor = funcoesGeraisOficina.VendedorUsuario
                        (
                            model.Empresa, model.Revenda, model.UsuarioLogado
                        ),
                        model.Empresa,
                        model.Revenda,
                        model.Contato
                    }, conexao);
                }

                GeraAlertaAtendimento(model.Empresa, model.Revenda, model.Cliente);

                // For each external, internal and revision number given in the model, SG_PADRAO
                // and EXEMPLO are cleared on the attendance rows whose contact has an OS with that
                // number.
                if (!string.IsNullOrEmpty(model.NroOSExt))
                {
                    DbContext.Execute(@"update OFI_ATENDIMENTO 
                    set SG_PADRAO = null, 
                        EXEMPLO = null 
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO in (select OOS.CONTATO  
                                        from OFI_ORDEM_SERVICO OOS 
                                       where OOS.EMPRESA = OFI_ATENDIMENTO.EMPRESA 
                                        and OOS.REVENDA = OFI_ATENDIMENTO.REVENDA 
                                       and OOS.CONTATO = OFI_ATENDIMENTO.CONTATO 
                                         and OOS.NRO_OS  = :NroOSAux )", new
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        NroOSAux = model.NroOSExt
                    }, conexao);
                }

                if (!string.IsNullOrEmpty(model.NroOSInt))
                {
                    DbContext.Execute(@"update OFI_ATENDIMENTO 
                    set SG_PADRAO = null, 
                        EXEMPLO = null 
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO in (select OOS.CONTATO  
                                        from OFI_ORDEM_SERVICO OOS 
                                       where OOS.EMPRESA = OFI_ATENDIMENTO.EMPRESA 
                                        and OOS.REVENDA = OFI_ATENDIMENTO.REVENDA 
                                       and OOS.CONTATO = OFI_ATENDIMENTO.CONTATO 
                                         and OOS.NRO_OS  = :NroOSAux )", new
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        NroOSAux = model.NroOSInt
                    }, conexao);
                }

                if (!string.IsNullOrEmpty(model.NroOSRev))
                {
                    DbContext.Execute(@"update OFI_ATENDIMENTO 
                    set SG_PADRAO = null, 
                        EXEMPLO = null 
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO in (select OOS.CONTATO  
                                        from OFI_ORDEM_SERVICO OOS 
                                       where OOS.EMPRESA = OFI_ATENDIMENTO.EMPRESA 
                                        and OOS.REVENDA = OFI_ATENDIMENTO.REVENDA 
                                       and OOS.CONTATO = OFI_ATENDIMENTO.CONTATO 
                                         and OOS.NRO_OS  = :NroOSAux )", new
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        NroOSAux = model.NroOSRev
                    }, conexao);
                }

                // The multi-OS path ends here, so the check-in update and the VW step below run
                // only when Opcao is 1.
                return;
            }
            // Same check-in update as in the multi-OS path, using the class's NroOS.
            DbContext.Execute(@"update MOB_CHECKIN 
                       set NRO_OS = :NroOS
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda
                      and CONTATO = :Contato ", new
            {
                model.Empresa,
                model.Revenda,
                NroOS = NroOS,
                model.Contato
            }, conexao);

            // Runs when CNPMarcas.VerificaMarca matches VW and the AutoService API parameter is S.
            // The paying source is then recorded for each OS number present in the model;
            // Convert.ToInt32 throws on a non-numeric number.
            if ((CNPMarcas.VerificaMarca(revenda.Marca, "VW")) && (new MelveLin.Fabrica.VW.Modulos.VwbParametroModulo().UsaApiAutoService(model.Empresa, model.Revenda, conexao) == "S"))
            {
                if (!string.IsNullOrEmpty(model.NroOS))
                {
                    ofiOrdemServicoModulo.GravaFontePagadoraVw(model.Empresa, model.Revenda, Convert.ToInt32(model.NroOS), conexao);
                }
                if (!string.IsNullOrEmpty(model.NroOSExt))
                {
                    ofiOrdemServicoModulo.GravaFontePagadoraVw(model.Empresa, model.Revenda, Convert.ToInt32(model.NroOSExt), conexao);
                }
                if (!string.IsNullOrEmpty(model.NroOSInt))
                {
                    ofiOrdemServicoModulo.GravaFontePagadoraVw(model.Empresa, model.Revenda, Convert.ToInt32(model.NroOSInt), conexao);
                }
                if (!string.IsNullOrEmpty(model.NroOSGar))
                {
                    ofiOrdemServicoModulo.GravaFontePagadoraVw(model.Empresa, model.Revenda, Convert.ToInt32(model.NroOSGar), conexao);
                }
                if (!string.IsNullOrEmpty(model.NroOSRev))
                {
                    ofiOrdemServicoModulo.GravaFontePagadoraVw(model.Empresa, model.Revenda, Convert.ToInt32(model.NroOSRev), conexao);
                }
            }
        }
    }
}
