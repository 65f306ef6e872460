/*
 * Two independent routines. The first marks an OFI_ORCAMENTO row with SITUACAO 8 and undoes its
 * part reservations, running every write on the caller's transaction. It does not stop at each
 * failure: it records failures in flags, and only at the end decides whether to register a contact
 * through gravaContatoPosVenda or to throw a 412 BeltaroException. The second splits one
 * OFI_PROGRAMACAO_OFICINA row for a mechanic into two rows, inside a transaction it opens and
 * commits itself. It handles a booking within one day and a booking that crosses days in separate
 * ways.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Infra.Enum;
using MelveLin.Infra.Extensions;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using static MelveLin.Utils.Conexao;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Pecas;
using MelveLin.DTO.Results.Veiculo;
using MelveLin.DTO.Results.Oficina.ProgramacaoOficina;
using MelveLin.Seguranca.Interfaces;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.Extensions;
using NPOI.SS.Formula.Functions;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.Geral.Compartilhado.Modulos;
using MelveLin.Pecas;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo,IAtendimentoOficinaModulo
    {
        #region Métodos Auxiliares

        /// <summary>
        /// Runs every statement on the given transaction and never commits or rolls back. When it
        /// throws after earlier writes, undoing them is left to the caller. When NroOrcamento is
        /// zero or negative, the part query is not filtered by budget, so it covers every part of
        /// the contact on solicitations not at SITUACAO 8. The later steps still use NroOrcamento
        /// as given.
        /// </summary>
        private void CancelaOrcamento(int Empresa, int Revenda, long Contato, int NroOrcamento, IDbTransaction transaction = null)
        {
            string sql;
            // itemEstoque and quantidade are overwritten for each part read. The final error
            // message therefore shows the last part processed, unless the leftover check replaces
            // itemEstoque.
            string itemEstoque = "";
            decimal quantidade = 0;
            bool ImprimeSaldo;
            // Erro starts true and turns false on any caught database failure or on a negative
            // MovimentaItem result. Erro2422 turns true on a negative QtdOrcada or when pieces of
            // the budget are still at SITUACAO 2 or 4. The decision at the end reads both flags.
            bool Erro2422 = false;
            bool Erro = true;
            int proposta;
            // Built on this module's DbContext, so stock movements share the connection and
            // transaction passed in.
            var movimentaItemModulo = new MovimentaItemModulo(this.DbContext);

            sql = @"select COMPROMETE_ITEM_PENDENTE 
                      from PEC_PARAMETRO
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda";
            // Only the exact value "S" enables the QTD_COMPROMETIDA decrement further down; any
            // other result leaves it disabled.
            ImprimeSaldo = this.DbContext.ExecuteScalar<string>(sql, new { Empresa, Revenda }, transaction) == "S"; 

            // A failure here is only recorded in Erro. The parts below are still released, and the
            // outcome is decided at the end.
            try
            {
                sql = @"update OFI_ORCAMENTO
                           set SITUACAO = 8
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and CONTATO = :Contato
                           and NRO_ORCAMENTO = :NroOrcamento";
                this.DbContext.Execute(sql, new {Empresa, Revenda, Contato, NroOrcamento}, transaction);
            }
            catch
            {
                Erro = false;
            }

            // Selects parts above SITUACAO 1 on solicitations not at SITUACAO 8. It joins
            // PEC_ITEM_ESTOQUE for the public code and OFI_SOLICITACAO for the budget number.
            sql = @"select PS.EMPRESA as Empresa,
                           PS.REVENDA as Revenda,
                           PS.CONTATO as Contato,
                           PS.NRO_SOLICITACAO as NroSolicitacao,
                           PS.NRO_LANCAMENTO as NroLancamento,
                           PS.SITUACAO as Situacao,
                           PS.ITEM_ESTOQUE as ItemEstoque,
                           PS.QTD_ALOCADA as QtdAlocada,
                           PS.QUANTIDADE as Quantidade,
                           IE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                           IE.DES_ITEM_ESTOQUE as DesItemEstoque,
                           SOL.NRO_ORCAMENTO as NroOrcamento
                      from OFI_PECA_SOLICITADA PS,
                           PEC_ITEM_ESTOQUE IE,
                           OFI_SOLICITACAO SOL
                     where PS.EMPRESA = :Empresa
                       and PS.REVENDA = :Revenda
                       and PS.CONTATO = :Contato
                       and PS.SITUACAO > 1
                       and IE.EMPRESA = PS.EMPRESA
                       and IE.ITEM_ESTOQUE = PS.ITEM_ESTOQUE
                       and SOL.EMPRESA = PS.EMPRESA
                       and SOL.REVENDA = PS.REVENDA
                       and SOL.CONTATO = PS.CONTATO
                       and SOL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                       and SOL.SITUACAO <> 8";
            // The extra condition is appended only for a positive number, so the :NroOrcamento
            // value bound below is unused otherwise.
            if (NroOrcamento > 0)
                sql += " and NRO_ORCAMENTO = :NroOrcamento";

            foreach (var peca in this.DbContext.ObterLista<OfiPecaSolicitadaCancOrcamento>(
                sql, new { @Empresa = Empresa,
                     @Revenda = Revenda,
                     @Contato = Contato,
                     @NroOrcamento = NroOrcamento }, transaction, true))
            {
                // Each statement in the loop has its own try, so one failing row does not stop the
                // other steps or the other parts. The failure only clears Erro.
                try
                {
                    sql = @"delete
                              from OFI_PECA_PENDENTE
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and NRO_SOLICITACAO = :NroSolicitacao
                               and NRO_LANCAMENTO = :NroLancamento";
                    // The part object itself is the parameter source, so :Empresa, :Revenda,
                    // :Contato, :NroSolicitacao and :NroLancamento come from its fields.
                    this.DbContext.Execute(sql, peca, transaction);
                }
                catch
                {
                    Erro = false;
                }

                try
                {
                    sql = @"update OFI_PECA_SOLICITADA
                               set SITUACAO = 1
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and NRO_SOLICITACAO = :NroSolicitacao
                               and NRO_LANCAMENTO = :NroLancamento";
                    // Resetting to 1 takes the part out of the 2/4 set that the leftover query
                    // further down looks for.
                    this.DbContext.Execute(sql, peca, transaction);
                }
                catch
                {
                    Erro = false;
                }

                // peca.Situacao still holds the value loaded before the reset to 1 above, so this
                // test sees the part's original state.
                if (peca.Situacao == 2 || peca.Situacao == 4)
                {
                    // Releases the allocated amount by passing it negated: QtdAlocada 3 becomes
                    // -3.0. A null item or quantity is passed as 0, and a negative return marks
                    // failure.
                    if (movimentaItemModulo.MovimentaItem(Empresa, Revenda, peca.ItemEstoque ?? 0, "ORCADA", "OFICINA", Convert.ToDouble((peca.QtdAlocada ?? 0) * -1), DateTime.Now, transaction) < 0)
                        Erro = false;
                }

                sql = @"select QTD_ORCADA as QtdOrcada,
                               QTD_COMPROMETIDA as QtdComprometida
                          from PEC_ITEM_REVENDA
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and ITEM_ESTOQUE = :ItemEstoque";
                // Read after the MovimentaItem call, within the same transaction. Its fields are
                // used without a null check.
                var pecItemRevenda = this.DbContext.Obter<PecItemRevendaModel>(sql, peca, transaction);

                itemEstoque = peca.ItemEstoquePub;
                quantidade = peca.Quantidade;

                // A negative QtdOrcada does not stop the loop. It only blocks the success path at
                // the end.
                if (pecItemRevenda.QtdOrcada < 0)
                    Erro2422 = true;

                // The decrement needs both a positive committed balance and the parameter read at
                // the start to be "S".
                if (pecItemRevenda.QtdComprometida > 0 && ImprimeSaldo)
                {
                    try
                    {
                        sql = @"update PEC_ITEM_REVENDA
                                    set QTD_COMPROMETIDA = QTD_COMPROMETIDA - :Quantidade
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and ITEM_ESTOQUE = :ItemEstoque";
                        // :Quantidade comes from the part, so QtdComprometida 10 with Quantidade 4
                        // leaves 6.
                        this.DbContext.Execute(sql, peca, transaction);
                    }
                    catch
                    {
                        Erro = false;
                    }
                }
            }

            bool Erro2422kit2 = false;
            IList<IDictionary<string, object>> rs;
            IDictionary<string, object> row = null;

            // Unlike the loop above, any exception in this block is turned straight into the
            // thrown error below, whatever the flags hold.
            try
            {
                // Removes the contact's payment-condition rows, limited to conditions registered
                // in FAT_CONDICAO_PAGAMENTO for the same company.
                sql = @"delete
                          from OFI_FORMA_PAGAMENTO
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and CONTATO = :Contato
                           and CONDICAO in (select CONDICAO from FAT_CONDICAO_PAGAMENTO where EMPRESA = :Empresa)";
                this.DbContext.Execute(sql, new { @Empresa = Empresa, @Revenda = Revenda, @Contato = Contato }, transaction);

                // Looks for pieces of this budget still at SITUACAO 2 or 4 after the loop reset
                // the parts it read. These are pieces the loop did not reach or could not update.
                sql = @"select OPS.ITEM_ESTOQUE,
                               PIE.ITEM_ESTOQUE_PUB
                          from OFI_SOLICITACAO OSO,
                               OFI_PECA_SOLICITADA OPS,
                               PEC_ITEM_ESTOQUE PIE
                         where OSO.EMPRESA = :Empresa
                           AND OSO.REVENDA = :Revenda
                           AND OSO.CONTATO = :Contato
                           AND OSO.NRO_ORCAmento = :NroOrcamento
                           AND OPS.EMPRESA = OSO.EMPRESA
                           AND OPS.REVENDA = OSO.REVENDA
                           AND OPS.CONTATO = OSO.CONTATO
                           AND OPS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                           AND OPS.SITUACAO in (2, 4)
                           AND PIE.EMPRESA = OPS.EMPRESA
                           AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE";
                // The result is cast to List, so ToListDictionary must return that concrete type.
                rs = (List<IDictionary<string, object>>)this.DbContext.ToListDictionary(sql,
                    new
                    {
                        @Empresa = Empresa,
                        @Revenda = Revenda,
                        @Contato = Contato,
                        @NroOrcamento = NroOrcamento
                    }, transaction);
                // Only the first leftover row is kept. Its code is stored in itemEstoque, and both
                // flags are raised so the end reports that piece.
                if (rs.Count > 0)
                {
                    row = rs[0];
                    itemEstoque = row["ITEM_ESTOQUE_PUB"].ToString();
                    Erro2422 = true;
                    Erro2422kit2 = true;
                }

                // Copies every piece of the budget's solicitations into OFI_PECA_ORCAMENTO,
                // matched by company, store and NroOrcamento without the contact. SITUACAO is
                // copied as it stands now, so reset pieces go in as 1.
                sql = @"insert into  OFI_PECA_ORCAMENTO
                                    (EMPRESA,
                                     REVENDA,
                                     CONTATO,
                                     NRO_ORCAMENTO,
                                     NRO_SOLICITACAO,
                                     NRO_LANCAMENTO,
                                     MOTIVO_CANCELAMENTO,
                                     REVENDA_ESTOQUE,
                                     ROMANEIO,
                                     SITUACAO,
                                     KIT,
                                     ITEM_ESTOQUE,
                                     QUANTIDADE,
                                     QTD_ALOCADA,
                                     VAL_UNITARIO,
                                     VAL_DESCONTO,
                                     PER_DESCONTO,
                                     VAL_AJUSTADO,
                                     TIPO_DESCONTO,
                                     DTA_SOLICITACAO
                                    )
                        select PS.EMPRESA,
                               PS.REVENDA,
                               PS.CONTATO,
                               SL.NRO_ORCAMENTO,
                               PS.NRO_SOLICITACAO,
                               PS.NRO_LANCAMENTO,
                               PS.MOTIVO_CANCELAMENTO,
                               PS.REVENDA_ESTOQUE,
                               PS.ROMANEIO,
                               PS.SITUACAO,
                               PS.KIT,
                               ITEM_ESTOQUE,
                               PS.QUANTIDADE,
                               PS.QTD_ALOCADA,
                               PS.VAL_UNITARIO,
                               PS.VAL_DESCONTO,
                               PS.PER_DESCONTO,
                               PS.VAL_AJUSTADO,
                               PS.TIPO_DESCONTO,
                               PS.DTA_SOLICITACAO
                          from OFI_PECA_SOLICITADA PS inner join OFI_SOLICITACAO SL on (     SL.EMPRESA = PS.EMPRESA
                                                                                         and SL.REVENDA = PS.REVENDA
                                                                                         and SL.CONTATO = PS.CONTATO
                                                                                         and SL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                                                                                       )
                         where SL.EMPRESA = :Empresa
                           and SL.REVENDA = :Revenda
                           and SL.NRO_ORCAMENTO = :NroOrcamento";
                this.DbContext.Execute(sql, new {@Empresa = Empresa, @Revenda = Revenda, @NroOrcamento = NroOrcamento}, transaction);

                // Must come after the insert, because the insert finds the solicitations through
                // NRO_ORCAMENTO. Clearing it first would copy nothing.
                sql = @"update OFI_SOLICITACAO
                           set NRO_ORCAMENTO = NULL
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and CONTATO = :Contato
                           and NRO_ORCAMENTO = :NroOrcamento";
                this.DbContext.Execute(sql, new {@Empresa = Empresa, @Revenda = Revenda, @Contato = Contato, @NroOrcamento = NroOrcamento}, transaction);
            }
            catch
            {
                // Reports NroOrcamento, not an item code, with status 412. The original exception
                // is not passed on, since the inner argument is null.
                throw new MelveLin.ExceptionManager.BeltaroException(string.Format("[Erro 2422] Orçamento não cancelado. Erro ao descomprometer o item [{0}].", NroOrcamento), null, 412);
            }

            // Success requires that no step failed, no QtdOrcada went negative and no leftover
            // pieces were found.
            if (Erro && !Erro2422)
            {
                sql = @"select CONTATO.CLIENTE
                          from OFI_ORCAMENTO ORC,
                               OFI_ATENDIMENTO ATENDE,
                               CAC_CONTATO CONTATO,
                               FAT_CLIENTE CLIENTE
                         where ORC.EMPRESA = :Empresa
                          and ORC.REVENDA = :Revenda
                          and ORC.CONTATO = :Contato
                          and ORC.NRO_ORCAMENTO = :NroOrcamento
                          and ATENDE.EMPRESA = ORC.EMPRESA
                          and ATENDE.REVENDA = ORC.REVENDA
                          and ATENDE.CONTATO = ORC.CONTATO
                          and CONTATO.EMPRESA = ORC.EMPRESA
                          and CONTATO.REVENDA = ORC.REVENDA
                          and CONTATO.CONTATO = ORC.CONTATO
                          and CLIENTE.CLIENTE = CONTATO.CLIENTE";
                // Reads CONTATO.CLIENTE through the budget, attendance, contact and client joins.
                // That value is what GravaContatoPV receives as its third argument.
                proposta = this.DbContext.ExecuteScalar<int>(sql, new { @Empresa = Empresa, @Revenda = Revenda, @Contato = Contato, @NroOrcamento = NroOrcamento }, transaction);

                // Registers the contact with "8" on the same transaction. This is the only branch
                // that returns normally.
                this.gravaContatoPosVenda.GravaContatoPV(Empresa, Revenda, proposta, Contato, 0, "8", transaction);

                return;
            }

            // Erro2422kit2 is only set where row is assigned, so row is not null here. The message
            // shows the first leftover piece's public code.
            if(Erro2422kit2)
                throw new MelveLin.ExceptionManager.BeltaroException(string.Format("[Erro 2422] Orçamento não cancelado. Erro ao descomprometer o item [{0}].", row["ITEM_ESTOQUE_PUB"].ToString()), null, 412);
            

            // Reached when a step failed or QtdOrcada went negative without leftovers. "{1}{0}{2}"
            // joins itemEstoque, "Orcada" and quantidade, so item X10 with quantity 2 gives
            // "X10Orcada2".
            throw new MelveLin.ExceptionManager.BeltaroException(string.Format("[Erro 2422] Orçamento não cancelado. Erro ao descomprometer o item [{0}].", string.Format("{1}{0}{2}", "Orcada", itemEstoque,quantidade)), null, 412);
        }
        /// <summary>
        /// Splits the booking that starts at request.DataAgendamento into two rows and returns a
        /// fixed success text. The validation error is thrown before a transaction exists. The
        /// interval error rolls back before throwing.
        /// </summary>
        public string DividirAgendamentoMecanico(DividirAgendamentoMecanicoRequest request)
        {
            string sql;

            if (request.IntervaloAgendamento == null)
            {
                // A missing interval defaults to 15 minutes. The request object itself is changed,
                // so the SQL parameters and later arithmetic see 15.
                request.IntervaloAgendamento = 15;
            }

            // Uses the request's dates, not the stored row's. With interval 15, 08:00 to 08:15 is
            // 15 minutes and is rejected.
            if ((request.DataEncerramento - request.DataAgendamento).TotalMinutes <= request.IntervaloAgendamento)
            {
                throw new BeltaroException("Agendamento não pode ser dividido pois já é o tempo mínimo de intervalo definido");
            }

            // Matches the row by exact start time. The request is the parameter source, so
            // :Empresa, :Revenda, :Mecanico and :DataAgendamento come from its properties.
            sql = $@"select OPO.EMPRESA as Empresa,
                                      OPO.REVENDA as Revenda,
                                      OPO.MECANICO as Mecanico,
                                      OPO.DTA_AGENDAMENTO as DataAgendamento,
                                      OPO.DTA_ENCERRAMENTO as DataEncerramento
                                 from OFI_PROGRAMACAO_OFICINA OPO
                                where OPO.EMPRESA  = :Empresa
                                  and OPO.REVENDA  = :Revenda
                                  and OPO.MECANICO = :Mecanico
                                  and OPO.DTA_AGENDAMENTO = :DataAgendamento";

            // Opened only after the length check. All later reads and writes use it until the
            // commit or the rollback on an invalid time.
            IDbTransaction transaction = this.DbContext.BeginTrasaction();

            OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);

            // When no row matches, neither branch below writes anything. The transaction is still
            // committed and the success text returned.
            var programacao = this.DbContext.Obter<OfiProgramacaoOficinaDividrAgendaMecanico>(sql, request, transaction);

            // Same-day versus multi-day is decided by the request's dates.
            if (request.DataAgendamento.Date == request.DataEncerramento.Date)
            {
                // request.DataAgendamento serves as the base below. It equals
                // programacao.DataAgendamento because the query matched on it.
                if (programacao != null)
                {
                    // The first part ends at half the length when half is a whole multiple of the
                    // interval. Otherwise it ends at the next multiple of the interval above half,
                    // since the division is rounded down. For example, 120 minutes gives half
                    // 60, which ends at 60. 70 minutes gives half 35, ending at 45. 75
                    // minutes also ends at 45.
                    DateTime dataEncerramentoNovaProgramacao;
                    //se o tempo atual divide por 2
                    if (((programacao.DataEncerramento.Value - programacao.DataAgendamento).TotalMinutes % 2).IsEqual(0, 0.000001f))
                    {
                        //se a metade do tempo for múltipla do intervalo, a nova data encerra exatamente na metade
                        if ((((programacao.DataEncerramento.Value - programacao.DataAgendamento).TotalMinutes / 2) % request.IntervaloAgendamento.Value).IsEqual(0, 0.000001f))
                        {
                            dataEncerramentoNovaProgramacao = request.DataAgendamento.AddMinutes(((programacao.DataEncerramento.Value - programacao.DataAgendamento).TotalMinutes / 2));
                        }
                        else
                        {
                            // With interval 30 and 100 minutes, half is 50. 50 % 30 is not 0, so
                            // floor(50 / 30) + 1 = 2 intervals, and the first part ends 60 minutes
                            // after the start.
                            dataEncerramentoNovaProgramacao = request.DataAgendamento.AddMinutes((Math.Floor(((programacao.DataEncerramento.Value - programacao.DataAgendamento).TotalMinutes / 2) / request.IntervaloAgendamento.Value) + 1) * request.IntervaloAgendamento.Value);
                        };
                    }
                    else
                    {
                        // An odd length always rounds up to a multiple of the interval. With
                        // interval 15 and 25 minutes, half 12.5 gives floor 0 + 1, so the first
                        // part is 15 minutes and the second 10.
                        dataEncerramentoNovaProgramacao = request.DataAgendamento.AddMinutes((Math.Floor(((programacao.DataEncerramento.Value - programacao.DataAgendamento).TotalMinutes / 2) / request.IntervaloAgendamento.Value) + 1) * request.IntervaloAgendamento.Value);
                    }


                    DateTime primeiraDataAgendamento = programacao.DataAgendamento;
                    DateTime primeiraDataEncerramento = dataEncerramentoNovaProgramacao;

                    // The second part starts where the first ends and takes the remaining minutes,
                    // so the total length is kept. For example, 08:00 to 09:10 becomes 08:00 to
                    // 08:45 and 08:45 to 09:10.
                    double programacaoTempo = (programacao.DataEncerramento.Value - programacao.DataAgendamento).TotalMinutes;

                    DateTime segundaDataAgendamento = primeiraDataEncerramento;
                    // Subtracts the first part's length from the total, so the second part ends
                    // exactly at the stored DataEncerramento.
                    DateTime segundaDataEncerramento = segundaDataAgendamento.AddMinutes(programacaoTempo - (dataEncerramentoNovaProgramacao - programacao.DataAgendamento).TotalMinutes);

                    // Both parts are checked before any write. On failure the transaction from
                    // above is rolled back through DbContext and the error thrown, so the row is
                    // untouched.
                    if (!ofiMecanicoModulo.HorarioValidoMecanico(request.Empresa, request.Revenda, request.Mecanico, primeiraDataAgendamento, dataEncerramentoNovaProgramacao, transaction) 
                        || !ofiMecanicoModulo.HorarioValidoMecanico(request.Empresa, request.Revenda, request.Mecanico, segundaDataAgendamento, segundaDataEncerramento, transaction))
                    {
                        this.DbContext.RollbackTransaction();
                        
                        throw new BeltaroException("Agendamento não pode começar ou terminar no período de intervalo");
                    }

                    // The minutes returned for the first part are divided by 60 before storing, so
                    // TEMPO is kept in hours: 45 minutes stores 0.75.
                    double tempo = ofiMecanicoModulo.ContabilizaMinutosServicoMecanico(request.Empresa, request.Revenda, request.Mecanico, primeiraDataAgendamento, dataEncerramentoNovaProgramacao, transaction);

                    // Dates are written into the SQL text through DataHoraPSql for the database
                    // type from BancoDados(). The WHERE uses the unchanged start time, so the
                    // insert below can still find this row.
                    sql = $@"update  OFI_PROGRAMACAO_OFICINA
                                set  DTA_ENCERRAMENTO = {FENLEMEXUtils.DataHoraPSql(dataEncerramentoNovaProgramacao, BancoDados())}
                                    ,AGENDAMENTO_DIVIDIDO = 'S'
                                    ,TEMPO = :Tempo
                              where  EMPRESA  = :Empresa
                                and  REVENDA  = :Revenda
                                and  MECANICO = :Mecanico
                                and  DTA_AGENDAMENTO = {FENLEMEXUtils.DataHoraPSql(primeiraDataAgendamento, BancoDados())}";

                    this.DbContext.Execute(sql, new { request.Empresa, request.Revenda, request.Mecanico, Tempo = tempo / 60, dataEncerramentoNovaProgramacao, primeiraDataAgendamento }, transaction);

                    // The second part's time is counted over its own start and end, independently
                    // of the first.
                    tempo = ofiMecanicoModulo.ContabilizaMinutosServicoMecanico(request.Empresa, request.Revenda, request.Mecanico, segundaDataAgendamento, segundaDataEncerramento, transaction);

                    // Builds the new row from the row just updated. It copies DTA_INICIO, CONTATO,
                    // NRO_OS and the other columns, replacing only the start, TEMPO and end. Both
                    // rows end up with AGENDAMENTO_DIVIDIDO 'S'.
                    sql = $@"insert into OFI_PROGRAMACAO_OFICINA ( EMPRESA
                                                                  ,REVENDA
                                                                  ,MECANICO
                                                                  ,DTA_AGENDAMENTO
                                                                  ,DTA_INICIO
                                                                  ,SECAO_OFICINA
                                                                  ,ESPECIALIDADE
                                                                  ,VENDEDOR
                                                                  ,TEMPO
                                                                  ,DTA_ENCERRAMENTO
                                                                  ,SITUACAO
                                                                  ,TIPO
                                                                  ,TIPO_SERVICO
                                                                  ,CONTATO
                                                                  ,NRO_SOLICITACAO
                                                                  ,NRO_LANCAMENTO
                                                                  ,NRO_OS
                                                                  ,NRO_LANCAMENTO_OS
                                                                  ,MOTIVO_CANCELAMENTO_AGENDA
                                                                  ,AGENDAMENTO_DIVIDIDO
                                                                 )
                                                                select  EMPRESA
                                                                       ,REVENDA
                                                                       ,MECANICO
                                                                       ,{FENLEMEXUtils.DataHoraPSql(segundaDataAgendamento, BancoDados())}
                                                                       ,DTA_INICIO
                                                                       ,SECAO_OFICINA
                                                                       ,ESPECIALIDADE
                                                                       ,VENDEDOR
                                                                       ,:Tempo
                                                                       ,{FENLEMEXUtils.DataHoraPSql(segundaDataEncerramento, BancoDados())}
                                                                       ,SITUACAO
                                                                       ,TIPO
                                                                       ,TIPO_SERVICO
                                                                       ,CONTATO
                                                                       ,NRO_SOLICITACAO
                                                                       ,NRO_LANCAMENTO
                                                                       ,NRO_OS
                                                                       ,NRO_LANCAMENTO_OS
                                                                       ,MOTIVO_CANCELAMENTO_AGENDA
                                                                       ,'S' as AGENDAMENTO_DIVIDIDO
                                                                  from  OFI_PROGRAMACAO_OFICINA
                                                                 where EMPRESA  = :Empresa
                                                                   and REVENDA  = :Revenda
                                                                   and MECANICO = :Mecanico
                                                                   and DTA_AGENDAMENTO = {FENLEMEXUtils.DataHoraPSql(primeiraDataAgendamento, BancoDados())}";

                    // Only :Empresa, :Revenda, :Mecanico and :Tempo are bound. The dates are
                    // already part of the SQL text.
                    this.DbContext.Execute(sql, new { request.Empresa, request.Revenda, request.Mecanico, Tempo = tempo / 60, }, transaction);
                }

            }
            else
            {
                // Across days, the original row is cut at the end of the first day's shift, and a
                // second booking is added.
                if (programacao != null)
                {
                    // Shift hours for the day the booking starts. Only their time of day is used.
                    var horarioMecanicoPrimeiraAgenda = ofiMecanicoModulo.ObterHorariosMecanico(request.Empresa, request.Revenda, request.Mecanico, request.DataAgendamento, transaction);

                    DateTime primeiraDataAgendamento = programacao.DataAgendamento;
                    DateTime primeiraDataEncerramento;

                    //final da programacao
                    if (horarioMecanicoPrimeiraAgenda.FinalTurno2.TimeOfDay.TotalMinutes > 0)
                    {
                        // Moves the start to the same date at FinalTurno2's time. For a 14:00
                        // start and an 18:00 FinalTurno2, 1080 − 840 = 240 minutes, so the part
                        // ends at 18:00.
                        primeiraDataEncerramento = primeiraDataAgendamento.AddMinutes(horarioMecanicoPrimeiraAgenda.FinalTurno2.TimeOfDay.TotalMinutes - primeiraDataAgendamento.TimeOfDay.TotalMinutes);
                    }
                    else
                    {
                        // Used when FinalTurno2's time of day is 00:00; the end of the first turn
                        // then closes the part.
                        primeiraDataEncerramento = primeiraDataAgendamento.AddMinutes(horarioMecanicoPrimeiraAgenda.FinalTurno1.TimeOfDay.TotalMinutes - primeiraDataAgendamento.TimeOfDay.TotalMinutes);
                    }

                    // The second part keeps the stored end unchanged.
                    DateTime segundaDataEncerramento = programacao.DataEncerramento.Value;

                    // Shift hours for the day the booking ends, taken from the stored end date.
                    var horarioMecanicoSegundaAgenda = ofiMecanicoModulo.ObterHorariosMecanico(request.Empresa, request.Revenda, request.Mecanico, programacao.DataEncerramento.Value, transaction);

                    // Moves the end back to the same date at InicioTurno1's time. For a 10:30 end
                    // and a 08:00 InicioTurno1, 480 − 630 = −150 minutes, giving 08:00.
                    DateTime segundaDataAgendamento = programacao.DataEncerramento.Value.AddMinutes(horarioMecanicoSegundaAgenda.InicioTurno1.TimeOfDay.TotalMinutes - segundaDataEncerramento.TimeOfDay.TotalMinutes);

                    // Time is counted over the first part, from the booking's start to the end of
                    // that day's shift. It is stored in hours on the original row.
                    double tempo = ofiMecanicoModulo.ContabilizaMinutosServicoMecanico(request.Empresa, request.Revenda, request.Mecanico, primeiraDataAgendamento, primeiraDataEncerramento, transaction);

                    // Here the dates are bound as parameters instead of text from DataHoraPSql.
                    // This branch does not call HorarioValidoMecanico on either part.
                    sql = @"update  OFI_PROGRAMACAO_OFICINA
                                set  DTA_ENCERRAMENTO = :PrimeiraDataEncerramento
                                    ,AGENDAMENTO_DIVIDIDO = 'S'
                                    ,TEMPO = :Tempo
                              where  EMPRESA  = :Empresa
                                and  REVENDA  = :Revenda
                                and  MECANICO = :Mecanico
                                and  DTA_AGENDAMENTO = :PrimeiraDataAgendamento";

                    this.DbContext.Execute(sql, new { request.Empresa, request.Revenda, request.Mecanico, Tempo = tempo / 60, PrimeiraDataEncerramento = primeiraDataEncerramento, PrimeiraDataAgendamento = primeiraDataAgendamento }, transaction);

                    // Counts the second part from the start of the shift on its day to the stored
                    // end.
                    tempo = ofiMecanicoModulo.ContabilizaMinutosServicoMecanico(request.Empresa, request.Revenda, request.Mecanico, segundaDataAgendamento, segundaDataEncerramento, transaction);

                    // Same copy as the same-day insert, locating the source row by its unchanged
                    // start time.
                    sql = $@"insert into OFI_PROGRAMACAO_OFICINA ( EMPRESA
                                                                  ,REVENDA
                                                                  ,MECANICO
                                                                  ,DTA_AGENDAMENTO
                                                                  ,DTA_INICIO
                                                                  ,SECAO_OFICINA
                                                                  ,ESPECIALIDADE
                                                                  ,VENDEDOR
                                                                  ,TEMPO
                                                                  ,DTA_ENCERRAMENTO
                                                                  ,SITUACAO
                                                                  ,TIPO
                                                                  ,TIPO_SERVICO
                                                                  ,CONTATO
                                                                  ,NRO_SOLICITACAO
                                                                  ,NRO_LANCAMENTO
                                                                  ,NRO_OS
                                                                  ,NRO_LANCAMENTO_OS
                                                                  ,MOTIVO_CANCELAMENTO_AGENDA
                                                                  ,AGENDAMENTO_DIVIDIDO
                                                                 )
                                                                select  EMPRESA
                                                                       ,REVENDA
                                                                       ,MECANICO
                                                                       ,{FENLEMEXUtils.DataHoraPSql(segundaDataAgendamento, BancoDados())}
                                                                       ,DTA_INICIO
                                                                       ,SECAO_OFICINA
                                                                       ,ESPECIALIDADE
                                                                       ,VENDEDOR
                                                                       ,:Tempo
                                                                       ,{FENLEMEXUtils.DataHoraPSql(segundaDataEncerramento, BancoDados())}
                                                                       ,SITUACAO
                                                                       ,TIPO
                                                                       ,TIPO_SERVICO
                                                                       ,CONTATO
                                                                       ,NRO_SOLICITACAO
                                                                       ,NRO_LANCAMENTO
                                                                       ,NRO_OS
                                                                       ,NRO_LANCAMENTO_OS
                                                                       ,MOTIVO_CANCELAMENTO_AGENDA
                                                                       ,'S' as AGENDAMENTO_DIVIDIDO
                                                                  from  OFI_PROGRAMACAO_OFICINA
                                                                 where EMPRESA  = :Empresa
                                                                   and REVENDA  = :Revenda
                                                                   and MECANICO = :Mecanico
                                                                   and DTA_AGENDAMENTO = {FENLEMEXUtils.DataHoraPSql(primeiraDataAgendamento, BancoDados())}";

                    this.DbContext.Execute(sql
                        , new
                        {
                            request.Empresa,
                            request.Revenda,
                            request.Mecanico,
                            Tempo = tempo / 60,
                        }, transaction);
                }
            }

            // Reached by both branches and also when no row matched, so an empty result still
            // commits.
            this.DbContext.CommitTransaction();

            // The same text is returned whether or not a row was split.
            return "Agendamento dividido com sucesso!";

        }

        #endregion
    }
}
