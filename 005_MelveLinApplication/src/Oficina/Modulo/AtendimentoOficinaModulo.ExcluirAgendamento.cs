/*
 * Cancels or deletes workshop appointments and keeps the related records in step.
 * ExcluirAgendamento refuses when ObterOSContato returns a positive value. Otherwise it reads
 * workshop parameters and picks motive codes by brand. It then closes the contact and its related
 * contacts, notifies brand CRM integrations, removes the workshop programming and writes
 * NovaProvidencia entries, and may reopen an origin retention contact. ExcluirAgendamentoMecanico
 * starts from one mechanic's programmed slot. It opens a transaction and either frees the service
 * or deletes the split slot and calls ExcluirAgendamento, then commits. The two smaller methods
 * are helpers that use module fields shared across the partial class.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.ProgramacaoOficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Returns a message for acao "E" or "C" and an empty string for any other acao, even
        /// though every step still runs. When transaction is passed, as ExcluirAgendamentoMecanico
        /// does, each step that accepts it joins that caller's transaction. This method never
        /// commits or rolls it back itself. Exceptions from the guards or from the module calls
        /// propagate to the caller.
        /// </summary>
        public string ExcluirAgendamento(int empresa, int revenda, long contato,
            int motivoExclusao, string observaoExclusao, GerRevendaModulo aplicacao,
            int usuario, string acao = "E", IDbTransaction transaction = null, int pformaContato = 0    //Parametro opcional forma de contato.
            )
        {
            // These modules are built on the class's DbContext. The module fields used further
            // down (moduloOfiParametro, cacContatoModulo, ofiAtendimentoModulo and others) are
            // members of the partial class.
            RenParametroModulo moduloParametroRen = new RenParametroModulo(base.DbContext);
            OfiProgramacaoOficinaModulo moduloProgramacaoOficina = new OfiProgramacaoOficinaModulo(base.DbContext);
            GerMotivoModulo moduloGerMotivo = new GerMotivoModulo(DbContext);

            IDictionary<string, object> parametrosEmpresa = moduloOfiParametro.OfiParametroDictionary(empresa, revenda, transaction);
            // An explicit positive pformaContato wins; for example, 3 gives 3. A value of 0 or
            // below falls back to the FORMA_CONTATO workshop parameter. The result is used later
            // for both detencao and dtoformaContato of the main NovaProvidencia entry.
            int formaContato = pformaContato > 0 ? pformaContato : Convert.ToInt32(parametrosEmpresa["FORMA_CONTATO"]);

            int motivoOficina;
            int motivoRalretor;
            long contatoParametro;
            // These defaults apply when the workshop parameters are null or the brand checks fail:
            // no online agenda, no TELA_AGENDAMENTO_OFICINA flag and no required motive.
            bool motivoRenault = false;
            bool agendaBeltaro = false;
            bool habilitarMotivo = false;
            string descricaoAcao = string.Empty;
            string observacaoOriOrig = string.Empty;
            string descricaoMotivo;

            string marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            // The online agenda flag is read only for brands matching "RENA", and it counts only
            // when RenUtilizaAgendaOline returns exactly "S".
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENA"))
            {
                motivoRenault = moduloParametroRen.RenUtilizaAgendaOline(empresa, revenda, transaction) == "S";
            }

            // descricaoAcao is used only in the Ralretor CRM description. For example, "C" yields
            // "VENDA PERDIDA (CANCELAMENTO DE AGENDAMENTO)".
            if (acao == "E")
            {
                descricaoAcao = "exclusão";
            }
            else if (acao == "C")
            {
                descricaoAcao = "cancelamento";
            }

            // This guard runs before anything is written, so a contact with a positive service
            // order value is rejected without side effects.
            contatoParametro = ofiOrdemServicoModulo.ObterOSContato(empresa, revenda, contato, transaction);
            if (contatoParametro > 0)
                throw new BeltaroException("Ordem de serviço já iniciada para este agendamento. Operação não permitida!");

            // The -1 marks "no motive" for the workshop. It decides later whether the main
            // NovaProvidencia entry carries a motive description and a fim code, or only the
            // observation.
            motivoOficina = -1;

            // All three values are read straight from the dictionary. A parameters dictionary that
            // lacks one of these keys makes the indexer throw before any update happens.
            IDictionary<string, object> parametrosEmpresaVar = moduloOfiParametro.OfiParametroDictionary(empresa, revenda, transaction);
            if (parametrosEmpresaVar != null)
            {
                agendaBeltaro = Convert.ToInt32(parametrosEmpresaVar["TELA_AGENDAMENTO_OFICINA"]) == 1;
                observacaoOriOrig = parametrosEmpresaVar["FLUXO_OFICINA_TIPO_TELA"].ToString();
                habilitarMotivo = parametrosEmpresaVar["INF_MOTIVO_EXCLUSAO_AGEND"].ToString() == "S";
            }

            // When INF_MOTIVO_EXCLUSAO_AGEND is "S", a motive of 0 is rejected with HTTP code 412.
            // Any nonzero code, negative ones included, passes this check.
            if (habilitarMotivo && motivoExclusao == 0)
                throw new BeltaroException("Obrigatório informar um código de motivo de exclusão (diferente de 0).", httpCode: 412);

            // For example, with the motive flag on and motivoExclusao 5, motivoOficina becomes 5,
            // the NovaProvidencia entry gets fim 5, and its text ends with the description of
            // motive 5. With neither condition true it stays -1.
            if (habilitarMotivo || (CNPMarcas.VerificaMarca(marca, "RENA") && motivoRenault))
            {
                motivoOficina = motivoExclusao;
            }

            // -1 is sent to the LANRERIA CRM when the brand is not Ralretor, Chrysler or Jeep. For those
            // brands the caller's motive is passed through unchanged.
            motivoRalretor = -1;

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RALRETOR|CHRY|JEEP"))
            {
                motivoRalretor = motivoExclusao;
            }

            // The main contact is closed first, with the current time. The related contacts
            // fetched below are closed the same way in the loop.
            cacContatoModulo.FinalizaContato(empresa, revenda, contato, DateTime.Now, true, transaction: transaction);

            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "VW"))
            {
                // Runs only for brands matching "VW"; see AtualizarStatusReparoPend below.
                AtualizarStatusReparoPend(empresa, revenda, contato, transaction: transaction);
            }

            // The same brand list as the motive choice above, so CodigoMotivo here is always the
            // caller's motivoExclusao.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RALRETOR|CHRY|JEEP"))
            {
                LanreriaParametroModulo moduloLANRERIAParametro = new LanreriaParametroModulo(base.DbContext, transaction);
                VeiAtualizaCRMFCAModel modelLanreria = new VeiAtualizaCRMFCAModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    CodigoStatus = 7, //VENDA PERDIDA
                    Usuario = usuario,
                    Descricao = string.Concat("VENDA PERDIDA (", descricaoAcao.ToUpper(), " DE AGENDAMENTO)"),
                    CodigoMotivo = motivoRalretor
                };
                moduloLANRERIAParametro.AtualizaCRMFCA(modelLanreria);
            }

            // When VerificaIntegracao reports an integration for this contact, two FazIntegracao
            // calls are made in order: metodo 6 with fecha false, then metodo 9 with fecha true.
            // Both use motivoGM -1. These calls take no transaction argument.
            if (MelveLin.CRM.Modulo.CacIntegraCrmGM.VerificaIntegracao(empresa, revenda, contato))
            {
                MelveLin.CRM.Modulo.CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                {
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato,
                    metodo = 6,
                    motivoGM = -1,
                    opcao = false,
                    fecha = false,
                    veiculoNovo = false
                });

                MelveLin.CRM.Modulo.CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM()
                {
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato,
                    metodo = 9,
                    motivoGM = -1,
                    opcao = false,
                    fecha = true,
                    veiculoNovo = false
                });
            }

            // Removes the contact's workshop programming, then updates the appointment with the
            // motive, the action and the agenda flag read from TELA_AGENDAMENTO_OFICINA.
            moduloProgramacaoOficina.ExcluirOfiProgramacaoOficina(empresa, revenda, contato, transaction);
            ofiAtendimentoModulo.AtualizaAgendamento(empresa, revenda, contato, motivoExclusao, acao, agendaBeltaro, transaction);

            // Every contact in the returned list gets the same close and appointment update as the
            // main contact. A null list skips the loop.
            List<ListaConsultaContatoModel> lstContatosMesmaOS = cacContatoModulo.ObterCacContato(empresa, revenda, contato, transaction);

            if (lstContatosMesmaOS != null)
            {
                foreach (ListaConsultaContatoModel i in lstContatosMesmaOS)
                {
                    cacContatoModulo.FinalizaContato(empresa, revenda, i.Contato, DateTime.Now, true, transaction: transaction);
                    ofiAtendimentoModulo.AtualizaAgendamento(empresa, revenda, i.Contato, motivoExclusao, acao, agendaBeltaro, transaction);
                }
            }

            // The observation is only used when no workshop motive applies. For example, "x" gives
            // "CANCELAMENTO DE AGENDAMENTO . x". With a motive, the observation is not written at
            // all.
            if (!string.IsNullOrEmpty(observaoExclusao))
            {
                observaoExclusao = ". " + observaoExclusao;
            }

            // The main contact's origin situation is set to "F" before the NovaProvidencia entry
            // is written.
            cacContatoModulo.UpdateCacContatoOrigemSituacao(empresa, revenda, contato, "F", transaction);
            if (motivoOficina != -1)
            {
                descricaoMotivo = "CANCELAMENTO DE AGENDAMENTO, MOTIVO: " + moduloGerMotivo.BuscaDescricaoMotivo(empresa, revenda, motivoExclusao, transaction: transaction);
            }
            else
            {
                descricaoMotivo = "CANCELAMENTO DE AGENDAMENTO " + observaoExclusao;
            }

            // This instance is reused for the retention contact's NovaProvidencia entry below, so
            // both entries share the caller's transaction.
            CacProvidenciaModulo moduloProvidencia = new CacProvidenciaModulo(DbContext, transaction);

            moduloProvidencia.NovaProvidencia(empresa, revenda, contato, 0, -1,
                detencao: formaContato, dtoformaContato: formaContato, ere: descricaoMotivo,
                fim: motivoOficina, aco: "S", abe: "S", per: "T", cl: "M", res: "N");

            
            // Each step of this chain must succeed before a contact is reopened. The origin record
            // must exist and have a non-empty EmpresaOrigemTrans. The transferred-from contact
            // must also exist and have Origem "N". Only then is its situation set to "A".
            var contatoOrigem = cacContatoModulo.ObterContatoOrigem(empresa, revenda, contato, transaction);
            if (contatoOrigem != null)
            {
                if (!string.IsNullOrEmpty(contatoOrigem.EmpresaOrigemTrans.ToString()))
                {
                    var contatoRetencao = cacContatoModulo.ObterContatoOrigem(
                        contatoOrigem.EmpresaOrigemTrans, contatoOrigem.RevendaOrigemTrans,
                        contatoOrigem.ContatoOrigemTrans, transaction);
                    if (contatoRetencao != null)
                    {
                        if (contatoRetencao.Origem == "N")
                        {
                            var ret = cacContatoModulo.UpdateCacContatoSituacao(contatoOrigem.EmpresaOrigemTrans, contatoOrigem.RevendaOrigemTrans,
                                contatoOrigem.ContatoOrigemTrans, "A", transaction: transaction);

                            // The second NovaProvidencia entry is written only when the situation
                            // update returns exactly 1. It uses the retention contact's own keys
                            // and forma contato, with fim -1 and per "N".
                            if (ret == 1)
                            {
                                moduloProvidencia.NovaProvidencia(contatoOrigem.EmpresaOrigemTrans,
                                    contatoOrigem.RevendaOrigemTrans, contatoOrigem.ContatoOrigemTrans, providencia: 0, servicoRealizado: -1,
                                    detencao: contatoRetencao.FormaContato, dtoformaContato: contatoRetencao.FormaContato,
                                    ere: "Contato Retenção reaberto. Cliente excluiu/cancelou o Agendamento.",
                                    fim: -1, aco: "S", abe: "S", per: "N", cl: "M", res: "N");
                            }
                        }
                    }
                }
            }

            // The Renault online-agenda step reloads the appointment without the transaction
            // argument. UpdateAgendaOnlineSituacao runs only when AgendaOnlineLeadId is non-empty.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENA") && motivoRenault)
            {
                OfiAtendimento ofiAtendimento = ofiAtendimentoModulo.ObterAtendimento(empresa, revenda, contato);

                descricaoMotivo = moduloGerMotivo.ObterDescricaoMotivo(empresa, revenda, ofiAtendimento.MotivoCancelamentoAgenda, ofiAtendimento.MotivoExclusaoAgendamento);
                if (!string.IsNullOrEmpty(ofiAtendimento.AgendaOnlineLeadId))
                {

                    ofiAtendimentoModulo.UpdateAgendaOnlineSituacao(empresa, revenda, contato);
                }
            }

            // The message depends only on acao. For example, "E" gives the deletion message, "C"
            // gives the cancellation message, and anything else gives an empty string.
            string mensagemExcluir;
            if (acao == "E")
            {
                mensagemExcluir = "Agendamento excluído com sucesso.";
            }
            else if (acao == "C")
            {
                mensagemExcluir = "Agendamento cancelado com sucesso.";
            }
            else
            {
                mensagemExcluir = string.Empty;
            }

            return mensagemExcluir;
        }

        /// <summary>
        /// Looks up the contact linked for pending repair. Only a positive result triggers
        /// UpdateStatusReparoPend; 0 or a negative value leaves everything unchanged.
        /// </summary>
        public void AtualizarStatusReparoPend(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            int contatoReparoPend = cacContatoModulo.ObterContatoReparoPend(empresa, revenda, contato, transaction);
            if (contatoReparoPend > 0)
            {
                ofiSolicitacaoModulo.UpdateStatusReparoPend(empresa, revenda, contatoReparoPend, transaction);
            }
        }

        /// <summary>
        /// Sets exactly one of the four service flags to "S" and the rest to "N". The leading
        /// assignments make external service the default, so a null or unknown code such as "X"
        /// leaves ServicoExterno "S". The "E" case repeats that default.
        /// </summary>
        public void InserirTipoAtendimentoAutoshop(OfiAtendimento model, string tipoAtendimento)
        {
            model.ServicoExterno    = "S";
            model.ServicoInterno    = "N";
            model.ServicoGarantia   = "N";
            model.ServicoRevisao    = "N";

            switch (tipoAtendimento)
            {
                case "E":
                    model.ServicoExterno    = "S";
                    model.ServicoInterno    = "N";
                    model.ServicoGarantia   = "N";
                    model.ServicoRevisao    = "N";
                    break;
                case "I":
                    model.ServicoExterno    = "N";
                    model.ServicoInterno    = "S";
                    model.ServicoGarantia   = "N";
                    model.ServicoRevisao    = "N";
                    break;
                case "G":
                    model.ServicoExterno    = "N";
                    model.ServicoInterno    = "N";
                    model.ServicoGarantia   = "S";
                    model.ServicoRevisao    = "N";
                    break;
                case "R":
                    model.ServicoExterno    = "N";
                    model.ServicoInterno    = "N";
                    model.ServicoGarantia   = "N";
                    model.ServicoRevisao    = "S";
                    break;
            }
        }

        /// <summary>
        /// Leaves the database untouched when the query finds no rows. Every path after
        /// BeginTrasaction either rolls back (returning or throwing) or reaches the single commit
        /// at the end.
        /// </summary>
        public void ExcluirAgendamentoMecanico(ExcluirAgendamentoMecanicoRequest request)
        {
            GerRevendaModulo aplicac = new GerRevendaModulo(request.Empresa, request.Revenda);
            string marca = aplicac.Marca;
            string tipoMarca = aplicac.TipoMarca;

            // The named parameters are bound from request's Empresa, Revenda, Mecanico and Contato
            // properties. The group by lists every selected column, so duplicate joined rows
            // collapse into one.
            List<OfiProgramacaoOficinaSolicitacoesAgendaMecanico> agendamentos = DbContext.ObterLista<OfiProgramacaoOficinaSolicitacoesAgendaMecanico>(
                     @" select OPO.CONTATO as Contato,
                                          OPO.NRO_SOLICITACAO as NroSolicitacao,
                                          OPO.NRO_LANCAMENTO as NroLancamento,
                                          OPO.AGENDAMENTO_DIVIDIDO as AgendamentoDividido,
                                          OSO.NRO_OS as NroOS,
                                          OSO.NRO_LANCAMENTO as NroLancamentoOS,
                                          OPO.DTA_AGENDAMENTO as DataAgendamento,
                                          OPO.DTA_ENCERRAMENTO as DataEncerramento,
                                          OOS.SITUACAO_OS as SituacaoOS
                                     from OFI_PROGRAMACAO_OFICINA OPO left outer join OFI_SERVICO_OS OSO on (    OSO.EMPRESA = OPO.EMPRESA
                                                                                                             and OSO.REVENDA = OPO.REVENDA
                                                                                                             and OSO.CONTATO = OPO.CONTATO
                                                                                                             and OSO.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                                                                                             and OSO.NRO_LANCAMENTO_SOL = OPO.NRO_LANCAMENTO
                                                                                                            )
                                                                      left outer join OFI_ORDEM_SERVICO OOS on (    OOS.EMPRESA = OSO.EMPRESA
                                                                                                                and OOS.REVENDA = OSO.REVENDA
                                                                                                                and OOS.NRO_OS = OSO.NRO_OS
                                                                                                               )
                                    where OPO.EMPRESA = :Empresa
                                      and OPO.REVENDA = :Revenda
                                      and OPO.MECANICO = :Mecanico
                                      and OPO.CONTATO = :Contato
                                 group by OPO.CONTATO,
                                          OPO.NRO_SOLICITACAO,
                                          OPO.NRO_LANCAMENTO,
                                          OPO.AGENDAMENTO_DIVIDIDO,
                                          OSO.NRO_OS,
                                          OSO.NRO_LANCAMENTO,
                                          OPO.DTA_AGENDAMENTO,
                                          OPO.DTA_ENCERRAMENTO,
                                          OOS.SITUACAO_OS ", request);

            if (agendamentos.Count > 0)
            {
                var transaction = base.DbContext.BeginTrasaction();
                OfiServicoOSModulo servicoOsRepository = new OfiServicoOSModulo(base.DbContext);
                GerRevendaModulo aplicacao = new GerRevendaModulo(request.Empresa, request.Revenda, base.DbContext);

                OfiProgramacaoOficinaSolicitacoesAgendaMecanico firstPredicate = agendamentos[0];

                // Only the first row's situation is checked. A null situation, from a slot with no
                // linked order, is neither Encerrada nor Finalizada and so passes.
                OfiOrdemServicoEnumSituacaoOS? situacaoOS = firstPredicate.SituacaoOS;
                if (situacaoOS != OfiOrdemServicoEnumSituacaoOS.Encerrada && situacaoOS != OfiOrdemServicoEnumSituacaoOS.Finalizada)
                {
                    List<OfiProgramacaoOficinaSolicitacoesAgendaMecanico> filtrado;
                    // For RENNOTIA dealers whose brand type is "C", stored end times are one minute
                    // later than the requested end. For example, a request ending at 10:00 matches
                    // a stored end of 10:01.
                    if (CNPMarcas.VerificaMarca(marca, "RENNOTIA") && tipoMarca == "C")
                        filtrado = agendamentos.FindAll(item => item.DataAgendamento == request.DataAgendamento
                                                 && item.DataEncerramento == request.DataEncerramento.AddMinutes(1));
                    else
                        filtrado = agendamentos.FindAll(item => item.DataAgendamento == request.DataAgendamento
                                                 && item.DataEncerramento == request.DataEncerramento);


                    // When no slot matches the requested start and end, the transaction is rolled
                    // back and the method returns without an error.
                    if (filtrado.Count == 0)
                    {
                        DbContext.RollbackTransaction();
                        return;
                    }

                    OfiProgramacaoOficinaSolicitacoesAgendaMecanico priPreSol = filtrado[0];

                    int nroSolicitacao = priPreSol.NroSolicitacao;
                    int nroLancamento = priPreSol.NroLancamento;
                    
                    int? nroOS = priPreSol.NroOS;
                    int? nroLancamentoOS = priPreSol.NroLancamentoOS;

                    // A positive EnviadoFrenteCaixa count for the solicitation rolls back and
                    // raises HTTP code 412 before any update.
                    if (servicoOsRepository.EnviadoFrenteCaixa(request.Empresa, request.Revenda, request.Contato, nroSolicitacao, transaction) > 0)
                    {
                        DbContext.RollbackTransaction();
                        throw new BeltaroException("Tipo de serviço já enviado para o frente de caixa", httpCode: 412);
                    }

                    char? agendamentoDividido = priPreSol.AgendamentoDividido;
                    // A null AgendamentoDividido is not 'S', so it takes the non-split path. There
                    // the service is unassigned and the slot deleted, but ExcluirAgendamento is
                    // not called.
                    if (agendamentoDividido != 'S')
                    {
                        var update = @"update OFI_SERVICO_SOLICITADO
                                   set MECANICO = null,
                                       AGENDADO = 'N'
                                where  EMPRESA  = :Empresa
                                  and  REVENDA  = :Revenda
                                  and  CONTATO  = :Contato
                                  and  NRO_SOLICITACAO = :NroSolicitacao
                                  and  NRO_LANCAMENTO  = :NroLancamento";

                        base.DbContext.Execute(update, new { request.Empresa, request.Revenda, request.Contato, NroSolicitacao = nroSolicitacao, NroLancamento = nroLancamento }, transaction);

                        // A null nroOS makes this comparison false, so the order service reset
                        // runs only for a linked order with a positive number.
                        if (nroOS > 0)
                        {
                            update = @"update OFI_SERVICO_OS
                                       set MECANICO       = null,
                                           SITUACAO       = 'O'
                                     where EMPRESA        = :Empresa
                                       and REVENDA        = :Revenda
                                       and NRO_OS         = :NroOS
                                       and NRO_LANCAMENTO = :NroLancamentoOS";

                            base.DbContext.Execute(update, new { request.Empresa, request.Revenda, NroOS = nroOS, NroLancamentoOS = nroLancamentoOS }, transaction);
                        }

                        // Deletes every programming row of this mechanic at the requested start
                        // time, not only the matched solicitation. DataAgendamento is bound from
                        // request.
                        update = @"delete from OFI_PROGRAMACAO_OFICINA
                                 where EMPRESA         = :Empresa
                                   and REVENDA         = :Revenda
                                   and MECANICO        = :Mecanico
                                   and DTA_AGENDAMENTO = :DataAgendamento";

                        base.DbContext.Execute(update, request, transaction);
                    }
                    else
                    {
                        // Counts the slots that share the matched solicitation, launch and order.
                        // The count includes the matched slot itself. For example, with 2 such
                        // slots the split flag is reset to 'N' before the slot at the requested
                        // start is deleted.
                        filtrado = agendamentos.FindAll(item => item.NroSolicitacao == nroSolicitacao && item.NroLancamento == nroLancamento && item.NroOS == nroOS && item.NroLancamentoOS == nroLancamentoOS);
                        if (filtrado.Count < 3)
                        {
                            var update = @"update OFI_PROGRAMACAO_OFICINA
                                       set AGENDAMENTO_DIVIDIDO = 'N'
                                     where EMPRESA  = :Empresa
                                       and REVENDA  = :Revenda
                                       and CONTATO  = :Contato
                                       and MECANICO = :Mecanico
                                       and NRO_SOLICITACAO = :NroSolicitacao
                                       and NRO_LANCAMENTO = :NroLancamento";

                            base.DbContext.Execute(update, new
                            {
                                request.Empresa,
                                request.Revenda,
                                request.Mecanico,
                                request.Contato,
                                NroSolicitacao = nroSolicitacao,
                                NroLancamento = nroLancamento
                            }, transaction);
                        }

                        var removeAgenda = @"delete from OFI_PROGRAMACAO_OFICINA
                                 where EMPRESA         =:Empresa
                                   and REVENDA         =:Revenda
                                   and MECANICO        =:Mecanico
                                   and DTA_AGENDAMENTO =:DataAgendamento";

                        base.DbContext.Execute(removeAgenda, request, transaction);


                        var SQLFC = "select FORMA_CONTATO from CAC_CONTATO where CONTATO = :Contato and EMPRESA = :Empresa and REVENDA = :Revenda";

                        int FormaContato = base.DbContext.ExecuteScalar<int>(SQLFC, request, transaction);

                        var sql = "select UTILIZA_WCD from LANRERIA_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

                        // The budget is looked up only when UTILIZA_WCD is 'S'. A null or
                        // non-positive NRO_ORCAMENTO skips CancelaOrcamento.
                        if (base.DbContext.ExecuteScalar<char>(sql, request, transaction) == 'S')
                        {
                            sql = "select NRO_ORCAMENTO from OFI_SOLICITACAO where CONTATO = :Contato and EMPRESA = :Empresa and REVENDA = :Revenda";

                            int? nroOrcamento = base.DbContext.ExecuteScalar<int?>(sql, request, transaction);
                            if (nroOrcamento > 0)
                            {
                                try
                                {
                                    CancelaOrcamento(request.Empresa, request.Revenda, request.Contato,
                                        (int)nroOrcamento, transaction);
                                }
                                catch (Exception ex)
                                {
                                    // A failed budget cancellation rolls back and is rethrown as a
                                    // BeltaroException with the same message and HTTP code 500.
                                    DbContext.RollbackTransaction();
                                    throw new BeltaroException(ex.Message, httpCode: 500);
                                }
                            }
                        }

                        // The appointment itself is then cancelled inside the same transaction,
                        // with user 0, an empty observation and the default action "E". Its
                        // exceptions roll back the transaction and propagate without committing.
                        try
                        {
                            ExcluirAgendamento(request.Empresa, request.Revenda, request.Contato, request.Motivo,
                                "", aplicacao, 0, transaction: transaction);
                        }
                        catch
                        {
                            DbContext.RollbackTransaction();
                            throw;
                        }
                    }
                }
                else
                {
                    // An order already Encerrada or Finalizada rolls back the still-empty
                    // transaction and raises HTTP code 412.
                    DbContext.RollbackTransaction();
                    throw new BeltaroException("Ordem de Serviço já encerrada.", httpCode: 412);
                }

                // Reached only after the non-split updates or the split path, including
                // ExcluirAgendamento, complete without exceptions.
                DbContext.CommitTransaction();
            }

        }
    }
}
