/*
 * Rewrites the payment split of a workshop service order in OFI_FORMA_PAGAMENTO_OS, where each row
 * is tagged by a one-letter origin. GravaFormaPagto drives the work: it deletes derived rows,
 * makes sure the base 'G' rows exist, and then, when the request asks for separate billing, splits
 * each base row ('G', or 'Y' for a revision with a different condition) into services ('S'),
 * normal pieces ('N'), ST pieces ('T'), and replacement and refund rows ('A', 'C', 'B', 'D'). The
 * split percentages are computed once per call. Running totals are passed by ref from row to row,
 * so the last row absorbs rounding leftovers. Summary rows 'Z' and 'P' are built from the rows
 * just written, so they have to run after the loop.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Services;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Application.Oficina.Services
{
    /// <summary>
    /// Works on one DbContext inherited from BaseModulo. All three helper modules are built over
    /// that same context, so their reads and writes can take part in the transaction passed down by
    /// the caller.
    /// </summary>
    public class FechamentoOSService : BaseModulo
    {
        /// <summary>
        /// Reads, checks, creates and updates the per-order payment rows that every step of the
        /// split works on.
        /// </summary>
        private readonly OfiFormaPagamentoOsModulo ofiFormaPagamentoOsModulo;
        /// <summary>
        /// Looks up a payment condition's day count and amortisation percentage, used when the
        /// single non-negotiable row is created.
        /// </summary>
        private readonly FatCondicaoDiasModulo fatCondicaoDiasModulo;
        /// <summary>
        /// Supplies the contact's configured payment forms that seed the 'G' rows of negotiable
        /// orders.
        /// </summary>
        private readonly OfiFormaPagamentoModulo ofiFormaPagamentoModulo;

        /// <summary>
        /// Chains to the main constructor with a null context, so the modules are built from
        /// whatever DbContext the base class exposes after receiving null.
        /// </summary>
        public FechamentoOSService() : this((IMelveLinDbContext)null) { }

        public FechamentoOSService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // DbContext is read from the base after base(dbContext) has run, so all three modules
            // share the same instance.
            this.ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo(DbContext);
            this.ofiFormaPagamentoModulo = new OfiFormaPagamentoModulo(DbContext);
            this.fatCondicaoDiasModulo = new FatCondicaoDiasModulo(DbContext);
        }

        /// <summary>
        /// Public entry point, and the order of its steps matters. ExcuiRegistros clears rows from
        /// earlier runs so regenerated rows are not duplicated. ProcessaNegociaveisENaoNegociaveis
        /// must run before ObterPagamentos, because the loop reads the 'G' rows it leaves.
        /// ProcessaOrigeZ and ProcessaOrigemP read the 'S', 'N' and 'T' rows that the loop writes.
        /// The transaction is passed through unchanged; only ExcuiRegistros opens and commits one
        /// of its own when given null.
        /// </summary>
        public void GravaFormaPagto(GravaFormaPagtoModel request, DbTransaction transaction = null)
        {

            ExcuiRegistros(request, transaction);

            ProcessaNegociaveisENaoNegociaveis(request, transaction);

            // The Guarda values hold what the current payment row wrote for each kind and are
            // reset on every row. The Tot values accumulate across all rows so the last row can
            // close the totals. dLcTotValPecasPN is shared by every piece kind (normal, ST,
            // replacement, refund), so each piece step compares the combined sum against the same
            // pieces target.
            decimal dLcGuardaValPecasN, dLcGuardaValPecasST, dLcGuardaValServicos, dLcTotValPecasPN, dLcTotIssRetido, dLcTotServicos;
            // When this gate is false, only the 'G' rows are kept or created: nothing is split, no
            // 'Z' or 'P' rows appear, and ExcuiRegistros has deleted nothing either.
            if (this.HasProcessarPagamentos(request))
            {
                // Totals start at zero once per call, before any payment row is handled.
                dLcGuardaValServicos = dLcTotServicos = dLcTotIssRetido = dLcTotValPecasPN = 0;
                // Percentages are derived once from the request totals and reused for every
                // payment row.
                var dados = ProcessaValores(request);

                var formasPagamentos = ObterPagamentos(request, transaction);
                // The count lets each step detect the last row (recNo == nroRegistros), where
                // rounding differences are pushed. With an empty list the loop is skipped and
                // ProcessaOrigeZ receives zero.
                int nroRegistros = formasPagamentos.Count;
                var recNo = 0;
                // One model instance is reused; only PagamentoOs changes on each iteration.
                ProcessaFormaPagtoModel formaPagtoModel = new ProcessaFormaPagtoModel() { Request = request, Percentuais = dados };
                foreach (var pagamentoOs in formasPagamentos)
                {
                    recNo++;
                    // The per-row values are reset. The services step assigns dLcGuardaValServicos
                    // again, but rows of origin 'Y' skip that step and leave it at zero.
                    dLcGuardaValPecasST = dLcGuardaValPecasN = dLcGuardaValServicos = 0;
                    formaPagtoModel.PagamentoOs = pagamentoOs;

                    // Services go first, because the value stored in dLcGuardaValServicos is later
                    // used by ProcessaArredondamento to check pieces plus services against the row
                    // value.
                    ProcessaCondicoesQueNaoSaoExclusivaPecas(formaPagtoModel, recNo == nroRegistros,
                                                             ref dLcGuardaValServicos,
                                                             ref dLcTotIssRetido,
                                                             ref dLcTotServicos,
                                                             transaction);

                    // Each piece step acts only when its request amount is positive, and writes a
                    // row only when its computed value is positive.
                    this.ProcessaPecasNormais(formaPagtoModel, recNo, nroRegistros, ref dLcGuardaValPecasN, ref dLcTotValPecasPN, transaction);

                    this.ProcessaPecasST(formaPagtoModel, recNo, nroRegistros, ref dLcGuardaValPecasST, ref dLcTotValPecasPN, transaction);

                    ProcessaReposicaoPN(formaPagtoModel, recNo, nroRegistros, ref dLcTotValPecasPN, transaction);

                    ProcessaReposicaoST(formaPagtoModel, recNo, nroRegistros, ref dLcTotValPecasPN, transaction);

                    ProcessaReembolsoPN(formaPagtoModel, recNo, nroRegistros, ref dLcTotValPecasPN, transaction);

                    ProcessaReembolsoST(formaPagtoModel, recNo, nroRegistros, ref dLcTotValPecasPN, transaction);

                    // Runs after all piece rows of this payment row exist, because its corrections
                    // update those stored 'N' or 'T' rows in place.
                    ProcessaArredondamento(formaPagtoModel, dLcGuardaValPecasST, dLcGuardaValPecasN, dLcGuardaValServicos, transaction);

                }

                // 'Z' rows read the 'S', 'N' and 'T' rows written above, and nroRegistros decides
                // which value they store.
                ProcessaOrigeZ(request, nroRegistros, transaction);

                // 'P' rows sum the 'N' and 'T' rows; when no rows of those origins exist, nothing
                // is created.
                ProcessaOrigemP(request, transaction);
            }
        }

        /// <summary>
        /// Removes the derived rows for the orders listed in :PvNroOS and the consulted service
        /// type, leaving 'G' and 'Y' rows in place as the base for the split. Does nothing when
        /// HasProcessarPagamentos is false.
        /// </summary>
        private void ExcuiRegistros(GravaFormaPagtoModel request, DbTransaction transaction = null)
        {
            if (this.HasProcessarPagamentos(request))
            {
                string strSql = "";
                // True when the caller passed no transaction; only then does this method own the
                // transaction, commit it and roll it back.
                bool boTransExt = transaction == null;
                if (boTransExt)
                {
                    transaction = this.DbContext.BeginTrasaction();
                }

                try
                {
                    // When CondicaopagDiferente is 'S', the existing services rows are kept;
                    // otherwise they are deleted with the rest.
                    if (request.CondicaopagDiferente != 'S')
                    {

                        strSql = @"
                        DELETE FROM OFI_FORMA_PAGAMENTO_OS
                        WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND NRO_OS IN (:PvNroOS)
                        AND TIPO_SERVICO_OS = :TipoServicoOsConsulta
                        AND ORIGEM = 'S'";

                        // The request object supplies the named parameters, so its property names
                        // must match :Empresa, :Revenda, :PvNroOS and :TipoServicoOsConsulta.
                        this.DbContext.Execute(strSql, request, transaction);
                    }

                    strSql = @"
                    DELETE FROM OFI_FORMA_PAGAMENTO_OS
                    WHERE EMPRESA = :Empresa
                    AND REVENDA = :Revenda
                    AND NRO_OS IN (:PvNroOS)
                    AND TIPO_SERVICO_OS = :TipoServicoOsConsulta
                    AND ORIGEM IN ('D', 'C', 'B', 'P', 'A', 'Z', 'N', 'T', 'P')";

                    this.DbContext.Execute(strSql, request, transaction);


                    // Commits only a transaction this method opened; a caller's transaction is
                    // committed or rolled back by that caller.
                    if (boTransExt)
                    {
                        this.DbContext.CommitTransaction(transaction);
                    }

                }
                catch (Exception e)
                {
                    if (boTransExt)
                    {
                        this.DbContext.RollbackTransaction(transaction);
                    }

                    // strSql holds the statement that was running (empty if the failure came
                    // before the first one) and is carried into the wrapped exception. A
                    // transaction owned by the caller is left open for the caller to handle.
                    throw new BeltaroException(e, "Erro ao deletar registro.", strSql, new StackTrace(true), null, "", null);
                }
            }
        }

        /// <summary>
        /// Returns true only when the service type is I, E, G or R and the matching negotiation
        /// flag in Parametros is 'N'. Any other type, such as F, counts as negotiable.
        /// </summary>
        private bool NaoNegociavel(GravaFormaPagtoModel request)
        {
            bool boLcNaoNegociavel = false;
            //' Int?o
            if (request.TipoServicoOS == "I" && request.Parametros.PermiteNegociarInt == 'N')
            {
                boLcNaoNegociavel = true;
            }

            //' Ext.?o
            else if (request.TipoServicoOS == "E" && request.Parametros.PermiteNegociarExt == 'N')
            {
                boLcNaoNegociavel = true;
            }

            //' Garantia
            else if (request.TipoServicoOS == "G" && request.Parametros.PermiteNegociarGar == 'N')
            {
                boLcNaoNegociavel = true;
            }

            //' Revis?o
            else if (request.TipoServicoOS == "R" && request.Parametros.PermiteNegociarRev == 'N')
            {
                boLcNaoNegociavel = true;
            }

            return boLcNaoNegociavel;

        }

        /// <summary>
        /// Replaces the 'G' rows with one row whose condition comes from a fixed order of choices.
        /// First comes the industrialisation condition given in the request. Next comes the
        /// parameter for industrialisation type 1, type 2 or any other type. After that comes the
        /// revision's own non-negotiable condition, and last the general non-negotiable condition.
        /// RecaPagemAlvodor may still override the pick.
        /// </summary>
        private void ProcessaNaoNegociaveis(GravaFormaPagtoModel request, OfiFormaPagamentoOsModel formaPagamentoOs, DbTransaction transaction = null)
        {
            {
                string strSql = @"
                DELETE FROM OFI_FORMA_PAGAMENTO_OS
                WHERE EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND NRO_OS IN (:PvNroOS)
                AND TIPO_SERVICO_OS = :TipoServicoOsConsulta
                AND ORIGEM = 'G'";

                // Deleting first clears the 'G' rows before CriaRegistroNaoNegociaveis checks
                // whether one exists.
                this.DbContext.Execute(strSql, request, transaction);

                // Any industrialisation type in the request takes priority over the revision and
                // default conditions.
                if (request.PvTipoIndustrializacao.HasValue)
                {
                    if (request.PvCondicaoPadraoInd.HasValue)
                    {
                        formaPagamentoOs.Condicao = request.PvCondicaoPadraoInd.Value;
                    }
                    else if (request.PvTipoIndustrializacao == 1)
                    {
                        // GetValueOrDefault gives 0 when the parameter holds no value.
                        formaPagamentoOs.Condicao = request.Parametros.CondicaoIndustrializacao.GetValueOrDefault();
                    }
                    else if (request.PvTipoIndustrializacao == 2)
                    {
                        formaPagamentoOs.Condicao = request.Parametros.CondicaoIndEncomenda.GetValueOrDefault();
                    }
                    else
                    {
                        formaPagamentoOs.Condicao = request.Parametros.CondicaoIndOutros.GetValueOrDefault();
                    }
                }
                //' L?onaoNegociaveis para condi??o que foi dita na revis?o
                else if (request.TipoServicoOS == "R" && request.Parametros.CondicaoNaoNegociavelRev.HasValue)
                {
                    formaPagamentoOs.Condicao = request.Parametros.CondicaoNaoNegociavelRev.GetValueOrDefault();
                }
                else
                {
                    formaPagamentoOs.Condicao = request.Parametros.CondicaoNaoNegociavel;

                }

                RecaPagemAlvodor(request, formaPagamentoOs);

                CriaRegistroNaoNegociaveis(request, formaPagamentoOs, transaction);

            }

        }

        private void RecaPagemAlvodor(GravaFormaPagtoModel request, OfiFormaPagamentoOsModel formaPagamentoOs)
        {
            if (request.PvCondicaoPgtoPecasRecapagem.HasValue && request.TipoServicoOS == "I")
            {
                formaPagamentoOs.Condicao = request.PvCondicaoPgtoPecasRecapagem.Value;

            }
            if (request.PvCondicaoPgtoServicosRecapagem.HasValue && request.TipoServicoOS == "E")
            {
                formaPagamentoOs.Condicao = request.PvCondicaoPgtoServicosRecapagem.Value;
            }
        }

        /// <summary>
        /// Creates the single row only when ExisteRegistro reports none. The row starts with one
        /// day, 100 percent and the whole ValorTotal. When the condition has a days entry, its day
        /// count and amortisation percentage replace the first two, while Valor stays at
        /// ValorTotal.
        /// </summary>
        private void CriaRegistroNaoNegociaveis(GravaFormaPagtoModel request,
                                                OfiFormaPagamentoOsModel formaPagamentoOs,
                                                DbTransaction transaction = null)
        {

            bool boExiste = ofiFormaPagamentoOsModulo.ExisteRegistro(formaPagamentoOs, transaction, true);

            if (!boExiste)
            {
                //' Obtem o numero de dias selecionado na tela de pagamento
                //' Zera os valores antes da execu??o do comando e n?o deixa guardada informa??o
                formaPagamentoOs.NroDias = 1;
                formaPagamentoOs.Percentual = 100;
                formaPagamentoOs.Valor = request.ValorTotal;	//' M?ou aponta 100% para a condicao sem arredondamento
                formaPagamentoOs.SolicitacoesOs = request.SolicitacoesFechamento;

                //' Caso a condi??o seja dias fixos acertar o numero de dias
                var condicao = fatCondicaoDiasModulo.ObterCondicoesDias(request.Empresa, formaPagamentoOs.Condicao, transaction);
                if (condicao != null)
                {
                    formaPagamentoOs.NroDias = (int)condicao.QuantidadeDias;
                    formaPagamentoOs.Percentual = (double)condicao.PerAmortiza;
                }

                ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaPagamentoOs, transaction);
            }



        }

        /// <summary>
        /// Makes sure base 'G' rows exist. Non-negotiable orders, industrialisation requests and
        /// retreading requests go to ProcessaNaoNegociaveis, which rebuilds a single row. For all
        /// other orders, existing 'G' rows are kept as they are, and rows are created from the
        /// contact's payment forms only when none exist.
        /// </summary>
        private void ProcessaNegociaveisENaoNegociaveis(GravaFormaPagtoModel request, DbTransaction transaction = null)
        {
            decimal dLcValorpagamento;
            bool boNaoNegociavel = NaoNegociavel(request);

            OfiFormaPagamentoOsModel formaPagamentoOs = new OfiFormaPagamentoOsModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs,
                TipoServicoOs = request.TipoServicoOsConsulta,
                Origem = 'G'
            };

            //' Verifico se a condição a ser utilizada é negociavel
            if (boNaoNegociavel || request.PvTipoIndustrializacao.HasValue || request.PvCondicaoPgtoPecasRecapagem.HasValue || request.PvCondicaoPgtoServicosRecapagem.HasValue)
            {
                //' Não é negociável, deleta registros do tipo G com o mesmo número de OS e data de saída.
                ProcessaNaoNegociaveis(request, formaPagamentoOs, transaction);
            }
            else
            {
                if (!ofiFormaPagamentoOsModulo.ExisteRegistro(formaPagamentoOs, transaction, false))
                {

                    // The fourth argument is 2 for service type F and 1 for every other type.
                    foreach (var formaPagamento in ofiFormaPagamentoModulo.ObterListaOfiFormaPagamento(
                        request.Empresa,
                        request.Revenda,
                        request.Contato,
                        request.TipoServicoOS == "F" ? 2 : 1,
                        transaction))

                    {

                        // Example: ValorTotal 1000.00 and a form with Percentual 30 give 300.00.
                        // Forms whose share is zero or negative produce no row.
                        dLcValorpagamento = request.ValorTotal * ((decimal)formaPagamento.Percentual / 100);
                        //' "so gera registro com valor"
                        if (dLcValorpagamento > 0)
                        {
                            // The same model instance is changed and passed for every created row,
                            // so each field that varies per form is set again here.
                            formaPagamentoOs.Condicao = formaPagamento.Condicao;
                            formaPagamentoOs.NroDias = formaPagamento.NroDias;
                            formaPagamentoOs.Valor = dLcValorpagamento;
                            formaPagamentoOs.Percentual = formaPagamento.Percentual;
                            formaPagamentoOs.ValBasePiscofinsSt = formaPagamento.ValBasePiscofinsSt;
                            formaPagamentoOs.ValPisSt = formaPagamento.ValPisSt;
                            formaPagamentoOs.ValCofinsSt = formaPagamento.ValCofinsSt;
                            formaPagamentoOs.ValBaseCsll = formaPagamento.ValBaseCsll;
                            formaPagamentoOs.ValCsll = formaPagamento.ValCsll;
                            formaPagamentoOs.ValPecas = formaPagamento.ValPecas;
                            formaPagamentoOs.ValServicos = formaPagamento.ValServicos;
                            formaPagamentoOs.SolicitacoesOs = request.SolicitacoesFechamento;
                            //' Gravar forma pagamento
                            //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                            ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaPagamentoOs, transaction);

                        }
                    }


                }

            }
        }

        /// <summary>
        /// Builds the split percentages used by every payment row. Example: ValorServicos 250,
        /// ValorTotal 1000, TotPecasSt 300 and TotPecasPn 450 give PerServicos 25, PerPecasPN 45
        /// and PerPecasST 30, the remainder. Without ST pieces, the normal pieces share is whatever
        /// services leave, here 75.
        /// </summary>
        private GravaFormaPagtoPercentuaisModel ProcessaValores(GravaFormaPagtoModel request)
        {
            var dados = new GravaFormaPagtoPercentuaisModel();
            // The tolerance check keeps a zero or near-zero total out of the division; services
            // then take 0 percent.
            if (CNPUtils.CompareValue(request.ValorTotal, 0, 0.005) != 0)
            {
                dados.PerServicos = (request.ValorServicos) * 100 / (request.ValorTotal);
            }
            else
            {
                dados.PerServicos = 0;
            }


            //' Vai gerar outros registros na forma de pagto da por servicos
            if (request.TipoServicoOS == "I" && request.PvImprimeServicoNF == 'N')
            {
                dados.PerServicos = 0;
            }

            //' Checa se contem valores de peca ST
            if (request.TotPecasSt > 0)
            {
                //' S/ Revis?origina peca PN/(ValorTotal- Apenas Servicos)
                if (request.Parametros.SelCondicaopagRevisao == 'S' && request.TipoServicoOS == "R")
                {
                    // For a revision with SelCondicaopagRevisao 'S', the normal pieces share is
                    // measured against the pieces total instead of the order total.
                    dados.PerPecasPN = (request.TotPecasPn * 100 / (request.ValorPecas));

                }
                else
                {
                    dados.PerPecasPN = (request.TotPecasPn * 100 / (request.ValorTotal));
                }
                //' Percentual pe? Peca e Servico - O que sobrar ? de ST
                dados.PerPecasST = 100 - dados.PerServicos - (dados.PerPecasPN);

            }
            else
            {

                dados.PerPecasPN = (100 - dados.PerServicos);
                dados.PerPecasST = 0;
            }

            return ProcessaValoresGarantiaRenault(request, dados);
        }

        /// <summary>
        /// Acts only when PbGarantiaRenault is set. It adds replacement and refund shares, each as
        /// a percentage of ValorTotal, and the ST refund takes whatever services and the other
        /// three leave. Example: ValorTotal 1000, PerServicos 25, PvValReposicaoPN 200,
        /// PvValReposicaoST 0 and PvValReembolsoPN 100 give 20, 0, 10 and a PerReembolsoST of 45.
        /// The normal and ST piece shares from ProcessaValores stay set as well.
        /// </summary>
        private GravaFormaPagtoPercentuaisModel ProcessaValoresGarantiaRenault(GravaFormaPagtoModel request, GravaFormaPagtoPercentuaisModel percentuais)
        {
            if (request.PbGarantiaRenault)
            {
                if (request.PvValReposicaoPN > 0)
                {
                    percentuais.PerReposicaoPN = request.PvValReposicaoPN * 100 / request.ValorTotal;
                }
                else
                {
                    percentuais.PerReposicaoPN = 0;
                }

                if (request.PvValReposicaoST > 0)
                {
                    percentuais.PerReposicaoST = request.PvValReposicaoST * 100 / request.ValorTotal;
                }
                else
                {
                    percentuais.PerReposicaoST = 0;
                }

                if (request.PvValReembolsoPN > 0)
                {
                    percentuais.PerReembolsoPN = request.PvValReembolsoPN * 100 / request.ValorTotal;
                }
                else
                {
                    percentuais.PerReembolsoPN = 0;
                }


                // The ST refund share is computed even when PvValReembolsoST is zero;
                // ProcessaReembolsoST uses it only when that value is positive.
                percentuais.PerReembolsoST = 100 - percentuais.PerServicos - percentuais.PerReposicaoPN - percentuais.PerReposicaoST - percentuais.PerReembolsoPN;
            }
            return percentuais;
        }

        /// <summary>
        /// Loads the rows that drive the split: 'Y' rows for a revision whose condition differs
        /// (CondicaopagDiferente 'S'), otherwise 'G' rows. A null result becomes an empty list, so
        /// the caller's loop and count still work.
        /// </summary>
        private List<OfiFormaPagamentoOsModel> ObterPagamentos(GravaFormaPagtoModel request, DbTransaction transaction = null)
        {
            OfiFormaPagamentoOsModel filtroPagamentoOs = new OfiFormaPagamentoOsModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs,
                TipoServicoOs = request.TipoServicoOsConsulta
            };
            if (request.CondicaopagDiferente == 'S' && request.TipoServicoOS == "R")
            {
                filtroPagamentoOs.Origem = 'Y';
            }
            else
            {
                filtroPagamentoOs.Origem = 'G';
            }

            var formasPagamentos = ofiFormaPagamentoOsModulo.ObterListaFormaPagamentoPorModel(filtroPagamentoOs, transaction) ?? new List<OfiFormaPagamentoOsModel>();

            return formasPagamentos;

        }

        /// <summary>
        /// Writes the normal pieces row ('N') for one payment row: the row value times PerPecasPN.
        /// On the last row, and only when there are no ST pieces, the value is moved by the gap
        /// between the running pieces total and ValorPecas plus PvTotICMSRetido plus PvFCPST, so
        /// the piece rows add up to that target. Example: a target of 100.00 and a running total of
        /// 99.99 on the last row add 0.01 to this row.
        /// </summary>
        private void ProcessaPecasNormais(ProcessaFormaPagtoModel dados, int recNo, int nroRegistros, ref decimal dLcGuardaValPecasN, ref decimal totPecas, DbTransaction transaction = null)
        {
            if (dados.Request.TotPecasPn > 0)
            {
                decimal dLcValRealPecas = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerPecasPN / 100)).Arredonda(2);
                // The running total spans every piece kind and every row, so on the last row it
                // holds everything written before plus this value.
                totPecas += dLcValRealPecas;
                // When ST pieces are present, the closing adjustment is left to ProcessaPecasST,
                // which runs after this method for the same row.
                if (recNo == nroRegistros && dados.Request.TotPecasSt == 0)
                {

                    // Both branches add the target minus the running total; the split only picks
                    // the sign.
                    if (totPecas > (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST))
                    {
                        dLcValRealPecas -= totPecas - (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST);

                    }
                    else
                    {
                        dLcValRealPecas += (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST) - totPecas;
                    }
                }
                // Keeps the value actually written for this row, so ProcessaArredondamento can
                // compare it with the expected pieces share.
                dLcGuardaValPecasN = dLcValRealPecas;
                // Zero or negative results are dropped by GravaFormaPagamentoOs.
                GravaFormaPagamentoOs(dados.Request, dados.PagamentoOs, dLcValRealPecas, 'N', transaction);
            }
        }

        /// <summary>
        /// ST counterpart that writes 'T' rows from PerPecasST. It runs only when ST pieces exist,
        /// so on the last row it always closes the shared pieces total against ValorPecas plus
        /// PvTotICMSRetido plus PvFCPST.
        /// </summary>
        private void ProcessaPecasST(ProcessaFormaPagtoModel dados, int recNo, int nroRegistros, ref decimal dLcGuardaValPecasST, ref decimal totPecas, DbTransaction transaction = null)
        {
            if (dados.Request.TotPecasSt > 0)
            {
                decimal dLcValRealPecasST = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerPecasST / 100)).Arredonda(2);
                totPecas += dLcValRealPecasST;

                //' E ultima linha e ainda gerou a diferenca para completar valor, guarda o valor para depois forcar total de pecas ao total de servicos
                if (recNo == nroRegistros)
                {
                    if (totPecas > (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST))
                    {
                        dLcValRealPecasST -= totPecas - (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST);
                    }
                    else
                    {
                        dLcValRealPecasST += (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST) - totPecas;
                    }
                }

                // This value reaches ProcessaArredondamento, which may later rewrite the stored
                // 'T' row.
                dLcGuardaValPecasST = dLcValRealPecasST;
                //' Gravar forma pagamento
                //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                GravaFormaPagamentoOs(dados.Request, dados.PagamentoOs, dLcValRealPecasST, 'T', transaction);
            }
        }

        /// <summary>
        /// Writes the replacement row for normal pieces ('A') from PerReposicaoPN, which is set
        /// only when PbGarantiaRenault is true. It adds to the same running total as the other
        /// piece kinds, and its last-row closing step is skipped when ST pieces exist.
        /// </summary>
        private void ProcessaReposicaoPN(ProcessaFormaPagtoModel dados, int recNo, int nroRegistros, ref decimal totPecas, DbTransaction transaction = null)
        {
            if (dados.Request.PvValReposicaoPN > 0)
            {
                decimal dLcValRealPecas = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerReposicaoPN / 100)).Arredonda(2);
                totPecas += dLcValRealPecas;

                //' E ultima linha e ainda gerou a diferenca para completar valor, guarda o valor para depois forcar total de pecas ao total de servicos
                if (recNo == nroRegistros && dados.Request.TotPecasSt == 0)
                {
                    if (totPecas > (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST))
                    {
                        dLcValRealPecas -= totPecas - (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST);
                    }
                    else
                    {
                        dLcValRealPecas += (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST) - totPecas;
                    }
                }

                //' Gravar forma pagamento
                //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                GravaFormaPagamentoOs(dados.Request, dados.PagamentoOs, dLcValRealPecas, 'A', transaction);
            }
        }

        /// <summary>
        /// Writes the replacement row for ST pieces ('C') from PerReposicaoST. Like
        /// ProcessaPecasST, it closes the shared pieces total on the last row without checking for
        /// ST pieces.
        /// </summary>
        private void ProcessaReposicaoST(ProcessaFormaPagtoModel dados, int recNo, int nroRegistros, ref decimal totPecas, DbTransaction transaction = null)
        {
            if (dados.Request.PvValReposicaoST > 0)
            {
                decimal dLcValRealPecas = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerReposicaoST / 100)).Arredonda(2);
                totPecas += dLcValRealPecas;

                //' E ultima linha e ainda gerou a diferenca para completar valor, guarda o valor para depois forcar total de pecas ao total de servicos
                if (recNo == nroRegistros)
                {
                    if (totPecas > (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST))
                    {
                        dLcValRealPecas -= totPecas - (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST);
                    }
                    else
                    {
                        dLcValRealPecas += (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST) - totPecas;
                    }
                }

                //' Gravar forma pagamento
                //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                GravaFormaPagamentoOs(dados.Request, dados.PagamentoOs, dLcValRealPecas, 'C', transaction);
            }
        }

        /// <summary>
        /// Writes the refund row for normal pieces ('B') from PerReembolsoPN, following the same
        /// pattern as ProcessaReposicaoPN, including the skipped closing step when ST pieces exist.
        /// </summary>
        private void ProcessaReembolsoPN(ProcessaFormaPagtoModel dados, int recNo, int nroRegistros, ref decimal totPecas, DbTransaction transaction = null)
        {
            if (dados.Request.PvValReembolsoPN > 0)
            {
                decimal dLcValRealPecas = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerReembolsoPN / 100)).Arredonda(2);
                totPecas += dLcValRealPecas;

                //' E ultima linha e ainda gerou a diferenca para completar valor, guarda o valor para depois forcar total de pecas ao total de servicos
                if (recNo == nroRegistros && dados.Request.TotPecasSt == 0)
                {
                    if (totPecas > (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST))
                    {
                        dLcValRealPecas -= totPecas - (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST);
                    }
                    else
                    {
                        dLcValRealPecas += (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST) - totPecas;
                    }
                }

                //' Gravar forma pagamento
                //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                GravaFormaPagamentoOs(dados.Request, dados.PagamentoOs, dLcValRealPecas, 'B', transaction);
            }
        }

        /// <summary>
        /// Writes the refund row for ST pieces ('D') from PerReembolsoST, the remainder share. It
        /// runs only when PvValReembolsoST is positive and closes the shared pieces total on the
        /// last row.
        /// </summary>
        private void ProcessaReembolsoST(ProcessaFormaPagtoModel dados, int recNo, int nroRegistros, ref decimal totPecas, DbTransaction transaction = null)
        {
            if (dados.Request.PvValReembolsoST > 0)
            {
                decimal dLcValRealPecas = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerReembolsoST / 100)).Arredonda(2);
                totPecas += dLcValRealPecas;

                //' E ultima linha e ainda gerou a diferen?a para completar valor, guarda o valor para depois for?r total de pe?s ao total de servi?s
                if (recNo == nroRegistros)
                {
                    if (totPecas > (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST))
                    {
                        dLcValRealPecas -= totPecas - (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST);
                    }
                    else
                    {
                        dLcValRealPecas += (dados.Request.ValorPecas + dados.Request.PvTotICMSRetido + dados.Request.PvFCPST) - totPecas;
                    }
                }

                //' Gravar forma pagamento
                //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                GravaFormaPagamentoOs(dados.Request, dados.PagamentoOs, dLcValRealPecas, 'D', transaction);
            }
        }
        /// <summary>
        /// Checks rounding for each payment row. When pieces have a share, the expected pieces
        /// value is the row value times the PN plus ST shares. If the stored normal and ST values
        /// miss it by more than 0.001, AjustaValorPecas moves one of them; otherwise
        /// ProcessaArredondamentoServico checks pieces plus services against the row value.
        /// Example: a row of 200.00 with shares 45 and 30 expects 150.00, so stored values of 75.00
        /// and 74.99 lead to a 0.01 adjustment.
        /// </summary>
        private void ProcessaArredondamento(ProcessaFormaPagtoModel dados, decimal dLcGuardaValPecasST, decimal dLcGuardaValPecasN, decimal dLcGuardaValServicos, DbTransaction transaction = null)
        {
            //' Ajusta o valor para fechar o total qdo ter arredondamentos
            if (CNPUtils.CompareValue(dados.Percentuais.PerPecasPN + dados.Percentuais.PerPecasST, 0, 0.001) == 1)
            {
                decimal dLcValRealPecas = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerPecasPN + dados.Percentuais.PerPecasST) / 100).Arredonda(2);

                if (CNPUtils.CompareValue(dLcGuardaValPecasST + dLcGuardaValPecasN, dLcValRealPecas, 0.001) != 0)
                {
                    //' Ajusta o valor maior
                    AjustaValorPecas(dados.Request, dados.PagamentoOs, dLcGuardaValPecasST, dLcGuardaValPecasN, dLcValRealPecas, transaction);
                }
                else
                {
                    ProcessaArredondamentoServico(dados.Request, dados.PagamentoOs, dLcValRealPecas, dLcGuardaValPecasST, dLcGuardaValPecasN, dLcGuardaValServicos, transaction);
                }
            }

        }

        /// <summary>
        /// Runs only after the pieces already match. If expected pieces plus stored services differ
        /// from the row value, it calls AjustaValorPecServicos when the stored ST value is
        /// positive, or else when the normal value is positive. The first call passes the ST value
        /// and the expected pieces total; the second passes the expected pieces total first and the
        /// normal value second.
        /// </summary>
        private void ProcessaArredondamentoServico(GravaFormaPagtoModel request,
                                                   OfiFormaPagamentoOsModel pagamentoOs,
                                                   decimal dLcValRealPecas,
                                                   decimal dLcGuardaValPecasST,
                                                   decimal dLcGuardaValPecasN,
                                                   decimal dLcGuardaValServicos,
                                                   DbTransaction transaction = null)
        {
            if (CNPUtils.CompareValue(dLcValRealPecas + dLcGuardaValServicos, pagamentoOs.Valor, 0.001) != 0)
            {
                if (CNPUtils.CompareValue(dLcGuardaValPecasST, 0, 0.001) == 1)
                {
                    AjustaValorPecServicos(request, pagamentoOs, dLcGuardaValPecasST, dLcValRealPecas, dLcGuardaValServicos, transaction);
                }
                else
                {
                    if (CNPUtils.CompareValue(dLcGuardaValPecasN, 0, 0.001) == 1)
                    {
                        //' Ajusta o valor maior
                        AjustaValorPecServicos(request, pagamentoOs, dLcValRealPecas, dLcGuardaValPecasN, dLcGuardaValServicos, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Gate for the whole split. It is true when separate invoices are requested for a revision
        /// or by the ImpnfPecservFormSeparado parameter, when SepararNotasPecasSt is 'A' or 'O',
        /// when PerguntaSeparaPecServ or ImprimeNfservicosOutroform is 'S', or when
        /// PbGarantiaRenault is set.
        /// </summary>
        private bool HasProcessarPagamentos(GravaFormaPagtoModel request)
        {
            if ((request.ImprimeNFSeparada && request.TipoServicoOS == "R")
                   || (request.ImprimeNFSeparada && request.ParametrosRevenda.ImpnfPecservFormSeparado == 'S')
                   || request.ParametrosRevenda.SepararNotasPecasSt == 'A'
                   || request.ParametrosRevenda.SepararNotasPecasSt == 'O'
                   || request.ParametrosRevenda.PerguntaSeparaPecServ == 'S'
                   || request.ParametrosRevenda.ImprimeNfservicosOutroform == 'S'
                   || request.PbGarantiaRenault)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the services row ('S') for one payment row and skips 'Y' rows. Services get the
        /// row value times PerServicos. Retained ISS gets the row's share of ValIssRetido, floored
        /// at zero. On the last row, both values are moved by the gap between their running totals
        /// and ValorServicos or ValIssRetido. Example: ValIssRetido 10.00 and a row of 400.00 out
        /// of a ValorTotal of 1000.00 give 4.00 of ISS.
        /// </summary>
        private void ProcessaCondicoesQueNaoSaoExclusivaPecas(ProcessaFormaPagtoModel dados,
                                                              bool UltimoRegistro,
                                                              ref decimal dLcGuardaValServicos,
                                                              ref decimal totIssRetido,
                                                              ref decimal totServicos,
                                                              DbTransaction transaction = null)

        {
            if (dados.PagamentoOs.Origem != 'Y')
            {
                //' CALCULA SERVI?
                decimal dLcValRealServicos = ((dados.PagamentoOs.Valor) * (dados.Percentuais.PerServicos / 100)).Arredonda(2);
                // Zero ValorTotal is checked first, so the proportion never divides by zero.
                decimal dLcValIssRetido = dados.Request.ValorTotal == 0 ? 0 : (dados.Request.ValIssRetido * dados.PagamentoOs.Valor / dados.Request.ValorTotal).Arredonda(2);
                if (dLcValIssRetido < 0)
                    dLcValIssRetido = 0;
                totServicos += dLcValRealServicos;
                // The floor is applied before accumulating, so the running total holds floored
                // values.
                totIssRetido += dLcValIssRetido;


                //' E ultima linha e ainda gerou a diferen?a para completar valor, guarda o valor para depois for?r total de pe?s ao total de servi?s
                if (UltimoRegistro)
                {
                    // As with pieces, both branches add the target minus the running total.
                    if (totServicos > dados.Request.ValorServicos)
                    {
                        dLcValRealServicos -= totServicos - dados.Request.ValorServicos;
                    }
                    else
                    {
                        dLcValRealServicos += dados.Request.ValorServicos - totServicos;
                    }

                    if (totIssRetido > dados.Request.ValIssRetido)
                    {
                        dLcValIssRetido -= totIssRetido - dados.Request.ValIssRetido;
                    }
                    else
                    {
                        dLcValIssRetido += dados.Request.ValIssRetido - totIssRetido;
                    }

                }

                // Stored even when no row is written, so ProcessaArredondamento sees this row's
                // services value.
                dLcGuardaValServicos = dLcValRealServicos;

                // Only a positive services value creates an 'S' row and updates ISS; a last-row
                // adjustment that lands at zero or below writes nothing.
                if (dLcValRealServicos > 0)
                {

                    var formaPagamentoPorServico = new OfiFormaPagamentoOsModel
                    {
                        Empresa = dados.Request.Empresa,
                        Revenda = dados.Request.Revenda,
                        NroOs = dados.Request.NroOs,
                        TipoServicoOs = dados.Request.TipoServicoOsConsulta,
                        Origem = 'S',
                        Condicao = dados.PagamentoOs.Condicao,
                        NroDias = dados.PagamentoOs.NroDias,
                        Valor = dLcValRealServicos,
                        ValIssRetido = dLcValIssRetido,
                        Percentual = dados.PagamentoOs.Percentual,
                        ValBasePiscofinsSt = dados.PagamentoOs.ValBasePiscofinsSt,
                        ValPisSt = dados.PagamentoOs.ValPisSt,
                        ValCofinsSt = dados.PagamentoOs.ValCofinsSt,
                        ValBaseCsll = dados.PagamentoOs.ValBaseCsll,
                        ValCsll = dados.PagamentoOs.ValCsll,
                        ValPecas = dados.PagamentoOs.ValPecas,
                        ValServicos = dados.PagamentoOs.ValServicos,
                        SolicitacoesOs = dados.Request.SolicitacoesFechamento
                    };

                    //' Gravar forma pagamento
                    //' Cria registro em OFI_FORMA_PAGAMENTO_OS
                    ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaPagamentoPorServico, transaction);

                    // Copies the ISS share and tax fields onto the matching 'G' rows.
                    ProcessaPrestacaoIss(dados.Request, dados.PagamentoOs, dLcValIssRetido, transaction);
                }

            }
        }

        /// <summary>
        /// Updates the 'G' rows that share the condition and day count of the current payment row.
        /// It sets the ISS share and copies the PIS/COFINS ST, CSLL, pieces and services fields
        /// from that row. Nothing happens when the ISS share is not positive. The key model is
        /// built from each row found, so each update targets that exact row.
        /// </summary>
        private void ProcessaPrestacaoIss(GravaFormaPagtoModel request, OfiFormaPagamentoOsModel pagamentoOs, decimal valPrestacaoIss, DbTransaction transaction = null)
        {
            if (valPrestacaoIss > 0)
            {
                var modelFiltros = new OfiFormaPagamentoOsModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    TipoServicoOs = request.TipoServicoOsConsulta,
                    Origem = 'G',
                    Condicao = pagamentoOs.Condicao
                };

                var formasPagamentosOs = ofiFormaPagamentoOsModulo.ObterListaFormaPagamentoPorModel(modelFiltros, transaction) ?? new List<OfiFormaPagamentoOsModel>();

                foreach (var formaPagamentoOs in formasPagamentosOs)
                {
                    // The condition is filtered in the query; the day count is matched here.
                    if (formaPagamentoOs.NroDias == pagamentoOs.NroDias)
                    {
                        formaPagamentoOs.ValIssRetido = valPrestacaoIss;
                        formaPagamentoOs.ValBasePiscofinsSt = pagamentoOs.ValBasePiscofinsSt;
                        formaPagamentoOs.ValPisSt = pagamentoOs.ValPisSt;
                        formaPagamentoOs.ValCofinsSt = pagamentoOs.ValCofinsSt;
                        formaPagamentoOs.ValBaseCsll = pagamentoOs.ValBaseCsll;
                        formaPagamentoOs.ValCsll = pagamentoOs.ValCsll;
                        formaPagamentoOs.ValPecas = pagamentoOs.ValPecas;
                        formaPagamentoOs.ValServicos = pagamentoOs.ValServicos;
                        formaPagamentoOs.SolicitacoesOs = request.SolicitacoesFechamento;
                        ofiFormaPagamentoOsModulo.AlteraRegistroOfiFormaPagamentoOs(formaPagamentoOs,
                            new OfiFormaPagamentoOsBaseModel
                            {
                                Empresa = formaPagamentoOs.Empresa,
                                Revenda = formaPagamentoOs.Revenda,
                                Condicao = formaPagamentoOs.Condicao,
                                Origem = formaPagamentoOs.Origem,
                                NroDias = formaPagamentoOs.NroDias,
                                NroOs = formaPagamentoOs.NroOs,
                                TipoServicoOs = formaPagamentoOs.TipoServicoOs
                            }, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one 'Z' row per base 'G' row of the orders in :PvNroOS. The query joins the 'S',
        /// 'N' and 'T' rows that share the order, type, condition and days. ValorZ is services plus
        /// ST pieces, or services plus normal pieces when there is no ST value. Example: S 300 and
        /// T 700 give 1000; S 350 and N 650 with no T also give 1000.
        /// </summary>
        private void ProcessaOrigeZ(GravaFormaPagtoModel request, int nroRegistros, DbTransaction transaction = null)
        {
            string strsql;

            // The solicitations column is read only when PbEncerrarOSPorSolicitacao is set;
            // otherwise a null is selected under the same alias.
            strsql = @"select OFPO.NRO_OS NroOs,
                               OFPO.TIPO_SERVICO_OS TipoServicoOs,
                               OFPO.CONDICAO,
                               OFPO.NRO_DIAS NroDias,
                               OFPO.VALOR ValorG,
                               case
                                   when coalesce(FPT.VALOR, 0) = 0 then
                                   coalesce(FPS.VALOR, 0) + coalesce(FPN.VALOR, 0)
                                else
                                    coalesce(FPS.VALOR, 0) + coalesce(FPT.VALOR, 0)
                              end ValorZ,
                              OFPO.PERCENTUAL,
                        " + (request.PbEncerrarOSPorSolicitacao ? " OFPO.SOLICITACOES_OS SolicitacoesOs" : " null SolicitacoesOs") + @"
                         from OFI_FORMA_PAGAMENTO_OS OFPO
                              left outer join (select EMPRESA, REVENDA, NRO_OS, TIPO_SERVICO_OS, CONDICAO, NRO_DIAS, VALOR
                                                 from OFI_FORMA_PAGAMENTO_OS
                                                where ORIGEM = 'S')   FPS on (FPS.EMPRESA         = OFPO.EMPRESA
                                                                          and FPS.REVENDA         = OFPO.REVENDA
                                                                          and FPS.NRO_OS          = OFPO.NRO_OS
                                                                          and FPS.TIPO_SERVICO_OS = OFPO.TIPO_SERVICO_OS
                                                                          and FPS.CONDICAO        = OFPO.CONDICAO
                                                                          and FPS.NRO_DIAS        = OFPO.NRO_DIAS)
                              left outer join (select EMPRESA, REVENDA, NRO_OS, TIPO_SERVICO_OS, CONDICAO, NRO_DIAS, VALOR
                                                 from OFI_FORMA_PAGAMENTO_OS 
                                                where ORIGEM = 'N')   FPN on (FPN.EMPRESA         = OFPO.EMPRESA
                                                                          and FPN.REVENDA         = OFPO.REVENDA
                                                                          and FPN.NRO_OS          = OFPO.NRO_OS
                                                                          and FPN.TIPO_SERVICO_OS = OFPO.TIPO_SERVICO_OS
                                                                          and FPN.CONDICAO        = OFPO.CONDICAO
                                                                          and FPN.NRO_DIAS        = OFPO.NRO_DIAS)
                              left outer join (select EMPRESA, REVENDA, NRO_OS, TIPO_SERVICO_OS, CONDICAO, NRO_DIAS, VALOR
                                                 from OFI_FORMA_PAGAMENTO_OS
                                                where ORIGEM = 'T')   FPT on (FPT.EMPRESA         = OFPO.EMPRESA
                                                                          and FPT.REVENDA         = OFPO.REVENDA
                                                                          and FPT.NRO_OS          = OFPO.NRO_OS
                                                                          and FPT.TIPO_SERVICO_OS = OFPO.TIPO_SERVICO_OS
                                                                          and FPT.CONDICAO        = OFPO.CONDICAO
                                                                          and FPT.NRO_DIAS        = OFPO.NRO_DIAS)
                        where OFPO.EMPRESA = :Empresa
                          and OFPO.REVENDA = :Revenda
                          and OFPO.NRO_OS in (:PvNroOS)
                          and OFPO.TIPO_SERVICO_OS = :TipoServicoOsConsulta
                          and OFPO.ORIGEM = 'G' ";



            foreach (var FormaPagamentoZ in this.DbContext.ObterLista<GravaFormaPagtoRegistroZModel>(strsql, request, transaction))
            {
                // Base rows with no services or pieces value yield no 'Z' row.
                if (FormaPagamentoZ.ValorZ > 0)
                {
                    var formaPagamentoPorPecasServicos = new OfiFormaPagamentoOsModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        NroOs = FormaPagamentoZ.NroOs,
                        TipoServicoOs = FormaPagamentoZ.TipoServicoOs,
                        Origem = 'Z',
                        Condicao = FormaPagamentoZ.Condicao,
                        NroDias = FormaPagamentoZ.NroDias,
                        Percentual = FormaPagamentoZ.Percentual,
                        SolicitacoesOs = request.SolicitacoesFechamento
                    };

                    // With more than one payment row, the 'Z' row takes the full base value
                    // ValorG; with one row or none, it takes the summed ValorZ.
                    if (nroRegistros > 1)
                    {
                        formaPagamentoPorPecasServicos.Valor = FormaPagamentoZ.ValorG;
                    }
                    else
                    {
                        formaPagamentoPorPecasServicos.Valor = FormaPagamentoZ.ValorZ;
                    }

                    ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaPagamentoPorPecasServicos, transaction);
                }
            }

        }

        /// <summary>
        /// Builds 'P' rows by summing 'N' and 'T' values per order, type, condition, days,
        /// percentage and solicitations. Example: N 400 and T 200 in the same group make one 'P'
        /// row of 600. Groups that sum to zero or less create nothing.
        /// </summary>
        private void ProcessaOrigemP(GravaFormaPagtoModel request, DbTransaction transaction = null)
        {
            string strsql;

            strsql = @"select NRO_OS NroOs,
                                        TIPO_SERVICO_OS TipoServicoOs,
                                        CONDICAO,
                                        NRO_DIAS NroDias,
                                        PERCENTUAL,
                                        sum(VALOR) ValorP,
                                        SOLICITACOES_OS SolicitacoesOs
                                   from OFI_FORMA_PAGAMENTO_OS
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and TIPO_SERVICO_OS = :TipoServicoOsConsulta
                                    and NRO_OS in (:PvNroOS)
                                    and ORIGEM in ('N', 'T')
                                  group by NRO_OS,
                                           TIPO_SERVICO_OS,
                                           CONDICAO,
                                           NRO_DIAS,
                                           PERCENTUAL,
                                           SOLICITACOES_OS
                                  order by NRO_OS,
                                        TIPO_SERVICO_OS,
                                        CONDICAO,
                                        NRO_DIAS,
                                        PERCENTUAL,
                                        SOLICITACOES_OS ";

            foreach (var FormaPagamentoP in this.DbContext.ObterLista<GravaFormaPagtoRegistroPModel>(strsql, request, transaction))
            {
                if (FormaPagamentoP.ValorP > 0)
                {
                    var formaPagamentoPorPecasServicos = new OfiFormaPagamentoOsModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        NroOs = FormaPagamentoP.NroOs,
                        TipoServicoOs = FormaPagamentoP.TipoServicoOs,
                        Origem = 'P',
                        Condicao = FormaPagamentoP.Condicao,
                        NroDias = FormaPagamentoP.NroDias,
                        Valor = FormaPagamentoP.ValorP,
                        Percentual = FormaPagamentoP.Percentual,
                        SolicitacoesOs = request.SolicitacoesFechamento
                    };

                    // The solicitations written come from the request, not from the grouped
                    // column.
                    ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaPagamentoPorPecasServicos, transaction);
                }
            }

        }

        /// <summary>
        /// Pushes the rounding gap into one stored piece row: the ST value when it is positive,
        /// otherwise the normal value. It steps that value by 0.01 until ST plus normal sits within
        /// 0.001 of the expected pieces value, then rewrites that row's value. Example: ST 75.00,
        /// normal 74.99 and an expected 150.00 give one upward step, and 75.01 is written to the
        /// 'T' row.
        /// </summary>
        private void AjustaValorPecas(GravaFormaPagtoModel request, OfiFormaPagamentoOsModel pagamentoOs,
                                      decimal dValPecasST, decimal dValPecasN, decimal dValRealPecas, DbTransaction transaction = null)
        {
            if (CNPUtils.CompareValue(dValPecasST, 0, 0.001) == 1)
            {


                // Each loop runs until the sum is no longer above, or no longer below, the target
                // by more than the tolerance.
                while (CNPUtils.CompareValue(dValPecasST + dValPecasN, dValRealPecas, 0.001) == 1)
                {
                    dValPecasST -= 0.01M;
                }

                while (CNPUtils.CompareValue(dValPecasST + dValPecasN, dValRealPecas, 0.001) == -1)
                {
                    dValPecasST += 0.01M;
                }

                var pagamentoAlterar = new OfiFormaPagamentoOsModel
                {
                    Valor = dValPecasST,
                    Empresa = pagamentoOs.Empresa,
                    Revenda = pagamentoOs.Revenda,
                    NroOs = request.NroOs,
                    TipoServicoOs = request.TipoServicoOsConsulta,
                    Origem = 'T',
                    Condicao = pagamentoOs.Condicao,
                    NroDias = pagamentoOs.NroDias
                };

                // The row is found by company, revenda, order, type, origin 'T', condition and
                // days; only Valor carries new data.
                this.ofiFormaPagamentoOsModulo.AlteraValorOfiFormaPagamentoOs(pagamentoAlterar, transaction);

            }
            else if (CNPUtils.CompareValue(dValPecasN, 0, 0.001) == 1)
            {


                while (CNPUtils.CompareValue(dValPecasST + dValPecasN, dValRealPecas, 0.001) == 1)
                {

                    dValPecasN -= 0.01M;
                }

                while (CNPUtils.CompareValue(dValPecasST + dValPecasN, dValRealPecas, 0.001) == -1)
                {
                    dValPecasN += 0.01M;
                }


                var pagamentoAlterar = new OfiFormaPagamentoOsModel
                {
                    Valor = dValPecasN,
                    Empresa = pagamentoOs.Empresa,
                    Revenda = pagamentoOs.Revenda,
                    NroOs = request.NroOs,
                    TipoServicoOs = request.TipoServicoOsConsulta,
                    Origem = 'N',
                    Condicao = pagamentoOs.Condicao,
                    NroDias = pagamentoOs.NroDias
                };

                this.ofiFormaPagamentoOsModulo.AlteraValorOfiFormaPagamentoOs(pagamentoAlterar, transaction);
            }
        }

        /// <summary>
        /// Balances pieces plus services against the row value. If the first value is positive, it
        /// steps both values by 0.01 until the second value plus services matches the row value,
        /// then writes the first value to the 'T' row. Otherwise, if the second value is positive,
        /// it steps both until the first value plus services matches and writes the second value to
        /// the 'N' row. Example: first 20.00, second 59.99, services 40.00 and a row of 100.00 take
        /// one step, and 20.01 is written.
        /// </summary>
        private void AjustaValorPecServicos(GravaFormaPagtoModel request, OfiFormaPagamentoOsModel pagamentoOs,
                                            decimal dValPecasST, decimal dValPecasN, decimal dValServicos, DbTransaction transaction = null)
        {

            // The row value is read once; the loops change only the local copies.
            var valorPagamento = pagamentoOs.Valor;

            if (CNPUtils.CompareValue(dValPecasST, 0, 0.001) == 1)
            {


                while (CNPUtils.CompareValue(dValPecasN + dValServicos, valorPagamento, 0.001) == 1)
                {

                    dValPecasST -= 0.01M;
                    dValPecasN -= 0.01M;
                }

                while (CNPUtils.CompareValue(dValPecasN + dValServicos, valorPagamento, 0.001) == -1)
                {
                    dValPecasST += 0.01M;
                    dValPecasN += 0.01M;
                }

                var pagamentoAlterar = new OfiFormaPagamentoOsModel
                {
                    Valor = dValPecasST,
                    Empresa = pagamentoOs.Empresa,
                    Revenda = pagamentoOs.Revenda,
                    NroOs = request.NroOs,
                    TipoServicoOs = request.TipoServicoOsConsulta,
                    Origem = 'T',
                    Condicao = pagamentoOs.Condicao,
                    NroDias = pagamentoOs.NroDias
                };

                this.ofiFormaPagamentoOsModulo.AlteraValorOfiFormaPagamentoOs(pagamentoAlterar, transaction);

            }
            else if (CNPUtils.CompareValue(dValPecasN, 0, 0.001) == 1)
            {


                while (CNPUtils.CompareValue(dValPecasST + dValServicos, valorPagamento, 0.001) == 1)
                {

                    dValPecasST -= 0.01M;
                    dValPecasN -= 0.01M;
                }

                while (CNPUtils.CompareValue(dValPecasST + dValServicos, valorPagamento, 0.001) == -1)
                {
                    dValPecasST += 0.01M;
                    dValPecasN += 0.01M;
                }


                var pagamentoAlterar = new OfiFormaPagamentoOsModel
                {
                    Valor = dValPecasN,
                    Empresa = pagamentoOs.Empresa,
                    Revenda = pagamentoOs.Revenda,
                    NroOs = request.NroOs,
                    TipoServicoOs = request.TipoServicoOsConsulta,
                    Origem = 'N',
                    Condicao = pagamentoOs.Condicao,
                    NroDias = pagamentoOs.NroDias
                };

                this.ofiFormaPagamentoOsModulo.AlteraValorOfiFormaPagamentoOs(pagamentoAlterar, transaction);
            }
        }

        /// <summary>
        /// Common writer for the piece rows. It builds a row of the given origin with the payment
        /// row's condition, days and percentage, and creates it only when the value is positive.
        /// </summary>
        private void GravaFormaPagamentoOs(GravaFormaPagtoModel request, OfiFormaPagamentoOsModel pagamentoOs, decimal valPrestacao, char origem, DbTransaction transaction = null)
        {
            if (valPrestacao > 0)
            {

                var formaPagamentoModel = new OfiFormaPagamentoOsModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NroOs = request.NroOs,
                    TipoServicoOs = request.TipoServicoOsConsulta,
                    Origem = origem,
                    Condicao = pagamentoOs.Condicao,
                    NroDias = pagamentoOs.NroDias,
                    Valor = valPrestacao,
                    Percentual = pagamentoOs.Percentual,
                    SolicitacoesOs = request.SolicitacoesFechamento
                };


                ofiFormaPagamentoOsModulo.CriaRegistroOfiFormaPagamentoOs(formaPagamentoModel, transaction);

            }
        }
    }
}
