/*
 * Moves a requested part from one workshop request to another, and reads and writes
 * OFI_SOLICITACAO rows for the rest of the module. InsertPecasOutraSolicitacao prices the part for
 * the destination request before it opens a transaction. It then inserts the part under a new
 * entry number, repoints any service-order and pending-part lines, deletes the original row and
 * advances the destination's entry counter, and rolls all of it back on any failure. The other
 * methods are single queries or statements keyed by company, dealership (REVENDA) and contact, and
 * most accept an optional transaction so a caller can run them inside its own unit of work. The
 * insert and update of technical details share one parameter builder, and several queries reuse
 * the class's common select prefix with alias os.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Diagnostics;
using Dapper;
using static MelveLin.Oficina.Modulo.OfiSolicitacaoModulo;
using MelveLin.Utils;
using System.Collections.Generic;
using System;
using System.Data;
using MelveLin.Seguranca;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.Enums;
using MelveLin.IntegracaoContabil;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral.Request;
using MelveLin.DTO.Models.Geral;
using MelveLin.Veiculo;
using MelveLin.Geral;
using Newtonsoft.Json;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
    {
        /// <summary>
        /// dtsPeca is the part as it stands in its current request: it supplies every copied field
        /// and the key of the row that is removed. dtsPecaAuxiliar supplies the starting price,
        /// discount, quantity and percentage, the request number whose pricing is compared, and the
        /// last entry number. dsSolicitacaoDestino supplies the target request and its pricing
        /// settings. The method returns a fixed success text or throws BeltaroException.
        /// </summary>
        public string InsertPecasOutraSolicitacao(AlterarPecasSelecionada dtsPeca, AlterarPecasSelecionada dtsPecaAuxiliar, AlterarPecasOutrasSolicitacoes dsSolicitacaoDestino, int contato, int categoria, IFuncoesGeraisOficinaApplicationModulo oficina)
        {
            // The new entry number is one past the auxiliary row's ProxNumeroLancamento; the
            // counter is advanced outside the transaction, so two concurrent moves can compute the same
            // number.
            int codigoPecaSolicitada = dtsPecaAuxiliar.ProxNumeroLancamento + 1;
            // These default to the destination's own service type and price policy and stay if the
            // lookup below returns no row. In that case the comparison in the non-category branch
            // finds no difference and the auxiliary price is kept.
            string tipoServicoOs = dsSolicitacaoDestino.TipoServicoOs;
            var politicaPrecoPeca = dsSolicitacaoDestino.PoliticaPrecoPeca;
            double valorDoItem = 0;
            double valorDescontoDoItem = 0;

            var sqlDtaSolicitacao = @"
                SELECT TIPO_SERVICO_OS as TipoServicoOs, POLITICA_PRECO_PECA as PoliticaPrecoPeca
                FROM OFI_SOLICITACAO
                WHERE EMPRESA =:Empresa
                  AND REVENDA =:Revenda
                  AND CONTATO =:contato
                  AND NRO_SOLICITACAO =:NroSolicitacao";

            // Reads the pricing settings of the request numbered by the auxiliary row
            // (dtsPecaAuxiliar.NroSolicitacao) for the given contact, under the destination's
            // company and dealership.
            var consultaSolicitacao = DbContext.ObterLista<AlterarPecasTipoServico>(sqlDtaSolicitacao, new
            {
                Empresa = dsSolicitacaoDestino.Empresa,
                Revenda = dsSolicitacaoDestino.Revenda,
                contato = contato,
                NroSolicitacao = dtsPecaAuxiliar.NroSolicitacao
            });

            // If several rows come back, the last one wins.
            foreach (var row in consultaSolicitacao)
            {
                tipoServicoOs = row.TipoServicoOs;
                politicaPrecoPeca = row.PoliticaPrecoPeca;
            }

            // Pricing starts from the auxiliary row's unit price and discount value; only the
            // category check or the repricing below replaces them.
            valorDoItem = dtsPecaAuxiliar.ValUnitario;
            valorDescontoDoItem = dtsPecaAuxiliar.ValDesconto;

            // VerificaCategoriaPecaRENNOTIA may rewrite valorDoItem through ref. When it returns
            // true, that price is used and the service-type comparison in the else branch is
            // skipped entirely.
            if (VerificaCategoriaPecaRENNOTIA(dtsPeca.ItemEstoque, tipoServicoOs, dsSolicitacaoDestino.Empresa, dsSolicitacaoDestino.Revenda, ref valorDoItem, categoria))
            {
                // A percentage discount is recomputed on the new price and the auxiliary quantity.
                // With PerDesconto 0, the fixed ValDesconto copied above is kept unchanged.
                if (dtsPecaAuxiliar.PerDesconto > 0)
                {
                    valorDescontoDoItem = (valorDoItem * Convert.ToDouble(dtsPecaAuxiliar.Quantidade)) * (dtsPecaAuxiliar.PerDesconto / 100);
                }
            }
            else
            {
                // A new price is requested only when the read request and the destination differ
                // in service type or price policy; otherwise the auxiliary unit price carries over
                // as it is.
                if (tipoServicoOs != dsSolicitacaoDestino.TipoServicoOs
                    || politicaPrecoPeca != dsSolicitacaoDestino.PoliticaPrecoPeca)
                {
                    TipoServicoOficinaEnum servicoVenda = 0;

                    switch (dsSolicitacaoDestino.TipoServicoOs)
                    {
                        case "E":
                            servicoVenda = TipoServicoOficinaEnum.Externa;
                            break;
                        case "R":
                            servicoVenda = TipoServicoOficinaEnum.Revisao;
                            break;
                        case "G":
                            servicoVenda = TipoServicoOficinaEnum.Garantia;
                            break;
                        case "I":
                            servicoVenda = TipoServicoOficinaEnum.Interna;
                            break;
                    }

                    // The price lookup receives the destination's service kind, service type and
                    // price policy.
                    valorDoItem = Convert.ToDouble(oficina.BuscaPrecoPeca
                        (dsSolicitacaoDestino.Empresa, dsSolicitacaoDestino.Revenda,
                        dtsPeca.ItemEstoque, servicoVenda, null, null, null,
                        dsSolicitacaoDestino.TipoServicoOs, null, null, 0, null, null, false, null, true, null, null, dsSolicitacaoDestino.PoliticaPrecoPeca));
                }

                // This runs whether or not the price was looked up again, so a percentage discount
                // always follows the final unit price while a fixed discount is left alone.
                if (dtsPecaAuxiliar.PerDesconto > 0)
                {
                    valorDescontoDoItem = ((Convert.ToDouble(valorDoItem)) * dtsPecaAuxiliar.Quantidade) * (dtsPecaAuxiliar.PerDesconto / 100);
                }
            }


            // The transaction starts only after pricing, so every read above runs outside it and
            // only the writes below are undone on failure.
            var dbTransaction = this.DbContext.IniciaTransacao();
            try
            {


            // The new row copies dtsPeca except for three things: it belongs to the destination
            // request, it takes the new entry number (last entry 7 gives 8), and it carries the
            // price and discount worked out above. A Kit of 0 or less is stored as null.
            OfiPecaSolicitadaModel modelPecaSolicitada = new OfiPecaSolicitadaModel()
            {
                Empresa = dtsPeca.Empresa,
                Revenda = dtsPeca.Revenda,
                Contato = dtsPeca.Contato,
                NroSolicitacao = dsSolicitacaoDestino.NroSolicitacao,
                MotivoCancelamento = dtsPeca.MotivoCancelamento,
                NroLancamento = codigoPecaSolicitada,
                Kit = dtsPeca.Kit > 0 ? dtsPeca.Kit : (int?)null,
                RevendaEstoque = dtsPeca.RevendaEstoque,
                ItemEstoque = dtsPeca.ItemEstoque,
                Situacao = dtsPeca.Situacao,
                Quantidade = (decimal)dtsPeca.Quantidade,
                QtdAlocada = (decimal)dtsPeca.QtdAlocada,
                ValUnitario = (decimal)valorDoItem,
                ValDesconto = (decimal)valorDescontoDoItem,
                PerDesconto = (decimal)dtsPeca.PerDesconto,
                ValAjustado = (decimal)dtsPeca.ValAjustado,
                TipoDesconto = dtsPeca.TipoDesconto,
                DtaSolicitacao = (DateTime)dtsPeca.DtaSolicitacao,
                OrdemCompraCliente = dtsPeca.OrdemCompraCliente,
                ItemEstoquePubPaf = dtsPeca.ItemEstoquePubPaf,
                PecaFabrica = dtsPeca.PecaFabrica
            };
        
            // The insert comes first so that the destination request and new entry number exist
            // before other lines are pointed at them and before the original row is removed.
            ofiPecaSolicitadaModulo.InserirOfiPecaSolicitada(modelPecaSolicitada, dbTransaction);

            // ObterNroOs returns int?, and a null or non-positive number fails the check. So when
            // the contact has no service order, no OS or pending lines are touched.
            int? ordemServico = new OfiOrdemServicoModulo(DbContext).ObterNroOs(dtsPeca.Empresa, dtsPeca.Revenda, dtsPeca.Contato, dbTransaction);
            if (ordemServico > 0)
            {
                // Moves the part's service-order line from the original request and entry number
                // to the destination request and new entry, also passing the destination's
                // TipoServico.
                new OfiPecaOSModulo(DbContext).TrocarDeSolicitacao(dtsPeca.Empresa, dtsPeca.Revenda, dtsPeca.Contato, dtsPeca.NroSolicitacao, dtsPeca.NroLancamento, dsSolicitacaoDestino.NroSolicitacao, codigoPecaSolicitada, dsSolicitacaoDestino.TipoServico,dbTransaction);
                // The pending-part record is moved the same way, additionally matched on the stock
                // item.
                new OfiPecaPendenteModulo(DbContext).TrocarDeSolicitacao(dtsPeca.Empresa, dtsPeca.Revenda, dtsPeca.Contato, dtsPeca.ItemEstoque, dtsPeca.NroSolicitacao, dtsPeca.NroLancamento, dsSolicitacaoDestino.NroSolicitacao, codigoPecaSolicitada,dbTransaction);
            }

            // The key of the original row is dtsPeca's own request and entry number, so only the
            // source copy is deleted.
            var modelDeleteOfiPecaSolicitada = new OfiPecaSolicitadaModel()
            {
                Empresa = dtsPeca.Empresa,
                Revenda = dtsPeca.Revenda,
                Contato = dtsPeca.Contato,
                NroSolicitacao = dtsPeca.NroSolicitacao,
                NroLancamento = dtsPeca.NroLancamento,
            };

            ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(modelDeleteOfiPecaSolicitada,dbTransaction);

            // Runs before commit, outside the transaction, so a failure here reaches the
            // catch and the move is rolled back.
            new MelveLin.Geral.FuncoesGerais().BuscaProximoNumero(
                dtsPeca.Empresa,
                dtsPeca.Revenda,
                "OFI_PECA_SOLICITADA",
                $"{dtsPeca.Contato}|{dsSolicitacaoDestino.NroSolicitacao}",
                1,
                "");
            
            // The move is committed only after the insert, the repointing, the delete and the
            // advance of the counter keyed by contact and destination request have all succeeded.
            // For contact 1234 and destination request 5, that key is "1234|5".
            DbContext.CommitTransaction(dbTransaction);

                return "Registro movido com sucesso!";
            }
            catch (Exception e)
            {
                // Any failure in the writes is rolled back and rethrown as BeltaroException, with
                // the original message as detail and a stack trace taken at this point.
                DbContext.RollbackTransaction(dbTransaction);
                throw new BeltaroException(e,
                    message: "[Erro 2979] Não foi possível obter a lista de solicitações.",
                    detailedMessage: e.Message,
                    stack: new StackTrace(true));
            }
        }

        /// <summary>
        /// Returns every distinct ID_VWB_COR_SERVICO on the contact's requests; DISTINCT collapses
        /// repeats, so a null appears at most once.
        /// </summary>
        public List<int?> ObterListaIdVwbCorServico(int empresa, int revenda,long contato)
        {
            return DbContext.ObterListaScalar<int?>(@"SELECT DISTINCT
	                                                        ID_VWB_COR_SERVICO
                                                        FROM
	                                                        OFI_SOLICITACAO
                                                        WHERE
	                                                        EMPRESA = :empresa
	                                                        AND REVENDA = :revenda
	                                                        AND CONTATO = :contato",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato
                                                        });
        }

        /// <summary>
        /// Returns the descriptions of all the contact's requests, with duplicates kept and in no
        /// set order, since the query has no ORDER BY.
        /// </summary>
        public List<string> ObterListaSolicitacoesContato(int empresa, int revenda, long contato)
        {
            return DbContext.ObterListaScalar<string>(@"SELECT 
                                                            DES_SOLICITACAO
                                                        FROM
        	                                                OFI_SOLICITACAO
                                                        WHERE
        	                                                EMPRESA = :empresa
        	                                                AND REVENDA = :revenda
        	                                                AND CONTATO = :contato",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato
                                                        });
        }

        /// <summary>
        /// Whether the contact already holds a request with this description (the recall
        /// requests are written in upper case, so the comparison ignores case).
        /// </summary>
        public bool ExisteSolicitacao(int empresa, int revenda, long contato, string desSolicitacao, IDbTransaction transaction = null)
        {
            // ExisteRegistro from the base module receives the table, a WHERE fragment and the
            // named parameters. UPPER on both sides makes "troca de oleo" match "TROCA DE OLEO".
            return base.ExisteRegistro("OFI_SOLICITACAO", @"EMPRESA = :empresa
                                                            and REVENDA = :revenda
                                                            and CONTATO = :contato
                                                            and UPPER(DES_SOLICITACAO) = UPPER(:desSolicitacao)",
                                       new { empresa, revenda, contato, desSolicitacao }, transaction);
        }

        /// <summary>
        /// The cancelled requests (SITUACAO 8) of every contact of the client, newest first; the
        /// cancellation text is returned as DesMotivo.
        /// </summary>
        public List<ConsultaSolicitacaoCancelada> RetornaDadosConsultaSolCanceladas(int empresa, int revenda, int cliente, IDbTransaction transaction = null)
        {
            // The join to CAC_CONTATO lets the filter work on the client, so requests under any of
            // the client's contacts are returned, sorted by contact and then by request number,
            // both descending.
            string sql = @"SELECT OS.EMPRESA Empresa,
                                  OS.REVENDA Revenda,
                                  OS.CONTATO Contato,
                                  OS.NRO_SOLICITACAO NroSolicitacao,
                                  OS.DES_SOLICITACAO DesSolicitacao,
                                  OS.TIPO_SERVICO TipoServico,
                                  OS.TIPO_SERVICO_OS TipoServicoOs,
                                  OS.BRIRAZO_PECA BrirazoPeca,
                                  OS.PROXIMO_SERVICO ProximoServico,
                                  OS.DES_CANCELAMENTO DesMotivo
                             FROM OFI_SOLICITACAO OS
                            INNER JOIN CAC_CONTATO CONTATO ON (CONTATO.EMPRESA = OS.EMPRESA
                                                           AND CONTATO.REVENDA = OS.REVENDA
                                                           AND CONTATO.CONTATO = OS.CONTATO)
                            WHERE OS.EMPRESA = :empresa
                              AND OS.REVENDA = :revenda
                              AND CONTATO.CLIENTE = :cliente
                              AND OS.SITUACAO = 8
                            ORDER BY OS.CONTATO DESC, OS.NRO_SOLICITACAO DESC";

            return DbContext.ObterLista<ConsultaSolicitacaoCancelada>(sql, new { empresa, revenda, cliente }, transaction);
        }

        /// <summary>
        /// Writes a cancelled request back as a new pending request (SITUACAO 1) under the number
        /// the caller reserved; the cancellation text stays with it in DES_CANCELAMENTO.
        /// </summary>
        public void InsereDadosSolicitacaoCancelada(ConsultaSolicitacaoCancelada model, IDbTransaction transaction = null)
        {
            // SITUACAO is written as the literal 1, and NroSolicitacao comes from the model, so it
            // must be set before the call.
            string sql = @"INSERT INTO OFI_SOLICITACAO
                                  (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, DES_SOLICITACAO, SITUACAO,
                                   TIPO_SERVICO, TIPO_SERVICO_OS, BRIRAZO_PECA, PROXIMO_SERVICO, DES_CANCELAMENTO, DTA_INCLUSAO)
                           VALUES
                                  (:Empresa, :Revenda, :Contato, :NroSolicitacao, :DesSolicitacao, 1,
                                   :TipoServico, :TipoServicoOs, :BrirazoPeca, :ProximoServico, :DesMotivo, :DtaInclusao)";

            // TipoServicoOs is sent as text, with null kept as null by the ?. call, and
            // DtaInclusao is the time of the call.
            DbContext.Execute(sql, new
            {
                model.Empresa,
                model.Revenda,
                model.Contato,
                model.NroSolicitacao,
                model.DesSolicitacao,
                model.TipoServico,
                TipoServicoOs = model.TipoServicoOs?.ToString(),
                model.BrirazoPeca,
                model.ProximoServico,
                model.DesMotivo,
                DtaInclusao = DateTime.Now
            }, transaction);
        }

        /// <summary>
        /// Rewrites the technical details of the request: the five technical-assistance codes,
        /// the five causing parts, the failure code and who caused the problem.
        /// </summary>
        public void AlteraDadosOfiSolicitacaoDetalhesOficina(RetornaDetalhesOficinaTecnica request, IDbTransaction transaction = null)
        {
            // Keyed by company, dealership, contact and request number, so only that request's
            // detail columns are overwritten, including with nulls wherever the request leaves a
            // field empty.
            string sql = @"UPDATE OFI_SOLICITACAO
                              SET ASSIST_TECNICA_1 = :AssistenciaTecnica1,
                                  ASSIST_TECNICA_2 = :AssistenciaTecnica2,
                                  ASSIST_TECNICA_3 = :AssistenciaTecnica3,
                                  ASSIST_TECNICA_4 = :AssistenciaTecnica4,
                                  ASSIST_TECNICA_5 = :AssistenciaTecnica5,
                                  ITEM_ESTOQUE_CAUSADOR_1 = :SelPecaCausadora1,
                                  ITEM_ESTOQUE_CAUSADOR_2 = :SelPecaCausadora2,
                                  ITEM_ESTOQUE_CAUSADOR_3 = :SelPecaCausadora3,
                                  ITEM_ESTOQUE_CAUSADOR_4 = :SelPecaCausadora4,
                                  ITEM_ESTOQUE_CAUSADOR_5 = :SelPecaCausadora5,
                                  COD_FALHA = :CodFalha,
                                  CAUSADOR_PROBLEMA = :CausadorProblema
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CONTATO = :Contato
                              AND NRO_SOLICITACAO = :NroSolicitacao";

            // Shares ParametrosDetalhesOficina with the insert, so both statements bind the same
            // property names.
            DbContext.Execute(sql, ParametrosDetalhesOficina(request), transaction);
        }

        /// <summary>
        /// Writes a new request with its technical details (the request type as TIPO_SERVICO_OS).
        /// </summary>
        public void InsereDadosOfiSolicitacaoDetalhesOficina(RetornaDetalhesOficinaTecnica request, IDbTransaction transaction = null)
        {
            // NRO_ORCAMENTO and SITUACAO come from the request here, while the update never
            // touches them.
            string sql = @"INSERT INTO OFI_SOLICITACAO
                                  (EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_ORCAMENTO, TIPO_SERVICO, TIPO_SERVICO_OS, SITUACAO,
                                   ASSIST_TECNICA_1, ASSIST_TECNICA_2, ASSIST_TECNICA_3, ASSIST_TECNICA_4, ASSIST_TECNICA_5,
                                   ITEM_ESTOQUE_CAUSADOR_1, ITEM_ESTOQUE_CAUSADOR_2, ITEM_ESTOQUE_CAUSADOR_3, ITEM_ESTOQUE_CAUSADOR_4, ITEM_ESTOQUE_CAUSADOR_5,
                                   COD_FALHA, CAUSADOR_PROBLEMA, DTA_INCLUSAO)
                           VALUES
                                  (:Empresa, :Revenda, :Contato, :NroSolicitacao, :NroOrcamento, :TipoServico, :TipoSolicitacao, :Situacao,
                                   :AssistenciaTecnica1, :AssistenciaTecnica2, :AssistenciaTecnica3, :AssistenciaTecnica4, :AssistenciaTecnica5,
                                   :SelPecaCausadora1, :SelPecaCausadora2, :SelPecaCausadora3, :SelPecaCausadora4, :SelPecaCausadora5,
                                   :CodFalha, :CausadorProblema, :DtaInclusao)";

            DbContext.Execute(sql, ParametrosDetalhesOficina(request), transaction);
        }

        /// <summary>
        /// Builds one parameter object for both statements. TipoSolicitacao and CausadorProblema
        /// are turned into text with null kept, and DtaInclusao is read from the clock each time
        /// the object is built.
        /// </summary>
        private static object ParametrosDetalhesOficina(RetornaDetalhesOficinaTecnica request)
        {
            return new
            {
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.NroSolicitacao,
                request.NroOrcamento,
                request.TipoServico,
                TipoSolicitacao = request.TipoSolicitacao?.ToString(),
                request.Situacao,
                request.AssistenciaTecnica1,
                request.AssistenciaTecnica2,
                request.AssistenciaTecnica3,
                request.AssistenciaTecnica4,
                request.AssistenciaTecnica5,
                request.SelPecaCausadora1,
                request.SelPecaCausadora2,
                request.SelPecaCausadora3,
                request.SelPecaCausadora4,
                request.SelPecaCausadora5,
                request.CodFalha,
                CausadorProblema = request.CausadorProblema?.ToString(),
                DtaInclusao = DateTime.Now
            };
        }

        /// <summary>
        /// Whether the request carries a Renault service package: one of its parts belongs to a
        /// kit with a register type (PEC_KIT.TIPO_REGISTRO), as VerificaKmPacoteRenault reads it.
        /// </summary>
        public bool PossuiPacoteServicoRenault(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // Parts with no kit never satisfy the join, and kits whose TIPO_REGISTRO is null are
            // excluded, so only kits with a register type count.
            string sql = @"SELECT COUNT(1)
                             FROM OFI_PECA_SOLICITADA OPS
                            INNER JOIN PEC_KIT PK ON (PK.EMPRESA = OPS.EMPRESA
                                                  AND PK.KIT = OPS.KIT
                                                  AND PK.TIPO_REGISTRO IS NOT NULL)
                            WHERE OPS.EMPRESA = :empresa
                              AND OPS.REVENDA = :revenda
                              AND OPS.CONTATO = :contato
                              AND OPS.NRO_SOLICITACAO = :nroSolicitacao";

            // A null count is read as 0, so the result is true only when at least one matching
            // part exists.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato, nroSolicitacao }, transaction).GetValueOrDefault() > 0;
        }

        /// <summary>
        /// The first request of the contact with the given service type (TIPO_SERVICO); null when
        /// there is none.
        /// </summary>
        public OfiSolicitacaoResultModel ObterOfiSolicitacaoPorTipoServico(int empresa, int revenda, long contato, string tipoServico, IDbTransaction transaction = null)
        {
            // Ordered by request number, so FirstOrDefault below picks the lowest-numbered match.
            string sql = $"{SELECT_FROM_OFI_SOLICITACAO} WHERE os.EMPRESA = :empresa AND os.REVENDA = :revenda AND os.CONTATO = :contato AND os.TIPO_SERVICO = :tipoServico ORDER BY os.NRO_SOLICITACAO";

            // Because of the ?. call, a null list from ObterLista yields null, just as an empty
            // one does.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, tipoServico }, transaction)?.FirstOrDefault();
        }

        /// <summary>
        /// The other requests of the contact (every one but nroSolicitacao), whose service types
        /// the caller goes through.
        /// </summary>
        public List<OfiSolicitacaoResultModel> RetornaTipoServicoDiferenteSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            string sql = $"{SELECT_FROM_OFI_SOLICITACAO} WHERE os.EMPRESA = :empresa AND os.REVENDA = :revenda AND os.CONTATO = :contato AND os.NRO_SOLICITACAO <> :nroSolicitacao ORDER BY os.NRO_SOLICITACAO";

            // Falls back to an empty list, so callers can iterate without a null check.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, nroSolicitacao }, transaction) ?? new List<OfiSolicitacaoResultModel>();
        }

        /// <summary>
        /// The VW rule for changing a request's service type: GR and CR may be swapped for each
        /// other, but no other type may be changed into GR or CR; every other change is allowed.
        /// </summary>
        public bool VerificarTipoServicoVW(string tipoServicoAtual, string tipoServicoNovo, string desSolicitacao)
        {
            // Values are trimmed before comparing, so "GR " counts as GR, and a null type is
            // neither GR nor CR. Example: current GR to new CR gives true, any other current type
            // to new GR gives false, and any change to a type other than GR or CR gives true.
            bool atualGrCr = tipoServicoAtual?.Trim() == "GR" || tipoServicoAtual?.Trim() == "CR";
            bool novoGrCr = tipoServicoNovo?.Trim() == "GR" || tipoServicoNovo?.Trim() == "CR";

            return !novoGrCr || atualGrCr;
        }

        /// <summary>
        /// Moves every request of the contact that is not cancelled (SITUACAO 8) to the given
        /// situation, as OfiOrcamentoModulo does for the quotes.
        /// </summary>
        public void AlteraSituacaoSolicitacaoNaoCancelada(int empresa, int revenda, long contato, int situacao, IDbTransaction transaction = null)
        {
            // Rows already at 8 are left out, so cancelled requests keep their situation.
            string sql = @"UPDATE OFI_SOLICITACAO
                              SET SITUACAO = :situacao
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND CONTATO = :contato
                              AND SITUACAO <> 8";

            DbContext.Execute(sql, new { empresa, revenda, contato, situacao }, transaction);
        }

        /// <summary>
        /// The Scania check of FuncoesGeraisOficinaModulo.ExisteSolicitacaoOsPmsPendenteFC inside the
        /// caller's transaction: a request not cancelled, of a maintenance-contract service type,
        /// still pending at the front desk.
        /// </summary>
        public bool ExisteSolicitacaoOsPmsPendenteFc(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Null flags on either table are read as 'N' through COALESCE, so only an explicit 'S'
            // in both columns counts.
            string sql = @"select COUNT(1) QTDE_SOL_MS
                             from OFI_SOLICITACAO OS
                            inner join OFI_TIPO_SERVICO OTS on (OS.EMPRESA = OTS.EMPRESA
                                                                and OS.REVENDA = OTS.REVENDA
                                                                and OS.TIPO_SERVICO = OTS.TIPO_SERVICO)
                            where OS.EMPRESA = :empresa
                              and OS.REVENDA = :revenda
                              and OS.CONTATO = :contato
                              and OS.SITUACAO <> 8
                              and COALESCE(OTS.SCA_CONTRATO_MANUTENCAO, 'N') = 'S'
                              and COALESCE(OS.PEND_FRENTE_CAIXA, 'N') = 'S'";

            // Comparing an int? with 0 gives false when the count comes back null.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }, transaction) > 0;
        }

        /// <summary>
        /// The requests of the contact with the given service type of the order (TIPO_SERVICO_OS).
        /// </summary>
        public List<OfiSolicitacaoResultModel> ObterListaSolicitacaoPorTipoServico(int empresa, int revenda, long contato, char tipoServicoOs, IDbTransaction transaction = null)
        {
            string sql = $"{SELECT_FROM_OFI_SOLICITACAO} WHERE os.EMPRESA = :empresa AND os.REVENDA = :revenda AND os.CONTATO = :contato AND os.TIPO_SERVICO_OS = :tipoServicoOs ORDER BY os.NRO_SOLICITACAO";

            // The char is bound as a one-character string ('G' becomes "G") to compare with the
            // text column.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, tipoServicoOs = tipoServicoOs.ToString() }, transaction);
        }

        /// <summary>
        /// How many requests of the order's contact have the given service type of the order
        /// (TIPO_SERVICO_OS).
        /// </summary>
        public int RetornaNumeroSolicitacoesOS(int empresa, int revenda, int nroOs, string tipoServicoOs, IDbTransaction transaction = null)
        {
            // The order is joined by contact only, so every request of the order's contact with
            // that type is counted, not just those tied to this order number.
            string sql = @"SELECT COUNT(1)
                             FROM OFI_SOLICITACAO OSO
                            INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OSO.EMPRESA
                                                             AND OOS.REVENDA = OSO.REVENDA
                                                             AND OOS.CONTATO = OSO.CONTATO)
                            WHERE OOS.EMPRESA = :empresa
                              AND OOS.REVENDA = :revenda
                              AND OOS.NRO_OS = :nroOs
                              AND OSO.TIPO_SERVICO_OS = :tipoServicoOs";

            // A null count becomes 0.
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, nroOs, tipoServicoOs }, transaction).GetValueOrDefault();
        }

        /// <summary>
        /// The requests linked to the quote that are not cancelled (SITUACAO 8).
        /// </summary>
        public List<OfiSolicitacaoResultModel> ObterSolicitacoesAbertasOrcamento(int empresa, int revenda, long contato, long nroOrcamento, IDbTransaction transaction = null)
        {
            string sql = $"{SELECT_FROM_OFI_SOLICITACAO} WHERE os.EMPRESA = :empresa AND os.REVENDA = :revenda AND os.CONTATO = :contato AND os.NRO_ORCAMENTO = :nroOrcamento AND os.SITUACAO <> 8 ORDER BY os.NRO_SOLICITACAO";

            // Returns an empty list instead of null when ObterLista returns null.
            return DbContext.ObterLista<OfiSolicitacaoResultModel>(sql, new { empresa, revenda, contato, nroOrcamento }, transaction) ?? new List<OfiSolicitacaoResultModel>();
        }

        /// <summary>
        /// Nested in the module class; this file brings the class's nested members into scope with
        /// using static.
        /// </summary>
        public enum TipoVinculoSolicitacao
        {
            VINCULAR,
            DESVINCULAR
        }

        /// <summary>
        /// A second nested enum, with the two members PECA and SERVICO.
        /// </summary>
        public enum TipoItemSolicitacao
        {
            PECA,
            SERVICO
        }
    }
}
