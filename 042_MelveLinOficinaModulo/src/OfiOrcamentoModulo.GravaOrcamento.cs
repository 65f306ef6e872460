/*
 * Saves workshop budgets for a contact's service request and records the items the customer did
 * not approve. GravaOrcamento checks the dates, reloads the part and service lists from the
 * database, pairs them with the request items by key and copies each approval flag. It then writes
 * the rejected items, inserts or updates the budget header through GravaNegociacao and finally
 * calls AtualizaOrcamentoItensRejeitado. GravaOrcamentoReprovado instead inserts a budget and at
 * once marks it unapproved and cancelled. The other methods set single OFI_ORCAMENTO columns,
 * choose a discount flag or transaction type from parameters, and round money values to two
 * decimals.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ford.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.Attributes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrcamentoModulo : BaseModulo
    {
        /// <summary>
        /// Moves every service whose Aprovado is false out of the solicited services: it records
        /// the service against the budget number, writes an exclusion entry, deletes the solicited
        /// row and adds the item to ServicosRemovidos. All three modules share DbContext, and the
        /// optional transaction is passed to each write.
        /// </summary>
        private void GravaServicosRejeitados(List<ServicosOrcamentoModel> servicos, int pNroOrcamento, IDbTransaction transaction = null)
        {
            var objServPeca = new OfiServicoOrcamentoModulo(DbContext);
            var objServicoSolicitado = new OfiServicoSolicitadoModulo(DbContext);
            var objServicoSolExcl = new OfiServicoSolicitadoExclModulo(DbContext);

            foreach (var servico in servicos)
            {
                if (!servico.Aprovado)
                {
                    objServPeca.Insere(servico.Empresa, servico.Revenda, servico.Contato, servico.NroSolicitacao, servico.NroLancamento, pNroOrcamento, transaction);
                    objServicoSolExcl.Insere(servico.Empresa, servico.Revenda, servico.Contato, servico.NroSolicitacao, servico.NroLancamento, transaction);
                    objServicoSolicitado.DeletaOfiServicoSolicitado(servico, transaction);
                    // ServicosRemovidos only grows here, so it can hold services from earlier
                    // calls on the same instance.
                    ServicosRemovidos.Add(servico);
                }
            }
            // Items are taken out after the loop because removing them from the list inside the
            // foreach would throw InvalidOperationException. RemoveAll changes the caller's list
            // in place, using MathServicoRemovido as the predicate.
            servicos.RemoveAll(MathServicoRemovido);
        }

        /// <summary>
        /// Runs AlteraNroOrcamento for both parts and services of the contact. GravaOrcamento calls
        /// it after GravaNegociacao has given the budget its number.
        /// </summary>
        public void AtualizaOrcamentoItensRejeitado(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            new OfiPecaOrcamentoModulo(DbContext).AlteraNroOrcamento(pEmpresa, pRevenda, pContato, transaction);
            new OfiServicoOrcamentoModulo(DbContext).AlteraNroOrcamento(pEmpresa, pRevenda, pContato, transaction);
        }

        public void GravaItensRejeitados(ref OfiOrcamentoModel orcamento, IDbTransaction transaction = null)
        {
            // A budget that has not been inserted yet has number 0. Its rejected items are written
            // with -1 instead, so an Orcamento of 0 becomes -1 and an Orcamento of 57 stays 57.
            int nroOrcamento = (orcamento.Orcamento == 0) ? -1 : orcamento.Orcamento;

            GravaPecasRejeitadas(orcamento.Pecas, nroOrcamento, transaction);
            GravaServicosRejeitados(orcamento.Servicos, nroOrcamento, transaction);
        }

        /// <summary>
        /// Says whether discounts may be negotiated for a service type. If the caller already holds
        /// the parameters, it can pass them and the lookup is skipped.
        /// </summary>
        public bool LiberaDesconto(int pEmpresa, int pRevenda, TipoServicoOficinaEnum pTipoServico, PermiteNegociacaoParametroModel permiteNegociacaoModel = null)
        {
            if (permiteNegociacaoModel == null)
            {
                permiteNegociacaoModel = new OfiParametroModulo().ObterPermiteNegociacaoParametros(pEmpresa, pRevenda);
            }
            switch (pTipoServico)
            {
                case TipoServicoOficinaEnum.Externa:
                    return permiteNegociacaoModel.PermiteNegociarExterna;
                case TipoServicoOficinaEnum.Interna:
                    return permiteNegociacaoModel.PermiteNegociarInterna;
                case TipoServicoOficinaEnum.Garantia:
                    return permiteNegociacaoModel.PermiteNegociarGarantia;
                case TipoServicoOficinaEnum.Revisao:
                    return permiteNegociacaoModel.PermiteNegociarRevisao;
            }
            // Any TipoServicoOficinaEnum value not listed above gets no discount.
            return false;
        }

        private void VerificaDesconto(ref OfiOrcamentoModel orcamento)
        {
        }

        /// <summary>
        /// Stamps the current time and the request's user on the budget. A budget numbered 0 is
        /// inserted and its new number is linked to the solicitation; any other budget is updated
        /// in place.
        /// </summary>
        private void GravaNegociacao
        (
            ref OfiOrcamentoModel orcamento,
            TipoServicoOficinaEnum pTipoServico,
            int? pNroSolicitacao = null,
            bool usaMelveLin = false
        )
        {
            VerificaDesconto(ref orcamento);
            orcamento.DataOrcamento = DateTime.Now;
            orcamento.Usuario = Convert.ToInt32(ContextRequest.ContextUser());

            if (orcamento.Orcamento == 0)
            {
                // The number returned by Insere is written back into the ref model, so callers see
                // it after this method returns.
                orcamento.Orcamento = Insere(orcamento);
                new OfiSolicitacaoModulo().AlteraNroOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.Orcamento, pTipoServico, pNroSolicitacao, usaMelveLin);
            }
            else
                Altera(orcamento);
        }

        /// <summary>
        /// Main save path. It throws BeltaroException on bad dates, on a mismatch between request
        /// and stored items, on an approved item with a zero unit price, or when
        /// isOrcamentoExisteOuComprometido returns true. With pOrcamentoSemItens set, the item
        /// checks and rejected-item writes are skipped.
        /// </summary>
        public OfiOrcamentoModel GravaOrcamento(GravarOrcamentoRequestModel gravaOrcamento, int? pNroSolicitacao = null, bool pOrcamentoSemItens = false, bool usaMelveLinOrcamento = false)
        {
            VerificaData(gravaOrcamento);
            // The names "Pecas" and "Servicos" are passed to the converter. The item lists used
            // below come from the database, not from the request.
            OfiOrcamentoModel orcamento = CNPUtilsInfra.ConverteObjeto<OfiOrcamentoModel>(gravaOrcamento, "Pecas", "Servicos");

            if (!pNroSolicitacao.HasValue)
            {
                // With no solicitation number given, it is taken from the request items, and
                // .Value below then expects a result.
                pNroSolicitacao = ObterNroSolicitacao(gravaOrcamento.Pecas, gravaOrcamento.Servicos);
            }

            var pTipoServico = new OfiSolicitacaoModulo().ObterTipoServicoOs(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, pNroSolicitacao.Value);

            // Passed as null for a new budget (Orcamento 0 or less), so the item queries are not
            // filtered by an existing budget number.
            int? nroOrcamento = null;
            if (orcamento.Orcamento > 0)
            {
                nroOrcamento = orcamento.Orcamento;
            }

            if (!pOrcamentoSemItens)
            {
                orcamento.Pecas = new OfiPecaSolicitadaModulo().ObterOfiPecaSolicitadaPorOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, nroOrcamento, pTipoServico, null, null, usaMelveLinOrcamento: usaMelveLinOrcamento);
                orcamento.Servicos = new OfiServicoSolicitadoModulo().ObterOfiServicoSolicitadoPorOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, nroOrcamento, pTipoServico, null, null, usaMelveLinOrcamento: usaMelveLinOrcamento);

                // Items are paired by position, so the stored list must come back in the order
                // ComparaPeca sorts the request list. For example, 3 request parts against 2
                // stored parts throws Erro 2903, and a key mismatch at any index throws Erro 2901.
                if (orcamento.Pecas.Count == gravaOrcamento.Pecas.Count)
                {
                    gravaOrcamento.Pecas.Sort(ComparaPeca);
                    for (int i = 0; i < orcamento.Pecas.Count; i++)
                    {
                        var pecaGravaOrcamento = gravaOrcamento.Pecas[i];
                        var pecaOrcamento = orcamento.Pecas[i];
                        if (ComparaItemSolicitacao(
                            (pecaGravaOrcamento.Empresa,
                             pecaGravaOrcamento.Revenda,
                             pecaGravaOrcamento.Contato,
                             pecaGravaOrcamento.NroSolicitacao,
                             pecaGravaOrcamento.NroLancamento),
                            (pecaOrcamento.Empresa,
                             pecaOrcamento.Revenda,
                             pecaOrcamento.Contato,
                             pecaOrcamento.NroSolicitacao,
                             pecaOrcamento.NroLancamento)
                            ) != 0)
                        {
                            throw new BeltaroException($"[Erro 2901] A peça [{pecaGravaOrcamento.ItemEstoque}] da solicitação [{pecaGravaOrcamento.NroSolicitacao}] e lançamento [{pecaGravaOrcamento.NroLancamento}] não existe.");
                        }
                        // A zero unit price only stops approved items; a rejected part may be
                        // worth 0.
                        if (pecaGravaOrcamento.Aprovado)
                        {
                            if (pecaOrcamento.ValUnitario == 0m)
                            {
                                throw new BeltaroException("Existem itens com valor unitário zerado.");
                            }
                        }
                        // The request's approval is copied onto the stored item as 'S' or 'N'.
                        // Apart from that flag and the checks, the request item's own values are
                        // not used.
                        orcamento.Pecas[i].APROVADO = pecaGravaOrcamento.Aprovado ? 'S' : 'N';
                    }
                }
                else
                {
                    throw new BeltaroException("[Erro 2903] Existem peças que não existem no atendimento, portanto o orçamento não será gravado.");
                }

                // Same position-by-position pairing as for parts, but sorted with ComparaServico.
                // It fails with Erro 2904 on a count mismatch and Erro 2902 on a key mismatch.
                if (orcamento.Servicos.Count == gravaOrcamento.Servicos.Count)
                {
                    gravaOrcamento.Servicos.Sort(ComparaServico);
                    for (int i = 0; i < orcamento.Servicos.Count; i++)
                    {
                        var servicoGravaOrcamento = gravaOrcamento.Servicos[i];
                        var servicoOrcamento = orcamento.Servicos[i];
                        if (ComparaItemSolicitacao(
                            (servicoGravaOrcamento.Empresa,
                             servicoGravaOrcamento.Revenda,
                             servicoGravaOrcamento.Contato,
                             servicoGravaOrcamento.NroSolicitacao,
                             servicoGravaOrcamento.NroLancamento),
                            (servicoOrcamento.Empresa,
                             servicoOrcamento.Revenda,
                             servicoOrcamento.Contato,
                             servicoOrcamento.NroSolicitacao,
                             servicoOrcamento.NroLancamento)
                            ) != 0)
                        {
                            throw new BeltaroException($"[Erro 2902] O serviço [{servicoGravaOrcamento.Servico}] da solicitação [{servicoGravaOrcamento.NroSolicitacao}] e lançamento [{servicoGravaOrcamento.NroLancamento}] não existe.");
                        }
                        if (servicoGravaOrcamento.Aprovado)
                        {
                            // ValUnitario is nullable here, and a null price counts as zero.
                            if (servicoOrcamento.ValUnitario.GetValueOrDefault(0).IsEqual(0.0d))
                            {
                                throw new BeltaroException("Existem itens com valor unitário zerado.");
                            }
                        }
                        orcamento.Servicos[i].APROVADO = servicoGravaOrcamento.Aprovado ? 'S' : 'N';
                    }
                }
                else
                {
                    throw new BeltaroException("[Erro 2904] Existem serviços que não existem no atendimento, portanto o orçamento não será gravado.");
                }
            }

            // When isOrcamentoExisteOuComprometido returns true, nothing is written and the save
            // is refused.
            if (!isOrcamentoExisteOuComprometido(orcamento.Empresa, orcamento.Revenda, orcamento.Orcamento))
            {
                if (!pOrcamentoSemItens)
                {
                    // Rejected items go first, while the budget number may still be 0, so they are
                    // written with -1. The loop in GravaServicosRejeitados also trims
                    // orcamento.Servicos before the header is saved.
                    GravaItensRejeitados(ref orcamento);
                }
                // The solicitation number reaches the solicitation link only for a budget without
                // items; otherwise null is passed.
                GravaNegociacao(ref orcamento, pTipoServico, (pOrcamentoSemItens ? pNroSolicitacao : null), usaMelveLinOrcamento);

                if (!pOrcamentoSemItens)
                {
                    AtualizaOrcamentoItensRejeitado(orcamento.Empresa, orcamento.Revenda, orcamento.Contato);
                }
                return orcamento;
            }
            else
                throw new BeltaroException("Não é possível cancelar um item com orçamento já gerado.Cancele primeiro o orçamento para poder realizar este procedimento!");
        }

        /// <summary>
        /// Records a fully rejected budget. Insere must run first because its returned number keys
        /// the approval 'N', the cancellation and the link to the solicitation.
        /// </summary>
        public void GravaOrcamentoReprovado(GravarOrcamentoRequestModel gravaOrcamento, TipoServicoOficinaEnum pTipoServico, int pNroSolicitacao)
        {
            VerificaData(gravaOrcamento);
            OfiOrcamentoModel orcamento = CNPUtilsInfra.ConverteObjeto<OfiOrcamentoModel>(gravaOrcamento, "Pecas", "Servicos");
            orcamento.DataOrcamento = DateTime.Now;
            orcamento.Usuario = Convert.ToInt32(ContextRequest.ContextUser());
            orcamento.Orcamento = Insere(orcamento);
            GravaAprovacaoOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.Orcamento, null, 'N');
            CancelaOrcamento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, orcamento.Orcamento);
            new OfiSolicitacaoModulo().AlteraNroOrcamento(
                orcamento.Empresa,
                orcamento.Revenda,
                orcamento.Contato,
                orcamento.Orcamento,
                pTipoServico,
                pNroSolicitacao
            );
        }

        /// <summary>
        /// Requires a validity date. The start date, when given, may not be earlier than today, and
        /// the end date may not be earlier than the start. Only date parts are compared, so a start
        /// of today passes and a start of yesterday throws.
        /// </summary>
        private void VerificaData(GravarOrcamentoRequestModel gravaOrcamento)
        {
            //Verifica a data do orçamento
            if (gravaOrcamento.DataValidade == null)
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "data de validade"));
            if (gravaOrcamento.DataInicio != null)
            {
                if (DateTime.Compare(DateTime.Now.Date, gravaOrcamento.DataInicio.Value.Date) > 0)
                    throw new BeltaroException(string.Format("Data {0} maior que {1}.", "do orçamento", "data do início do serviço"));
            }
            if (gravaOrcamento.DataInicio != null)
            {
                if (gravaOrcamento.DataFim != null)
                {
                    // A start and end on the same day passes; an end date earlier than the start
                    // throws.
                    if (DateTime.Compare(gravaOrcamento.DataInicio.Value.Date, gravaOrcamento.DataFim.Value.Date) > 0)
                        throw new BeltaroException(string.Format("Data {0} maior que {1}.", "do início do serviço", "data do final do serviço"));
                }
            }
        }

        /// <summary>
        /// Sets SITUACAO to 1 for one budget and returns the value of DbContext.Execute.
        /// </summary>
        public int ComprometeOrcamento(int empresa, int revenda, long contato, int nroOrcamento, IDbTransaction transaction = null)
        {
            var strComando = @"UPDATE OFI_ORCAMENTO SET SITUACAO = 1 ";

            // Only when the dealer's Marca is "TOYO" does the same update also set APROVADO to
            // 'S'.
            if (new GerRevendaModulo(empresa, revenda).Marca == "TOYO")
            {
                strComando += ", APROVADO = 'S'";
            }

            strComando +=
                $@"
					WHERE	  EMPRESA = :Empresa
					AND	      REVENDA = :Revenda
					AND      CONTATO = :Contato
					AND NRO_ORCAMENTO = :NroOrcamento
					";

            return DbContext.Execute(strComando,
                new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    NroOrcamento = nroOrcamento
                },
                transaction);
        }

        /// <summary>
        /// Writes the customer's approval character into APROVADO_CLIENTE for one budget, inside
        /// the given transaction when one is passed.
        /// </summary>
        public void GravaAprovacaoCliente(int empresa, int revenda, long contato, int nroOrcamento, char aprovado, IDbTransaction transaction = null)
        {
            string strUpdate = $@"UPDATE 
							OFI_ORCAMENTO 
						SET 
							APROVADO_CLIENTE = :Aprovado 
						WHERE 
							EMPRESA =		:Empresa 
						AND REVENDA =		:Revenda 
						AND CONTATO =		:Contato
						AND NRO_ORCAMENTO = :NroOrcamento";

            DbContext.Execute(strUpdate, new
            {
                Aprovado = aprovado,
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroOrcamento = nroOrcamento
            }, transaction);
        }

        /// <summary>
        /// Starts from the transaction type configured for the request's service type. A
        /// department-specific type replaces it when the contact has a positive department and that
        /// lookup returns a non-null value.
        /// </summary>
        public string ObterTipoTransacao(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacaoGuia)
        {
            var tipoServico = new OfiSolicitacaoModulo().ObterTipoServicoOs(pEmpresa, pRevenda, pContato, pNroSolicitacaoGuia);
            var tipoTransacao = new OfiParametroModulo().ObterTipoTransacaoParametros(pEmpresa, pRevenda, tipoServico);

            var departamentoObj = ofiAtendimentoModulo.BuscaDepartamentoTiposTransacao(pEmpresa, pRevenda, pContato);
            int? departamento = departamentoObj.Departamento;

            string tipoTransacaoRet = null;
            // A null department becomes 0 through GetValueOrDefault, so the department lookup is
            // skipped and the parameter value is returned.
            if (departamento.GetValueOrDefault(0) > 0)
            {
                tipoTransacaoRet = GerDepartamentoModulo.RetornaTipoTransacaoDepartamento(pEmpresa, pRevenda, departamento.Value);
            }

            if (tipoTransacaoRet != null)
            {
                tipoTransacao = tipoTransacaoRet;
            }

            return tipoTransacao;
        }

        /// <summary>
        /// Rounds every monetary field to two decimals, with midpoints going away from zero: 2.345
        /// becomes 2.35 and -2.345 becomes -2.35. Nullable fields that are null come back as 0.
        /// </summary>
        public void ArredondaPeca(ref PecasOrcamentoModel peca)
        {
            peca.ValIpi = Decimal.Round(peca.ValIpi, 2, MidpointRounding.AwayFromZero);
            peca.Total = Decimal.Round(peca.Total, 2, MidpointRounding.AwayFromZero);
            peca.ValIcmsRetido = Decimal.Round(peca.ValIcmsRetido, 2, MidpointRounding.AwayFromZero);
            peca.ValIcmsDesconto = Decimal.Round(peca.ValIcmsDesconto, 2, MidpointRounding.AwayFromZero);
            peca.ValUnitario = Decimal.Round(peca.ValUnitario.GetValueOrDefault(0m), 2, MidpointRounding.AwayFromZero);
            peca.ValDesconto = Decimal.Round(peca.ValDesconto.GetValueOrDefault(0m), 2, MidpointRounding.AwayFromZero);
            peca.PerDesconto = Decimal.Round(peca.PerDesconto.GetValueOrDefault(0m), 2, MidpointRounding.AwayFromZero);
            peca.ValAjustado = Decimal.Round(peca.ValAjustado.GetValueOrDefault(0m), 2, MidpointRounding.AwayFromZero);
        }

        public void ArredondaServico(ref ServicosOrcamentoModel servico)
        {
            // Doubles are converted to decimal before rounding so the midpoint rule works on a
            // decimal value; 2.345 becomes 2.35. A NaN or a value too large for decimal makes the
            // conversion throw OverflowException.
            servico.Total = (double)Decimal.Round((decimal)servico.Total, 2, MidpointRounding.AwayFromZero);
            servico.ValUnitario = (double)Decimal.Round((decimal)servico.ValUnitario.GetValueOrDefault(0.0d), 2, MidpointRounding.AwayFromZero);
            servico.ValDesconto = (double)Decimal.Round((decimal)servico.ValDesconto.GetValueOrDefault(0.0d), 2, MidpointRounding.AwayFromZero);
            servico.PerDesconto = (double)Decimal.Round((decimal)servico.PerDesconto.GetValueOrDefault(0.0d), 2, MidpointRounding.AwayFromZero);
            servico.ValAjustado = (double)Decimal.Round((decimal)servico.ValAjustado.GetValueOrDefault(0.0d), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Clears APROVADO and APROVACAO to NULL. The numeric arguments are written straight into
        /// the SQL text and run through Conexao instead of DbContext.
        /// </summary>
        public void DesaprovaOrcamento(int pEmpresa, int pRevenda, long pContato, int pOrcamento)
        {
            string query = $@"Update OFI_ORCAMENTO Set APROVADO = NULL, APROVACAO = NULL
									   Where EMPRESA = {pEmpresa} 
										and REVENDA = {pRevenda} 
										and CONTATO = {pContato} 
										and NRO_ORCAMENTO = {pOrcamento}";

            Conexao.GetInstance().ManipulasiData(query);
        }

        /// <summary>
        /// Sets SITUACAO to 8. GravaOrcamentoReprovado uses this right after inserting a rejected
        /// budget.
        /// </summary>
        public void CancelaOrcamento(int pEmpresa, int pRevenda, long pContato, int pOrcamento)
        {
            string query = $@"Update OFI_ORCAMENTO Set SITUACAO = 8
									   Where EMPRESA = {pEmpresa} 
										and REVENDA = {pRevenda} 
										and CONTATO = {pContato} 
										and NRO_ORCAMENTO = {pOrcamento}";

            Conexao.GetInstance().ManipulasiData(query);
        }
    }
}
