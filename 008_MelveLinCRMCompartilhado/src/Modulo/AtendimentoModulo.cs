/*
 * Cancels open service-shop attendances for a list of contacts, one database transaction per
 * contact. Each contact is first checked: one that already has a service order number, or
 * requested parts with SITUACAO above 1, is skipped and counted as a failure. Otherwise the
 * contact's shop records are deleted, its CAC_CONTATO is closed, and for dealers whose brand is
 * "TOYO" brand-specific rows and a sales-collaboration withdrawal are handled as well. A closing
 * providencia is then added, and only when it succeeds is the transaction committed. The revenda,
 * parameter and withdrawal module instances are created once and reused across contacts, with
 * Empresa and Revenda set again on each pass.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;
using System.Linq;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class AtendimentoModulo : BaseModulo
    {
        public AtendimentoModulo() { }
        public AtendimentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns a success message only if no contact was skipped or rolled back, and throws a
        /// 412 BeltaroException otherwise; an empty list returns the success message.
        /// </summary>
        public String CancelarAtendimento(CancelarAtendimentoRequest request)
        {
            string sql;

            // The database kind is taken once so the closing timestamp can be written as a literal
            // in that database's date syntax.
            var banco = Conexao.BancoDados();

            var geralRevendaModulo = new GerRevendaModulo();
            var ofiParametroModulo = new OfiParametroModulo();
            var desistenciaModulo = new DesistenciaModulo();

            var osInvalida = false;

            // Each contact object also supplies the :Empresa, :Revenda and :Contato parameters of
            // every statement below.
            foreach (var contatoAndamento in request.ContatosAndamentoLista)
            {
                sql =
                @"select NRO_OS as NumeroOS
                  from OFI_ORDEM_SERVICO
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO = :Contato";

                // If this yields any number, the contact already has a service order, so it is
                // left untouched and marked as failed.
                var osValida = base.DbContext.ObterScalar<int?>(sql, contatoAndamento);
                if (osValida.HasValue)
                {
                    osInvalida = true;
                    continue;
                }

                // COALESCE makes the count read as 0 when there are no rows; any requested part
                // with SITUACAO above 1 blocks the cancellation.
                sql =
                @"select coalesce(count(SITUACAO),0)
                  from OFI_PECA_SOLICITADA
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and CONTATO = :Contato
                   and SITUACAO > 1";

                if (base.DbContext.ObterScalar<int>(sql, contatoAndamento) > 0)
                {
                    osInvalida = true;
                    continue;
                }

                // From here every change for this contact goes through this transaction, so a
                // failure at any step rolls back all of that contact's deletes and updates.
                var sqlTransation = base.DbContext.BeginTrasaction();
                try
                {
                    sql = @"delete from OFI_FORMA_PAGAMENTO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_PECA_SOLICITADA
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_PROGRAMACAO_OFICINA
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_SERVICO_SOLICITADO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    // Set before Marca is read so the brand check uses this contact's company and
                    // dealer on the shared instance.
                    geralRevendaModulo.Empresa = contatoAndamento.Empresa;
                    geralRevendaModulo.Revenda = contatoAndamento.Revenda;

                    if (geralRevendaModulo.Marca == "TOYO")
                    {
                        sql = @"delete from TOY_SINTOMAS_SOLICITACAO
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :Contato";

                        DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);
                    }

                    sql = @"delete from OFI_SERVICO_ORCAMENTO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_SOLICITACAO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_ORCAMENTO_MECANICO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_ORCAMENTO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    // Check-in rows are kept but detached from the contact instead of deleted.
                    sql = @"update MOB_CHECKIN set CONTATO = null
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_SERVICO_SOLICITADO_EXCL
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_PECA_SOLICITADA_EXCL
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from OFI_ATENDIMENTO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    // The timestamp is concatenated as a literal built for the current database,
                    // while the keys stay bound parameters.
                    sql = @"update CAC_CONTATO
                                set SITUACAO = 'F',
                                    DTA_FECHAMENTO = " + CNPUtils.DataHoraPSql(DateTime.Now, banco) + @",
                                    RESULTADO = 'P'
                              where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    sql = @"delete from GER_APROVACAO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato";

                    DbContext.ExecuteCommand(sql, contatoAndamento, sqlTransation, true);

                    // Runs after OFI_ATENDIMENTO was deleted above, inside the same transaction.
                    if (geralRevendaModulo.Marca == "TOYO")
                    {
                        // COALESCE turns a missing ficha into 0 and a missing flag into 'N', so
                        // only 'S' with a positive ficha reaches the withdrawal step.
                        sql = @"select COALESCE(FICHA_COLABORACAO_VENDA,0) as FichaColaboracaoVenda,
                                       COALESCE(COLABORACAO_VENDA,'N') as ColaboracaoVenda
                                  from OFI_ATENDIMENTO
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :Contato";

                        var fichaColaboracaoVenda = DbContext.Obter<OfiAtendimentoColaboracaoVenda>(sql, contatoAndamento, sqlTransation);

                        if (fichaColaboracaoVenda != null)
                        {
                            if (fichaColaboracaoVenda.ColaboracaoVenda == 'S'
                                && fichaColaboracaoVenda.FichaColaboracaoVenda > 0)
                            {
                                sql =
                                $@"select COALESCE(CONTATO_PRINCIPAL,0) AS CONTATO_PRINCIPAL
                                       from CAC_FICHA
                                      where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and FICHA   = {fichaColaboracaoVenda.FichaColaboracaoVenda}";

                                // The principal contact of the collaboration ficha is stored as
                                // the withdrawal's FormaContato; a negative result rolls back this
                                // contact and moves to the next one.
                                var formaContato = DbContext.ObterScalar<int>(sql, contatoAndamento, sqlTransation);
                                if (formaContato < 0)
                                {
                                    base.DbContext.RollbackTransaction(sqlTransation);
                                    osInvalida = true;
                                    continue;
                                }

                                // Looks for a reason text starting with DESIST that also contains
                                // COLABORA and VENDA; this query is not passed the transaction.
                                sql =
                                @"select COALESCE(MOTIVO,0)
                                      from GER_MOTIVO
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and (DES_MOTIVO like 'DESIST%' and DES_MOTIVO like '%COLABORA%' and DES_MOTIVO like '%VENDA%')";

                                var motivoledesistencia = DbContext.ObterScalar<int>(sql, contatoAndamento);

                                // A negative reason is replaced by 0 before the withdrawal is
                                // built.
                                if (motivoledesistencia < 0)
                                {
                                    motivoledesistencia = 0;
                                }

                                var desistencia = new DesistenciaModel();
                                desistencia.Empresa = contatoAndamento.Empresa;
                                desistencia.Revenda = contatoAndamento.Revenda;
                                desistencia.FormaContato = formaContato;
                                desistencia.Motivo = motivoledesistencia;
                                desistencia.Contato = contatoAndamento.Contato;
                                desistencia.Ficha = fichaColaboracaoVenda.FichaColaboracaoVenda.Value;

                                // A failing withdrawal rolls back everything done for this contact
                                // and marks the run as failed, without reaching the providencia
                                // step.
                                try
                                {
                                    desistenciaModulo.RegistrarDesistenciaFicha(desistencia, false);
                                }
                                catch
                                {
                                    base.DbContext.RollbackTransaction(sqlTransation);
                                    osInvalida = true;
                                    continue;
                                }
                            }
                        }
                    }

                    // Refreshes the shared parameter instance so FormaContato comes from this
                    // contact's company and dealer.
                    ofiParametroModulo.Empresa = contatoAndamento.Empresa;
                    ofiParametroModulo.Revenda = contatoAndamento.Revenda;

                    try
                    {
                        // This module gets the open transaction, so the closing providencia
                        // commits or rolls back with the deletes above.
                        var md = new CacProvidenciaModulo(DbContext, sqlTransation);
                        var canceladoComSucesso = (md.NovaProvidencia(
                            contatoAndamento.Empresa,
                            contatoAndamento.Revenda,
                            contatoAndamento.Contato,
                            request.CodigoUsuarioLogado,
                            contatoAndamento.UsuarioEncaminhado,
                            ofiParametroModulo.FormaContato.Value,
                            ofiParametroModulo.FormaContato.Value,
                            "CONTATO ENCERRADO ATRAVÉS DA FERRAMENTA DE CANCELAMENTO DE ATENDIMENTOS EM ABERTO.",
                            null,
                            -1,
                            "N",
                            "S",
                            "O",
                            "M",
                            "N",
                            "",
                            null)) > -1;

                        // NovaProvidencia returning -1 or lower counts as failure; the thrown
                        // exception goes to the outer catch, which rolls back.
                        if (canceladoComSucesso) base.DbContext.CommitTransaction(sqlTransation);
                        else throw new Exception();
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                }
                catch
                {
                    // Any failure after the transaction began lands here; earlier contacts were
                    // already committed one by one and stay cancelled.
                    base.DbContext.RollbackTransaction(sqlTransation);
                    osInvalida = true;
                }
            }

            // Example: with three contacts where the second has a service order, the first and
            // third are committed, the second is skipped, and the call still throws the 412
            // exception.
            if (osInvalida == false)
            {
                return $"Atendimentos cancelados com sucesso!";
            }
            else
            {
                throw new BeltaroException("Existem atendimentos que não foram cancelados!", null, 412);
            }

        }
    }
}
