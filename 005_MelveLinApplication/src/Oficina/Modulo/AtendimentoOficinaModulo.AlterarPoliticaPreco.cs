/*
 * Changes a workshop request's price policy for parts or services, or its section, and holds
 * helper steps for cancelling a requisition: a warranty check, a service-flag update and the
 * closing of the service order. The four public methods share one transaction pattern. When no
 * transaction is passed, each opens one on DbContext, commits on success, and rolls back and
 * rethrows on any exception. When a caller passes a transaction, commit and rollback are left to
 * that caller. The autoshop entry point uses this to run the per-request part update for every
 * request number inside a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Oficina.OrdemServico;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using static MelveLin.Utils.CNPComponentes.CNPMarcas;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.DTO.Interfaces.Faturamento;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {


        /// <summary>
        /// Decides whether a warranty-like service type is still present among the service types
        /// returned by RetornaTipoServicoDiferenteSolicitacao for this request number. For FORD
        /// dealers, if the request being cancelled is itself 'G' and no such type was found, it
        /// clears SgPadrao and Exemplo on the attendance by sending null for both.
        /// </summary>
        private void ValidaGarantiaCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, OfiSolicitacaoResultModel solicitacao, string marcaRevenda, IDbTransaction transaction = null)
        {
            var lstTipoServicoSolicitacao = this.ofiSolicitacaoModulo.RetornaTipoServicoDiferenteSolicitacao(
                request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);

            var possuiSolicitacaoGarantia = false;
            foreach (var tipoServico in lstTipoServicoSolicitacao.Select(item => item.TipoServicoOs))
            {
                // TipoServicoOs is compared by character code: 'G' converts to 71, so a 'G' type
                // cast to int? gives 71 and matches. A null type casts to null and never matches.
                if ((int?)tipoServico == Convert.ToInt32('G'))
                {
                    possuiSolicitacaoGarantia = true;
                }

                // For SCA dealers, type 'C' counts the same as 'G' when setting the flag. For
                // other brands, 'C' is ignored.
                if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "SCA") && (int?)tipoServico == Convert.ToInt32('C'))
                {
                    possuiSolicitacaoGarantia = true;
                }
            }

            // The flag only matters for FORD. For every other brand the loop above has no effect.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "FORD"))
            {
                if ((int?)solicitacao.TipoServicoOs == Convert.ToInt32('G') && !possuiSolicitacaoGarantia)
                {
                    this.ofiAtendimentoModulo.AlteraSgPadrao(new DTO.Models.Oficina.AlteraSGPadraoModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        SgPadrao = null,
                        Exemplo = null
                    }, transaction);
                }
            }
        }

        /// <summary>
        /// When the service order is being closed, the service types of the whole order are
        /// reprocessed. Otherwise one service flag column on the order is reset, but only when no
        /// request of the cancelled request's type remains for the contact and order data was
        /// supplied.
        /// </summary>
        private void AtualizaProcessosCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, OfiSolicitacaoResultModel solicitacao, OrdemServicoDataResult ordemServicoData, string marcaRevenda, bool encerrarOsSolicitacao, IDbTransaction transaction = null)
        {
            if (encerrarOsSolicitacao)
            {
                this.moduloFuncoesGeraisOficina.ReprocessaTipoServico(request.Empresa, request.Revenda, request.NroOs, transaction);
            }
            else
            {
                // A null result from ConsultaSolicitacaoPorTipo means no request of this service
                // type is left, so the order's matching flag can be turned off.
                if (this.ofiSolicitacaoModulo.ConsultaSolicitacaoPorTipo(request.Empresa, request.Revenda, solicitacao.Contato, solicitacao.TipoServicoOs, transaction) == null && ordemServicoData != null)
                {
                    var campo = "";
                    // The chosen string is a column assignment passed as text to
                    // AtualizaParaZeroServicoOs. Types D, F and H, 'C' on non-SCA dealers, and any
                    // unlisted type leave it empty.
                    switch (solicitacao.TipoServicoOs)
                    {
                        case 'D':
                        case 'F':
                        case 'H':
                            break;
                        case 'E':
                            campo = " SERVICO_EXTERNO = 0 ";
                            break;
                        case 'I':
                            campo = " SERVICO_INTERNO = 0 ";
                            break;
                        case 'G':
                            campo = " SERVICO_GARANTIA = 0";
                            break;
                        case 'R':
                            campo = " SERVICO_REVISAO = 0 ";
                            break;
                        case 'C':
                            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "SCA"))
                                campo = " SERVICO_PMS_SCANIA = 0 ";
                            break;
                    }

                    // An empty fragment means there is no flag column to reset, so no update is
                    // issued.
                    if (!string.IsNullOrEmpty(campo))
                    {
                        this.ofiOrdemServicoModulo.AtualizaParaZeroServicoOs(request.Empresa, request.Revenda, request.Contato, request.NroOs, campo, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Touches the order's alteration date first. It closes the order only when
        /// RetornaSolicitacaoPorSituacoes returns null or an empty string, and returns a status
        /// message only in that case. Otherwise it returns "".
        /// </summary>
        private string FechamentoOsCancelaRequisicao(OfiSolicitacaoCancelamentoRequisicao request, string marcaRevenda, IDbTransaction transaction = null)
        {
            var message = "";

            this.moduloFuncoesGeraisOficina.AtualizaDataAlteracaoOS(request.Empresa.ToString(), request.Revenda.ToString(), request.NroOs.ToString(), transaction);

            if (string.IsNullOrEmpty(this.ofiSolicitacaoModulo.RetornaSolicitacaoPorSituacoes(
                                        request.Empresa, request.Revenda, request.Contato, transaction)))
            {
                var fechouOs = this.ordemServicoModulo.FechamentoOs(
                                request.Empresa, request.Revenda, request.NroOs, transaction);

                if (fechouOs)
                {
                    message = "Ordem de Serviço encerrada";
                }
                else
                {
                    message = "Ordem de Serviço não foi encerrada. Erro no processo de encerramento.";
                }
            }

            // Runs whether or not the order was closed. For VW dealers with the autoservice API
            // active, it records the paying source on the order.
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marcaRevenda, "VW")
                && this.vwbParametroModulo.ApiAutoserviceAtiva(request.Empresa, request.Revenda, null))
            {
                this.ofiOrdemServicoModulo.GravaFontePagadoraVw(request.Empresa, request.Revenda, request.NroOs, transaction);
            }

            return message;
        }

        /// <summary>
        /// Reads every request number for the contact, then reprices each request through
        /// AlterarPoliticaPrecoPeca with autoshop set to true, so quotes are updated as well.
        /// Because the inner call gets a non-null transaction, it never commits itself: either all
        /// requests change or none do.
        /// </summary>
        public void AlterarPoliticaPrecoPecaAutoshop(OfiSolicitacaoPoliticaPrecoModel request,
                                                            IPecParametroModulo pecParametro = null,
                                                            DbTransaction dbTransaction = null)
        {
            // The request numbers are read before any local transaction exists, using only the
            // caller's transaction if one was given.
            List<int> nroSolicitacoes = this.ofiPecaSolicitadaModulo.ObterNroSolicitacoes(request.Empresa, request.Revenda,
                                                                                  request.Contato, dbTransaction);
            bool localTransaction = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                localTransaction = true;
            }

            try
            {

                foreach (int solicitacao in nroSolicitacoes)
                {
                    // Overwrites NroSolicitacao on the caller's request object. After the loop it
                    // holds the last number in the list.
                    request.NroSolicitacao = solicitacao;

                    AlterarPoliticaPrecoPeca(request, dbTransaction, pecParametro, true);
                }

                if (localTransaction)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (System.Exception)
            {
                if (localTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                // A bare throw keeps the original exception and stack trace after the rollback.
                throw;
            }
        }

        /// <summary>
        /// Checks run in this order, each throwing on failure: a user must be given (status 412),
        /// the dealer must use price policies, the user needs permission for function 249, and
        /// PermitirAlterarPoliticaPrecoPeca must allow the change. The method then reprices every
        /// requested part of the request's service type and stores the new policy on the request.
        /// </summary>
        public void AlterarPoliticaPrecoPeca(OfiSolicitacaoPoliticaPrecoModel request, DbTransaction dbTransaction = null, 
                                             IPecParametroModulo pecParametro = null, bool autoshop = false)
        {
            if (request.Usuario == null)
                throw new BeltaroException("Usuário deve ser informado", null, 412);

            if (!pecParametro.UsarPoliticaPreco(request.Empresa, request.Revenda, request.Usuario.GetValueOrDefault()))
            {
                throw new BeltaroException("Revenda não utiliza política de preços.");
            }

            FuncoesGerais funcoesGerais = new FuncoesGerais(DbContext);
            // The function code checked here is the same 249 shown in the error message.
            if (!funcoesGerais.PermissaoFuncao(request.Usuario.GetValueOrDefault(), 249, dbTransaction))
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 249));
            }

            if(!PermitirAlterarPoliticaPrecoPeca(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, request.Usuario.GetValueOrDefault(), request.ConfirmaAlteracao, autoshop, dbTransaction))
            {
                throw new BeltaroException("[Erro 2361] Política não pode ser Alterada!\r\nVerifique Cadastro do Usuário.");
            }

            // The fetched request supplies TipoServicoOs, which drives the cost-center lookup, the
            // part query and the price origin below.
            var solicitacao = this.ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda,
                                                                      request.Contato, request.NroSolicitacao, dbTransaction);

            var marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda);
            var tipoRevenda = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "TIPO_MARCA");
            // A positive order number later decides whether the order's part lines are also
            // repriced.
            int nroOs = ofiAtendimentoModulo.BuscaNroOSAtendimento(request.Empresa, request.Revenda, request.Contato, dbTransaction);
            // The transaction id found for the service type feeds both the invoice valuation flag
            // and the policy price lookup.
            var idCentroCusto = ofiAtendimentoModulo.ObterTransacaoPorTipoServico(
                                    request.Empresa, request.Revenda, request.Contato, solicitacao.TipoServicoOs.ToString(), dbTransaction);
            string FlagValorizaFatura = fatTipoTransacaoModulo.ObterValorizacao(idCentroCusto, null);

            // Only the department from this result is used, as the scope for the promotion lookup.
            var consultaDepartamentoTipoTransacaoModel = ofiAtendimentoModulo.BuscaDepartamentoTiposTransacao(
                request.Empresa, request.Revenda, request.Contato, dbTransaction);

            var parametroPrecoMarkup = pecParametro.ObterParametrosPrecoMarkup(request.Empresa, request.Revenda);
            // Zero means the part and request queries are not limited to one request. Only RENNOTIA
            // dealers of revenue type "C" limit them to the current request number.
            var nroSolicitacaoAutoshop = 0;
            if (MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(marca, "RENNOTIA") && tipoRevenda == "C")
            {
                nroSolicitacaoAutoshop = request.NroSolicitacao;
            }
            // Maps the service type to the price origin passed to BuscaPrecoPeca: E→0, R→1, G→2,
            // I→3. D, F, H and any other type stay at 0, the same value as E.
            var origemServico = 0;
            switch (solicitacao.TipoServicoOs)
            {
                case 'D':
                case 'F':
                case 'H':
                    break;
                case 'E':
                    origemServico = 0;
                    break;
                case 'R':
                    origemServico = 1;
                    break;
                case 'G':
                    origemServico = 2;
                    break;
                case 'I':
                    origemServico = 3;
                    break;
            }

            // The local transaction starts only after the validations and reads above. Those reads
            // ran with the caller's transaction or with null.
            bool localTransaction = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                localTransaction = true;
            }

            try
            {
                var pecasSolicitadasPorServico = this.ofiPecaSolicitadaModulo.ObterPecaSolicitadaPorTipoServicoOS(
                                                            request.Empresa, request.Revenda, request.Contato, solicitacao.TipoServicoOs.ToString(), nroSolicitacaoAutoshop, dbTransaction);

                // When the part query returns null, no part is repriced and the request's policy
                // is also left unchanged.
                if (pecasSolicitadasPorServico != null)
                {
                    foreach (var pecaSolicitada in pecasSolicitadasPorServico)
                    {
                        //preco de promocao
                        var VerificaItemPromocao = MelveLin.Utils.Geral.ConsultaPromocao.VerificaItemPromocao(pecaSolicitada.Empresa, pecaSolicitada.Revenda, pecaSolicitada.ItemEstoque, DateTime.Now, consultaDepartamentoTipoTransacaoModel.Departamento);
                        decimal preco;
                        // A promotion price is used only when it is above zero. For example, a
                        // promotion with PrecoPromocao 0 falls through to the policy price lookup.
                        if (VerificaItemPromocao != null && VerificaItemPromocao.PrecoPromocao > 0)
                        {
                            preco = (decimal)VerificaItemPromocao.PrecoPromocao;
                        }
                        else
                        {
                            // A new helper with a null argument is built for each part that has no
                            // promotion. The new policy and the user are passed in so the price
                            // reflects the requested policy.
                            FuncoesGeraisOficinaApplicationModulo funcoesGeraisOficinaApplicationModulo = new FuncoesGeraisOficinaApplicationModulo(null);
                            preco = funcoesGeraisOficinaApplicationModulo.BuscaPrecoPeca(pecaSolicitada.Empresa, pecaSolicitada.Revenda, pecaSolicitada.ItemEstoque,
                                                                              (MelveLin.Utils.Enums.TipoServicoOficinaEnum)origemServico, FlagValorizaFatura, (PrecoPecaModel)null, parametroPrecoMarkup, (string)null, idCentroCusto, null, 0, null,
                                                                              null, false, null, true, null, null, request.NovaPoliticaPreco, request.Usuario, null);
                        }

                        //atualiza OfiPecaSolicitada
                        ofiPecaSolicitadaModulo.AlterarValores(pecaSolicitada.Empresa, pecaSolicitada.Revenda, pecaSolicitada.Contato, pecaSolicitada.NroSolicitacao,
                                                               pecaSolicitada.NroLancamento, preco, decimal.Zero, decimal.Zero, dbTransaction);
                        // The price is written with the two other value arguments as zero, first
                        // to the requested part and then, when an order exists, to the matching
                        // order part as a double.
                        if (nroOs > 0)
                        {
                            //atualiza OfiPecaOS
                            ofiPecaOSModulo.AtualizarValorPeloIdAtendimento(pecaSolicitada.Empresa, pecaSolicitada.Revenda, pecaSolicitada.Contato,
                                                                                pecaSolicitada.NroSolicitacao, pecaSolicitada.NroLancamento, preco.ToDouble(),
                                                                                0, 0, dbTransaction);
                        }
                        // Quote lines are repriced only on the autoshop path.
                        if (autoshop)
                        {
                            ofiPecaOrcamentoModulo.AlterarValores(pecaSolicitada.Empresa, pecaSolicitada.Revenda, pecaSolicitada.Contato,
                                                                    pecaSolicitada.NroSolicitacao, pecaSolicitada.NroLancamento, preco,
                                                                    decimal.Zero, decimal.Zero, dbTransaction);
                        }
                    }

                    //atualiza OfiSolicitacao
                    ofiSolicitacaoModulo.AlterarPoliticaPrecoPeca(request.Empresa, request.Revenda, request.Contato, solicitacao.TipoServicoOs.GetValueOrDefault(),
                                                                      request.NovaPoliticaPreco, nroSolicitacaoAutoshop,  dbTransaction);
                }

                if (localTransaction)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (System.Exception)
            {
                if (localTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// Checks that the request exists and that NovaPoliticaPreco names a registered policy,
        /// then recalculates the request's service values under that policy. The recalculation uses
        /// solicitacao.TipoServico, not TipoServicoOs.
        /// </summary>
        public void AlterarPoliticaPrecoServico(OfiSolicitacaoPoliticaPrecoModel request, DbTransaction dbTransaction = null,
                                                IPecKitModulo pecKitModulo = null)
        {
            var solicitacao = this.ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda,
                                                                      request.Contato, request.NroSolicitacao, dbTransaction);



            if (solicitacao == null)
            {
                throw new BeltaroException("Solicitação não encontrada.");
            }

            // Both a missing and an unregistered policy end here, with the message naming
            // NovaPoliticaPreco as required.
            if (ofiPoliticaPrecoModulo.GetOfiPoliticaPreco(request.Empresa, request.Revenda, request.NovaPoliticaPreco, dbTransaction) == null)
            {
                throw new BeltaroException(string.Format("Parâmetro {0} obrigatório.", "NovaPoliticaPreco"));
            }

            bool localTransaction = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                localTransaction = true;
            }

            try
            {
                this.AtualizarValorServicoPorSolicitacao(request.Empresa, request.Revenda, request.Contato,
                                                         request.NroSolicitacao, solicitacao.TipoServico, dbTransaction, pecKitModulo,
                                                         request.NovaPoliticaPreco);

                if (localTransaction)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (System.Exception)
            {
                if (localTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }

        /// <summary>
        /// The single Secao value is treated in one of two ways, depending on the workshop
        /// parameter CONSIDERAR_SERVICO_TORRE. When the parameter is "S", it is validated as a
        /// workshop section for company and dealer. Otherwise it is validated as a service category
        /// for the company only.
        /// </summary>
        public void AlterarSecao(OfiSolicitacaoSecaoModel request, DbTransaction dbTransaction = null)
        {
            var solicitacao = this.ofiSolicitacaoModulo.ObterOfiSolicitacao(request.Empresa, request.Revenda,
                                                                      request.Contato, request.NroSolicitacao, dbTransaction);

            if (solicitacao == null)
            {
                throw new BeltaroException("Solicitação não encontrada.");
            }

            int? oficinaSecao = null;
            int? categoriaServico = null;

            if (this.ofiParametroModulo.ObterParametroOficina(request.Empresa, request.Revenda,
                                                           "CONSIDERAR_SERVICO_TORRE",
                                                           dbTransaction) == "S")
            {
                if (!this.ofiSecaoModulo.VerificaBanco(request.Empresa, request.Revenda, request.Secao))
                {
                    throw new BeltaroException(string.Format("Informação não cadastrada no sistema: [{0}].", "Seção da Oficina"));
                }
                // Exactly one of the two targets receives the value. The other stays null.
                oficinaSecao = request.Secao;
            }
            else
            {
                if (!this.ofiCategoriaServicoModulo.VerificaBanco(request.Empresa, request.Secao))
                {
                    throw new BeltaroException(string.Format("Informação não cadastrada no sistema: [{0}].", "Categoria do Serviço"));
                }
                categoriaServico = request.Secao;
            }

            bool localTransaction = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                localTransaction = true;
            }

            try
            {
                // Both fields are reassigned before the full record is written back. Switching
                // modes therefore clears whichever of section or category was set before.
                OfiSolicitacaoModel modeloSolcitacao = (OfiSolicitacaoModel) solicitacao;
                modeloSolcitacao.SecaoOficina = oficinaSecao;
                modeloSolcitacao.CategoriaServico = categoriaServico;

                this.ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(modeloSolcitacao, dbTransaction);

                if (localTransaction)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (System.Exception)
            {
                if (localTransaction)
                {
                    DbContext.RollbackTransaction();
                }
                throw;
            }
        }
    }
}
