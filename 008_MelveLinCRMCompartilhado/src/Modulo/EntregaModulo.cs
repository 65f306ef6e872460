/*
 * Reads and records the vehicle delivery step of a CRM contact and its ficha, kept as activities
 * with the code in ATIVIDADE. ObterDadosEntrega builds the delivery view from the realized
 * activity's observation, the contact type of the latest ENT providence, the contact's plate and
 * the date from ObterDataEntrega. AtualizaDadosEntrega runs ValidaDadosEntrega first. It then
 * opens one DbContext transaction that updates the plate and the follow-up delivery date, adds a
 * providence, the realized ENT activity, two pending follow-up activities and the delivery agenda,
 * and rolls back on any exception. GravaPrevisaoEntrega adds a pending ENT activity inside the
 * caller's transaction, with an optional providence.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Veiculo.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Models;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class EntregaModulo : BaseModulo
    {
        /// <summary>
        /// Built from this module's DbContext, so the activity writes can take part in the
        /// transaction that AtualizaDadosEntrega begins on that same context.
        /// </summary>
        private readonly CacAtividadeModulo cacAtividadeModulo;
        /// <summary>
        /// Only the model-based calls use this constant. The SQL in ObterDadosEntrega and
        /// ObterDataEntrega spells 'ENT' literally, so changing the constant alone leaves those
        /// queries reading the old code.
        /// </summary>
        private const String ATIVIDADE = "ENT";

        /// <summary>
        /// Passes a null context to the other constructor, so BaseModulo decides which DbContext
        /// this instance uses.
        /// </summary>
        public EntregaModulo() : this(null)
        {
        }

        public EntregaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            cacAtividadeModulo = new CacAtividadeModulo(DbContext);
        }

        public EntregaModel ObterDadosEntrega(FiltroEntregaModel pFiltro)
        {
            string vSql;
            string observacao = null;
            string placa = string.Empty;
            Int32 formaContato = 0;

            // The filter asks for the realized (Status "R") ENT activity of this ficha. If none
            // comes back, observacao stays null and Comentario is returned as null.
            var cacAtividade = new CacAtividadeModel()
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Contato = pFiltro.Contato,
                Ficha = pFiltro.Ficha,
                Atividade = ATIVIDADE,
                Status = "R"
            };

            var result = cacAtividadeModulo.GetCacAtividade(cacAtividade);

            // When several rows match, only the first one returned supplies the observation.
            if (result.Rows.Count > 0)
            {
                observacao = result.Rows[0]["OBSERVACAO"].ToString();
            }

            // Nested subqueries: the inner MAX picks the contact's newest ENT providence, the
            // middle one takes that providence's FORMA_CONTATO, and the outer one returns its
            // TIPO_FORMA_CONTATO. Ids are concatenated as numbers.
            vSql = "  SELECT CFC.TIPO_FORMA_CONTATO " +
                  "    FROM CAC_FORMA_CONTATO CFC" +
                  "    WHERE CFC.EMPRESA = " + pFiltro.Empresa +
                  "     AND CFC.FORMA_CONTATO = (SELECT CP.FORMA_CONTATO " +
                  "                                FROM CAC_PROVIDENCIA CP" +
                  "                               WHERE CP.EMPRESA = " + pFiltro.Empresa +
                  "                                 AND CP.REVENDA = " + pFiltro.Revenda +
                  "                                 AND CP.CONTATO = " + pFiltro.Contato +
                  "                                 AND CP.COD_ATIVIDADE = 'ENT'" +
                  "                                 AND CP.PROVIDENCIA = (SELECT MAX(CP1.PROVIDENCIA) " +
                  "                                                         FROM CAC_PROVIDENCIA CP1" +
                  "                                                        WHERE CP1.EMPRESA = " + pFiltro.Empresa +
                  "                                                          AND CP1.REVENDA = " + pFiltro.Revenda +
                  "                                                          AND CP1.CONTATO = " + pFiltro.Contato +
                  "                                                          AND CP1.COD_ATIVIDADE = 'ENT')) ";

            var dtFormaContato = Conexao.GetInstance().GetData(vSql).Tables[0];
            // Maps the contact type to the delivery type: 2 gives 0 and 4 gives 1. Any other type
            // leaves the default 0, so a type of 3 also yields TipoEntrega 0. With several rows,
            // the last mapped one wins.
            foreach (DataRow row in dtFormaContato.Rows)
            {
                var tipoFormaContato = row["TIPO_FORMA_CONTATO"].ToString().ToInt();
                switch (tipoFormaContato)
                {
                    case 2:
                        formaContato = 0;
                        break;
                    case 4:
                        formaContato = 1;
                        break;
                }
            }

            vSql = " select PLACA " +
                   "   from CAC_CONTATO" +
                   "   where EMPRESA = " + pFiltro.Empresa +
                   "    and REVENDA = " + pFiltro.Revenda +
                   "    and CONTATO = " + pFiltro.Contato;

            var DtPlaca = Conexao.GetInstance().GetData(vSql).Tables[0];
            // The last row wins, and placa stays empty when the contact row is missing. A database
            // NULL also becomes an empty string through DBNull.ToString.
            foreach (DataRow row in DtPlaca.Rows)
            {
                placa = row["PLACA"].ToString();

            }

            return new EntregaModel()
            {
                Placa = placa,
                TipoEntrega = formaContato,
                Comentario = observacao,
                DataEntregaVeiculo = ObterDataEntrega(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Ficha)
            };
        }

        /// <summary>
        /// Collects every failed rule into one ExceptionList and reports them all together at the
        /// end, instead of stopping at the first failure.
        /// </summary>
        private void ValidaDadosEntrega(AtualizaEntregaModel pFiltro)
        {
            ExceptionList retErros = new ExceptionList();

            // The BFT lookup runs before the id checks, so it executes even when the ids are zero
            // or negative. A null id becomes -1 for the activity read.
            var idAtividadeBFT = cacAtividadeModulo.ObterIdAtividadeNaFichaSemCancelamento(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha, "BFT", "R", "CBF");
            var atividadeBFT = cacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, idAtividadeBFT ?? -1);


            if (pFiltro.Empresa <= 0)
            {
                retErros.AddMessage("Empresa não informada.");
            }
            if (pFiltro.Revenda <= 0)
                retErros.AddMessage("Revenda não informada.");
            if (pFiltro.Contato <= 0)
                retErros.AddMessage("Contato não informado.");
            if (pFiltro.Ficha <= 0)
                retErros.AddMessage("Ficha não informada.");

            // The billing-date rule is skipped when no BFT activity is found. Otherwise a delivery
            // date earlier than the BFT realized date is rejected.
            if (atividadeBFT != null && pFiltro.DataEntregaVeiculo < atividadeBFT.DtaContatoRealizado)
            {
                retErros.AddMessage("Data de entrega do veiculo não pode ser menor que a data do faturamento.");
            }

            // Compared with the local DateTime.Now including the time of day, so a delivery later
            // today counts as a future date.
            if (pFiltro.DataEntregaVeiculo > DateTime.Now)
            {
                retErros.AddMessage("Data de entrega do veiculo não pode ser maior que a data corrente.");
            }


            // Runs only when all three ids are positive, which avoids querying with missing keys.
            // Any temperature other than "F" adds a message that includes its description.
            if (pFiltro.Empresa > 0 && pFiltro.Revenda > 0 && pFiltro.Contato > 0)
            {
                var cacFichaModulo = new CacFichaModulo();
                var temperaturaFicha = cacFichaModulo.ObterTemperaturaFichaPeloContato(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);
                if (temperaturaFicha != "F")
                {
                    retErros.AddMessage($@"Passo de Entrega só pode ser realizado para ficha com status [FATURADO], status da ficha [{CacFichaModulo.ObterDescricaoTemperatura(temperaturaFicha)}].");
                }
            }

            // The devolution-note check needs a positive Ficha as well as Empresa and Revenda.
            if (pFiltro.Empresa > 0 && pFiltro.Revenda > 0)
            {
                if (pFiltro.Ficha > 0)
                {
                    var veiPropostaModulo = new VeiPropostaModulo();
                    if (veiPropostaModulo.PropostaComNfDevolucaoPelaFicha(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Ficha))
                    {
                        retErros.AddMessage($@"Ficha possui nota fiscal de devolução.");
                    }
                }
            }

            // All collected messages are raised together with status PreconditionFailed.
            retErros.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, null);
        }

        public void AtualizaDadosEntrega(AtualizaEntregaModel pFiltro)
        {
            // Validation runs before the transaction is opened, so a rejected request leaves no
            // transaction to roll back.
            ValidaDadosEntrega(pFiltro);
            var cacFormaContatoModulo = new CacFormaContatoModulo();
            // Read outside the transaction. The same value is passed as both form arguments of the
            // providence.
            var formShow = cacFormaContatoModulo.ObterFormaShowExt(pFiltro.TipoEntrega, pFiltro.Empresa);

            // The transaction may be null. Each raw update then goes through Conexao instead of
            // DbContext, while the activity and agenda calls receive the null transaction as it
            // is.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // A null Placa leaves the stored plate untouched, while an empty string overwrites
                // it. Single quotes are doubled so the value stays inside the SQL literal.
                if (pFiltro.Placa != null)
                {
                    var vSqlplaca = " update CAC_CONTATO set PLACA = '" + pFiltro.Placa.Replace("'", "''") + "'" +
                     "  where EMPRESA = " + pFiltro.Empresa +
                     "    and REVENDA = " + pFiltro.Revenda +
                     "    and CONTATO = " + pFiltro.Contato;

                    if (transaction == null)
                    {
                        Conexao.GetInstance().ManipulasiData(vSqlplaca);
                    }
                    else
                    {
                        DbContext.Execute(vSqlplaca, null, transaction, true, false);
                    }
                }

                // DTA_ENTREGA is set to the current time, not to DataEntregaVeiculo. The chassis
                // comes from a scalar subquery over the contact's proposals, so more than one
                // matching proposal makes the statement fail and the catch rolls everything back.
                var sql = " update OFI_FICHA_SEGUIMENTO set DTA_ENTREGA = " + CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados()) +
                     "  where EMPRESA = " + pFiltro.Empresa +
                     "    and REVENDA = " + pFiltro.Revenda +
                     "    and CHASSI =  (SELECT VV.CHASSI " +
                     "                     FROM VEI_PROPOSTA VP " +
                     "                    INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = VP.EMPRESA AND VV.VEICULO = VP.VEICULO)" +
                     "                    WHERE VP.EMPRESA = " + pFiltro.Empresa +
                     "                      AND VP.REVENDA = " + pFiltro.Revenda +
                     "                      AND VP.CONTATO = " + pFiltro.Contato + ")";
                if (transaction == null)
                {
                    Conexao.GetInstance().ManipulasiData(sql);
                }
                else
                {
                    DbContext.Execute(sql, null, transaction, true, false);
                }

                // The providence is created inside the transaction, and its returned id links it
                // to the realized ENT activity built below.
                var cacProvidenciaModulo = new CacProvidenciaModulo(DbContext, transaction);
                var providencia = cacProvidenciaModulo.IncluirProvidencia(
               pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato, pFiltro.Usuario, -1, formShow, formShow, "Entrega atualizada", null, -1, false, ATIVIDADE, "S", "S", "M");


                // Both the activity date and the realized date are set to the requested delivery
                // date. That realized date is what ObterDataEntrega later returns.
                var cacAtividade = new CacAtividadeModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = ATIVIDADE,
                    Status = "R",
                    DtaAtividade = pFiltro.DataEntregaVeiculo,
                    DtaContatoAgendado = null,
                    DtaContatoRealizado = pFiltro.DataEntregaVeiculo,
                    Observacao = pFiltro.Comentario,
                    Integrado = "N",
                    Providencia = providencia
                };

                cacAtividadeModulo.PostCacAtividade(cacAtividade, transaction: transaction);


                //Lança atividade FWP
                var gerCalendarioCompartilhado = new GerCalendario();
                // A pending FWP follow-up is scheduled from the delivery date plus 90 days, passed
                // to ProximoDiaUtil with the company and revenda. Integrado "S" distinguishes it
                // from the manual ENT record.
                cacAtividade = new CacAtividadeModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = "FWP",
                    Status = "P",
                    DtaAtividade = pFiltro.DataEntregaVeiculo,
                    DtaContatoAgendado = gerCalendarioCompartilhado.ProximoDiaUtil(pFiltro.Empresa, pFiltro.Revenda, pFiltro.DataEntregaVeiculo.AddDays(90)),
                    DtaContatoRealizado = null,
                    Observacao = null,
                    Integrado = "S"
                };

                cacAtividadeModulo.PostCacAtividade(cacAtividade, transaction: transaction);

                //Lança atividade ISC
                cacAtividade = new CacAtividadeModel()
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = "ISC",
                    Status = "P",
                    DtaAtividade = pFiltro.DataEntregaVeiculo,
                    DtaContatoAgendado = gerCalendarioCompartilhado.ProximoDiaUtil(pFiltro.Empresa, pFiltro.Revenda, pFiltro.DataEntregaVeiculo.AddDays(7)),
                    DtaContatoRealizado = null,
                    Observacao = null,
                    Integrado = "S"
                };
                cacAtividadeModulo.PostCacAtividade(cacAtividade, transaction: transaction);

                var veiPropostaModulo = new VeiPropostaModulo();
                var veiAgendaEntregaModulo = new VeiAgendaEntregaModulo(DbContext);

                // The proposal is looked up by contact and then handed to the agenda update, which
                // runs inside the transaction.
                var proposta = veiPropostaModulo.ObterProposta(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Contato);

                veiAgendaEntregaModulo.AtualizaSituacaoEntrega(
                    pFiltro.Empresa, pFiltro.Revenda, proposta, pFiltro.DataEntregaVeiculo, transaction);

                // Commit happens only after every step above succeeds. Any throw before it skips
                // the commit and reaches the rollback.
                DbContext.CommitTransaction(null);
            }
            catch (Exception e)
            {
                // Rolls back and wraps the original exception in a BeltaroException with status
                // 500. Validation errors are not caught here because ValidaDadosEntrega runs
                // outside the try.
                DbContext.RollbackTransaction(null);
                throw new BeltaroException(e, @"Falha ao atualizar as dados de Entrega.", e.ToString(), new StackTrace(true), 500, "", null);
            }

        }

        /// <summary>
        /// Writes inside the caller's transaction and never commits, so the caller owns commit and
        /// rollback.
        /// </summary>
        public void GravaPrevisaoEntrega(Int32 Empresa, Int32 Revenda, Int64 Contato, Int64 Ficha, DateTime DataOperacao,
            Int32 MotivoAlteracao = -1, Int32 Usuario = -1, IDbTransaction transaction = null)
        {
            Int32? providencia = null;

            // A providence is added only when the caller supplies a positive MotivoAlteracao and a
            // Usuario of 0 or more. With the defaults, Providencia stays null.
            if (MotivoAlteracao > 0 && Usuario > -1)
            {
                // Reads the contact form of the ficha's main contact through
                // CAC_FICHA.CONTATO_PRINCIPAL. The same value fills both form arguments of the
                // providence.
                var sql = string.Format(@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {0}
                                                                           and CA.REVENDA = {1}
                                                                           and CA.CONTATO = {2}", Empresa, Revenda, Contato);
                var formaContatoVD = DbContext.ObterScalar<Int32>(sql, null, transaction);

                var cacProvidenciaModulo = new CacProvidenciaModulo(DbContext, transaction);
                providencia = cacProvidenciaModulo.IncluirProvidencia(
               Empresa, Revenda, Contato, Usuario, -1, formaContatoVD, formaContatoVD, "Alteração da previsão de entrega", null, MotivoAlteracao, false, ATIVIDADE, "S", "S", "M");
            }

            // Pending (Status "P") ENT activity: the activity date is now and the scheduled
            // contact date is the requested forecast date. It is separate from the realized record
            // that AtualizaDadosEntrega writes.
            var cacAtividade = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Contato = Contato,
                Ficha = Ficha,
                Atividade = ATIVIDADE,
                Status = "P",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = DataOperacao,
                DtaContatoRealizado = null,
                Observacao = "PREPARAR PARA ENTREGA DO VEICULO AO CLIENTE",
                Integrado = "N",
                Providencia = providencia
            };

            cacAtividadeModulo.PostCacAtividade(cacAtividade, transaction: transaction);
        }
        /// <summary>
        /// Parameterized, unlike the other queries. It returns the realized date of the ficha's ENT
        /// activity, and the nullable result type lets a missing activity come back as null.
        /// </summary>
        public DateTime? ObterDataEntrega(Int32 Empresa, Int32 Revenda, Int64 Contato, Int64 Ficha)
        {
            String vSql = "select DTA_CONTATO_REALIZADO from CAC_ATIVIDADE where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato " +
                          "AND FICHA = :Ficha AND " +
                          " STATUS = 'R' and COD_ATIVIDADE = 'ENT' ";

            return DbContext.ExecuteScalar<DateTime?>(vSql, new { Empresa, Revenda, Contato, Ficha });
        }

    }
}
