/*
 * Reads and updates rows of CAC_CONTATO, the contact table. It covers consent flags, proposal
 * status, department, block, chassis and transfer-request dates, and two reports per origin.
 * Almost every statement targets one contact by its EMPRESA, REVENDA and CONTATO key, with values
 * bound by name from anonymous objects or request models through DbContext. Pending repairs use
 * the CONTATO_REPARO_PEND link in both directions: ObterContatoReparoPendente reads it,
 * IncluirDadosContatoReparoPend turns it into a workshop solicitation, and
 * SolicitacaoComReparoPend looks for contacts pointing back before a deletion. Methods with an
 * optional IDbTransaction forward it so their statements can run inside the caller's unit of work.
 */
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MelveLin.CRM.Modulo
{
    public partial class CacContatoModulo : BaseModulo, ICacContatoModulo
    {
        /// <summary>
        /// Reads the after-sales CSS agreement column of one contact as a nullable char, keyed by
        /// company, dealer and contact.
        /// </summary>
        public char? RetornaAcordoCssPosvenda(int empresa, int revenda, long contato)
        {
            return base.DbContext.ObterScalar<char?>(" select ACORDO_CSS_POSVENDA from CAC_CONTATO where\n                  EMPRESA = :empresa\n                   and REVENDA = :revenda\n                   and CONTATO = :contato ", new { empresa, revenda, contato });
        }

        /// <summary>
        /// Fills only the four consent-related properties of CacContatoModel, because the column
        /// aliases must match its property names for the mapper to set them.
        /// </summary>
        public CacContatoModel RetornaPerguntasConsentimento(int empresa, int revenda, long contato)
        {
            return base.DbContext.Obter<CacContatoModel>(" select ACEITA_ACAO_MARKETING AceitaAcaoMarketing, ACEITA_PESQUISA_SATISFACAO AceitaPesquisaSatisfacao, \n                             ACEITA_PESQUISA_MARCA AceitaPesquisaMarca, FORMA_CONTATO_PSA FormaContatoPsa\n                     from CAC_CONTATO \n                     where EMPRESA = :empresa\n                       and REVENDA = :revenda\n                       and CONTATO = :contato ", new { empresa, revenda, contato });
        }

        /// <summary>
        /// Builds an UPDATE for only the listed columns. The caller binds both the new values and
        /// the original key.
        /// </summary>
        public string ConstruirSqlUpdateCacContato(List<string> camposAlterados)
        {
            var stringBuilder = new StringBuilder("UPDATE CAC_CONTATO SET ");
            // With fields A and B, the loop yields "A = :a', B = :b', ", where a' and b' are the
            // converted names. The trim below leaves "A = :a', B = :b'" ahead of the WHERE clause.
            foreach (var campo in camposAlterados)
            {
                var campoFormatado = FuncoesGerais.ConverteParaPascalCase(campo);
                // The column name goes in as given and the parameter name is its PascalCase form.
                // The parameter object must expose a property under that converted name.
                stringBuilder.Append($"{campo} = :{campoFormatado}, ");
            }
            // Drops the trailing ", " left by the loop, so the list needs at least one field for
            // the statement to be valid.
            stringBuilder.Length -= 2;
            // The key parameters use an "Original" suffix so EMPRESA, REVENDA or CONTATO can
            // themselves appear among the changed fields without clashing with the WHERE values.
            stringBuilder.Append(" WHERE EMPRESA = :EmpresaOriginal " +
                                 "AND REVENDA = :RevendaOriginal " +
                                 "AND CONTATO = :ContatoOriginal");
            // The result is SQL text only; the caller executes it with one object that carries
            // every converted field name plus EmpresaOriginal, RevendaOriginal and
            // ContatoOriginal.
            return stringBuilder.ToString();
        }



        /// <summary>
        /// Used when a proposal is returned as rejected. It reopens the contact without touching
        /// its other columns.
        /// </summary>
        public void AtualizarContatoDevolucaoPropostaRejeitada(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Reopens the contact ('A') and flags it for the salesperson. The previous result and
            // closing date are cleared.
            var sql = "UPDATE CAC_CONTATO SET \n                                   ATENCAO_VENDEDOR = 'S',\n                                   SITUACAO = 'A',\n                                   RESULTADO = NULL,\n                                   DTA_FECHAMENTO = NULL\n                             WHERE EMPRESA = :empresa\n                               AND REVENDA = :revenda\n                               AND CONTATO = :contato";

            // Passing the caller's transaction lets this update commit or roll back together with
            // the rest of the caller's work.
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato
            }, transaction);
        }

        /// <summary>
        /// The model is bound by property name, so it must expose Situacao, Resultado, StatusLeads,
        /// DtaFechamento, Empresa, Revenda and Contato.
        /// </summary>
        public void AtualizarContatoAprovacaoGerencialProposta(AtualizarContatoAprovacaoGerencialPropostaModel model, IDbTransaction transaction = null)
        {
            // All four status columns come from the model, so null properties overwrite existing
            // values with null.
            var sql = "UPDATE CAC_CONTATO SET \n                                      SITUACAO = :Situacao,\n                                      RESULTADO = :Resultado,\n                                      STATUS_LEADS = :StatusLeads,\n                                      DTA_FECHAMENTO = :DtaFechamento\n                                WHERE EMPRESA = :Empresa\n                                  AND REVENDA = :Revenda\n                                  AND CONTATO = :Contato";

            DbContext.Execute(sql, model, transaction);
        }

        /// <summary>
        /// Moves one contact to another department. Unlike most methods here it takes no
        /// transaction, so it cannot join a caller's transaction through this signature.
        /// </summary>
        public void AlteraDepartamentoContato(int empresa, int revenda, long contato, int departamento)
        {
            string sql = "UPDATE CAC_CONTATO \n                            SET DEPARTAMENTO = :departamento\n                         WHERE EMPRESA = :empresa \n                                AND REVENDA = :revenda\n                                AND CONTATO = :contato ";
            base.DbContext.Execute(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                departamento = departamento
            });
        }

        /// <summary>
        /// Reads the forward pending-repair link of a contact. SolicitacaoComReparoPend searches
        /// the same column in the reverse direction.
        /// </summary>
        public long? ObterContatoReparoPendente(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return this.DbContext.ObterScalar<long?>(@"SELECT CONTATO_REPARO_PEND
                                                                      from CAC_CONTATO
                                                                     where CONTATO = :contato
                                                                       and EMPRESA = :empresa
                                                                       and REVENDA = :revenda",
                new
                {
                    contato,
                    empresa,
                    revenda
                }, transaction);
        }

        /// <summary>
        /// Returns the matching contact number, or null when no row matches.
        /// </summary>
        public long? RetornaContatoAberto(RetornaContatoAbertoModel request)
        {
            // Company, dealer, client and origin always restrict the search. The clauses appended
            // below depend on the origin, so the request must carry the matching properties for
            // the branch taken.
            var sql = @" Select CONTATO from CAC_CONTATO
                                       where EMPRESA  = :Empresa
                                         and REVENDA  = :Revenda
                                         and CLIENTE  = :Cliente
                                         and ORIGEM   = :Origem ";
            // Origin 'R' matches on revision type and chassis whatever the situation. Every other
            // origin matches only open contacts ('A') with the same type, subtype, form and
            // traffic origin.
            if (request.Origem == 'R')
                sql += @" and TIPO_REVISAO_SERVICO = :TipoRevisaoServico
                                           and CHASSI = :Chassi";

            else
                sql += @"    and SITUACAO     = 'A' 
                                           and TIPO_CONTATO = :TipoContato
                                           and SUB_TIPO_CONTATO = :SubTipoContato
                                           and FORMA_CONTATO  = :FormaContato
                                           and ORIGEM_TRAFEGO = :OrigemTrafego ";

            // Binds directly from the request. For origin 'R' only TipoRevisaoServico and Chassi
            // are used beyond the base filters, and the type, form and traffic-origin properties
            // are ignored.
            return this.DbContext.ObterScalar<long?>(sql, request);
        }
        /// <summary>
        /// Returns null or zero unchanged when the contact has no pending-repair link.
        /// </summary>
        public long? IncluirDadosContatoReparoPend(int empresa, int revenda, long contato, string chassi = "", IAtendimentoOficinaModulo moduloAtendimento = null, IDbTransaction transaction = null)
        {
            // The solicitation module shares this module's DbContext, so its writes go through the
            // same connection.
            var moduloOfiSolicitacao = new OfiSolicitacaoModulo(this.DbContext);
            var contatoReparo = ObterContatoReparoPendente(empresa, revenda, contato, transaction);

            // Only a positive linked repair contact triggers the solicitation. The value returned
            // is then the solicitation call's result, not the linked id.
            if (contatoReparo.HasValue && contatoReparo > 0)
            {
                // Forwards the transaction and new providence and contact modules built on the
                // same DbContext. The solicitation and any related records are therefore written
                // alongside the caller's other statements.
                contatoReparo = moduloOfiSolicitacao.IncluirSolicitacaoVWP250(empresa, revenda, contato, contatoReparo.Value, chassi, moduloAtendimento, transaction, new CacProvidenciaModulo(DbContext), new CacContatoModulo(DbContext));
            }

            // Example: a link of 0 returns 0 without any solicitation call; a link of 55 returns
            // whatever IncluirSolicitacaoVWP250 returned for contact 55.
            return contatoReparo;
        }

        /// <summary>
        /// Builds the consent screen options: the currently stored sales consent and whether the
        /// brand-specific consent button is shown.
        /// </summary>
        public ConsentimentoAcordoResponseModel ConsentimentoAcordo(ConsentimentoAcordoRequestModel request)
        {
            var responseOptions = new ConsentimentoAcordoResponseModel();
            // The request object binds Empresa, Revenda and Contato by name.
            responseOptions.AcordoVenda = this.DbContext.ObterScalar<string>(@" SELECT  ACORDO_CSS_VENDA
                                                                FROM    CAC_CONTATO
                                                                WHERE   EMPRESA = :Empresa
                                                                AND     REVENDA = :Revenda
                                                                AND     CONTATO = :Contato", request);

            // The brand comes from the dealer record for the same company and dealer as the
            // request.
            var marca = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda);
            // The button is shown only for the exact brand text "VALVIVIA" with situation "9" or "7".
            // The comparison is case-sensitive.
            responseOptions.BtnConsentimentoValviviaVisivel = marca.Equals("VALVIVIA") && (new string[] { "9", "7" }.Contains(request.Situacao));


            // Example: brand "VALVIVIA" with situation "7" shows the button, while "valvivia" or
            // situation "8" hides it.
            return responseOptions;
        }

        /// <summary>
        /// Stores the customer's sales consent option on the contact, keyed by the request's
        /// Empresa, Revenda and Contato.
        /// </summary>
        public string GravarConsentimentoAcordo(GravarConsentimentoAcordoRequestModel request)
        {
            // A blank or whitespace-only option is refused with status 412 before anything is
            // written.
            if (String.IsNullOrWhiteSpace(request.AcordoVenda))
            {
                throw new BeltaroException("É Necessário informar a Opção de Consentimento do Cliente!", null, 412);
            }
            // Runs outside any explicit transaction, since this method accepts none.
            this.DbContext.Execute(@"   UPDATE  CAC_CONTATO
                                    SET     ACORDO_CSS_VENDA = :AcordoVenda    
                                    WHERE   EMPRESA = :Empresa
                                    AND     REVENDA = :Revenda
                                    AND     CONTATO = :Contato", request);

            // The same confirmation text comes back whether or not the key matched a row, unlike
            // AtualizarVendaPerdidaRennotia, which checks the affected count.
            return "Consentimento gravado.";
        }

        /// <summary>
        /// Blocks deletion when another contact points to this one as its pending repair. A null
        /// contact skips the check.
        /// </summary>
        public void SolicitacaoComReparoPend(long? contato, IDbTransaction transaction = null)
        {
            if (contato != null)
            {
                // Searches the reverse direction of the pending-repair link: any contact whose
                // CONTATO_REPARO_PEND equals the given one.
                var PossuiReparo = this.DbContext.ObterScalar<long>(@"SELECT CONTATO from CAC_CONTATO 
                                                                        where CONTATO_REPARO_PEND = :contato", new { contato }, transaction);

                // A zero result counts as no scheduled visit referencing this contact as its
                // pending repair.
                if (PossuiReparo > 0)
                {
                    throw new BeltaroException(@"Exclusão não permitida para agendamentos que possuam Aletra de Reparo Pendente gerado.
                                               Para este caso cancele o agendamento e gere um novo.", null, 412);

                }
            }
        }

        /// <summary>
        /// Inserts a contact for a trade period. The contact number must already be in
        /// registro.Contato, because nothing here generates it.
        /// </summary>
        public void InserirContatoPeriodoTroca(CacContatoModel registro, IDbTransaction transaction = null)
        {
            // Nineteen columns are written from identically named model properties. Columns not
            // listed get whatever the table supplies by default.
            var sql = @"INSERT INTO CAC_CONTATO (
					        EMPRESA,
					        REVENDA,
					        CONTATO,
					        DTA_CONTATO,
					        SITUACAO,
					        DES_CONTATO,
					        ATIVO_PASSIVO,
					        DEPARTAMENTO,
					        TIPO_CONTATO,
					        SUB_TIPO_CONTATO,
					        USUARIO_ABRIU,
					        USUARIO_ENCAMINHADO_ORIGINAL,
					        USUARIO_ENCAMINHADO,
					        CLIENTE,
                            CHASSI,
					        FORMA_CONTATO,
					        ORIGEM,
                            ORIGEM_TRAFEGO,
                            PERIODO_TROCA)
					        VALUES (
					        :Empresa,
					        :Revenda,
					        :Contato,
					        :DtaContato,
					        :Situacao,
					        :DesContato,
					        :AtivoPassivo,
					        :Departamento,
					        :TipoContato,
					        :SubTipoContato,
					        :UsuarioAbriu,
					        :UsuarioEncaminhadoOriginal,
					        :UsuarioEncaminhado,
					        :Cliente,
                            :Chassi,
					        :FormaContato,
					        :Origem,
					        :OrigemTrafego,
					        :PeriodoTroca)";
            // Shares the optional transaction, so the insert can be undone with the caller's other
            // work.
            this.DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Returns the contact fields a follow-up sheet needs, plus the plate found by chassis.
        /// </summary>
        public DadosContatoFichaSeguimento RetornaDadosContatoFichaSeguimento(int empresa, int revenda, long contato, string chassi, IDbTransaction transaction = null)
        {
            // The plate subquery filters OFI_FICHA_SEGUIMENTO by chassis alone, not by company or
            // dealer. As a scalar subquery it must match at most one row, and it gives a null
            // Placa when none matches.
            const string sql = @"SELECT  EMPRESA Empresa,
                                                                          REVENDA Revenda,
                                                                          CONTATO Contato,
                                                                          DES_CONTATO DesContato,
                                                                          ORIGEM Origem,
                                                                          (SELECT PLACA
                                                                             FROM OFI_FICHA_SEGUIMENTO
                                                                            where CHASSI = :chassi) Placa,
                                                                          ANO_AGENDAMENTO AnoAgendamento,
                                                                          MES_AGENDAMENTO MesAgendamento,
                                                                          FORMA_CONTATO FormaContato,
                                                                          TIPO_CONTATO TipoContato,
                                                                          SUB_TIPO_CONTATO SubTipoContato,
                                                                          ORIGEM_TRAFEGO OrigemTrafego,
                                                                          TIPO_REVISAO_SERVICO TipoRevisaoServico
                                                                     from CAC_CONTATO
                                                                    where EMPRESA = :empresa
                                                                      and REVENDA = :revenda
                                                                      and CONTATO = :contato";

            var param = new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                chassi = chassi
            };
            // Parameters are lower-case here to match the lower-case placeholders in the SQL.
            return DbContext.Obter<DadosContatoFichaSeguimento>(sql, param, transaction);
        }
        /// <summary>
        /// Returns the configured receptive initiative when such an open contact exists, otherwise
        /// the given value ("A" by default).
        /// </summary>
        public string RetornaIniciativa(int empresa, int revenda, int cliente, string ativoPassivo = "A", IDbTransaction transaction = null)
        {
            // Creates the parameter module on first use and keeps it in the field for later calls
            // on this instance.
            if (this.cacParametroModulo == null)
                this.cacParametroModulo = new CacParametroModulo();

            // Example: called with "A", the parameter yields "X" and an open active contact
            // exists, so "X" is returned; with no such contact, "A" is returned.
            var iniciativa = ativoPassivo;
            // When the parameter yields an empty string, the caller's initiative is kept as is.
            var iniciativaContatoReceptivo = cacParametroModulo.ObterRegistroCacParametro(empresa, revenda, transaction).IniciativaContatoReceptivo.ToString();

            if (!string.IsNullOrEmpty(iniciativaContatoReceptivo))
            {
                // Any open active contact for this client with one of these origins is enough to
                // switch to the receptive initiative.
                var existeContato = this.DbContext.ObterScalar<long>(@"SELECT CONTATO from CAC_CONTATO
                                                             where EMPRESA = :empresa
                                                               and REVENDA = :revenda
                                                               and CLIENTE = :cliente
                                                               and ORIGEM in ('O', 'R', 'K', 'N', 'M')
                                                               and ATIVO_PASSIVO = 'A'
                                                               and SITUACAO = 'A'",
                                                          new
                                                          {
                                                              empresa = empresa,
                                                              revenda = revenda,
                                                              cliente = cliente
                                                          }, transaction);
                // A zero result means no matching contact was found, so the initiative stays as
                // received.
                if (existeContato > 0)
                    iniciativa = iniciativaContatoReceptivo;
            }

            return iniciativa;
        }

        /// <summary>
        /// Counts contacts by situation for each forwarded-to user, over one origin and period. It
        /// overwrites the period properties of the caller's parameter object in place.
        /// </summary>
        public List<CacContatoSituacaoPorOrigemResult> ObterListaSituacaoPorOrigem(CacContatoSituacaoPorOrigemParametrosModel parametros)
        {
            // Widens the range to whole days so contacts on the first and last day are included.
            parametros.PeriodoInicial = parametros.PeriodoInicial.PrimeiraHora();
            parametros.PeriodoFinal = parametros.PeriodoFinal.UltimaHora();
            // One row per user the contacts were forwarded to. Total counts every situation, so it
            // can exceed Fechado + Aberto + Suspenso.
            const string sql = @"SELECT
                                    DISTINCT
                                    GRU.USUARIO Usuario,
                                    GRU.NOME Nome,
                                    COUNT(CAC.CONTATO) Total,
                                    SUM(
                                        CASE
                                            WHEN CAC.SITUACAO = 'F' THEN 1
                                            ELSE 0
                                        END
                                    ) Fechado,
                                    SUM(
                                        CASE
                                            WHEN CAC.SITUACAO = 'A' THEN 1
                                            ELSE 0
                                        END
                                    ) Aberto,
                                    SUM(
                                        CASE
                                            WHEN CAC.SITUACAO = 'S' THEN 1
                                            ELSE 0
                                        END
                                    ) Suspenso
                                FROM
                                    CAC_CONTATO CAC
                                INNER JOIN GER_USUARIO GRU ON CAC.USUARIO_ENCAMINHADO = GRU.USUARIO
                                WHERE
                                    CAC.EMPRESA = :Empresa
                                    AND CAC.REVENDA = :Revenda
                                    AND CAC.DTA_CONTATO BETWEEN :PeriodoInicial AND :PeriodoFinal
                                    AND CAC.ORIGEM = :Origem
                                GROUP BY GRU.USUARIO, GRU.NOME
                                ORDER BY GRU.USUARIO, GRU.NOME";

            // The inner join with GER_USUARIO leaves out contacts whose USUARIO_ENCAMINHADO has no
            // matching user. Example: a user with 10 contacts, 4 'F', 3 'A' and 1 'S' gets Total
            // 10 while the three sums add to 8.
            var lista = DbContext.ObterLista<CacContatoSituacaoPorOrigemResult>(sql, parametros);

            // An empty result is reported as invalid request parameters instead of returning an
            // empty list.
            if (!lista.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            // Ordered by user code, then name.
            return lista;
        }
        /// <summary>
        /// Unlike the situation report, an empty result comes back as an empty list.
        /// </summary>
        public List<CacContatoVendedorPorOrigemResult> ObterListaVendedorPorOrigem(CacContatoVendedorPorOrigemParametrosModel parametros)
        {
            // Same whole-day widening as the situation report.
            parametros.PeriodoInicial = parametros.PeriodoInicial.PrimeiraHora();
            parametros.PeriodoFinal = parametros.PeriodoFinal.UltimaHora();
            // The providence filter sits in the ON clause, so contacts without that providence are
            // still listed with null providence columns. The client and user tables are joined
            // through the WHERE clause, so those rows must match.
            var sql = @"SELECT
                                    USU.USUARIO Usuario,
                                    USU.NOME NomeUsuario,
                                    CAC.CONTATO Contato,
                                    CLI.NOME Nome,
                                    CAC.DTA_CONTATO DtaContato,
                                    CAC.DDD_1 Ddd1,
                                    CAC.TELEFONE_1 Telefone1,
                                    CAC.SITUACAO Situacao,
                                    MOT.DES_MOTIVO DesMotivo,
                                    PRO.DES_PROVIDENCIA DesProvidencia,
                                    PRO.DTA_PROVIDENCIA DtaProvidencia
                                FROM CAC_CONTATO CAC
                                LEFT OUTER JOIN GER_MOTIVO MOT ON MOT.EMPRESA = CAC.EMPRESA
                                    AND MOT.REVENDA = CAC.REVENDA
                                    AND MOT.MOTIVO = CAC.MOTIVO_NAOATENDIMENTO_LIGACAO
                                LEFT OUTER JOIN CAC_PROVIDENCIA PRO ON PRO.EMPRESA = CAC.EMPRESA
                                    AND PRO.REVENDA = CAC.REVENDA
                                    AND PRO.CONTATO = CAC.CONTATO
                                    AND PRO.PROVIDENCIA = :Providencia,
                                     FAT_CLIENTE CLI,
                                     GER_USUARIO USU
                                WHERE CAC.EMPRESA = :Empresa
                                  AND CAC.REVENDA = :Revenda
                                  AND CAC.USUARIO_ENCAMINHADO = :UsuarioContato
                                  AND CAC.DTA_CONTATO BETWEEN :PeriodoInicial AND :PeriodoFinal
                                  AND CAC.ORIGEM = :Origem
                                  AND CLI.CLIENTE = CAC.CLIENTE
                                  AND USU.USUARIO = CAC.USUARIO_ENCAMINHADO";
            // Rebuilt on every call, so any list the caller set is replaced. With neither flag
            // set, no situation filter is added and every situation is listed.
            parametros.InSituacao = new List<string>();
            // Example: only SituacaoAberta set gives ["A"]; both flags give ["A", "F"] and the
            // filter below becomes IN ('A', 'F').
            if (parametros.SituacaoAberta)
            {
                parametros.InSituacao.Add("A");
            }

            if (parametros.SituacaoFechada)
            {
                parametros.InSituacao.Add("F");
            }

            if (parametros.InSituacao.Any())
            {
                // Dapper expands the list into one bound value per item.
                sql += " AND CAC.SITUACAO IN :InSituacao";
            }

            // Also mutates the caller's period and InSituacao properties, which stay changed after
            // the call.
            return DbContext.ObterLista<CacContatoVendedorPorOrigemResult>(sql, parametros);
        }

        /// <summary>
        /// Locks or unlocks one contact. Locking stamps the current local time and the user, and
        /// unlocking writes null to both columns.
        /// </summary>
        public void AtualizarBloqueioContato(int empresa, int revenda, int contato, int usuario, bool bloquear, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE CAC_CONTATO
                                SET DTA_BLOQUEIO_CONTATO = :DtaBloqueioContato,
                                    USU_BLOQUEIO_CONTATO = :UsuBloqueioContato
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND CONTATO = :Contato";

            // Example: bloquear false with usuario 12 still stores null, because the user only
            // matters when locking.
            DbContext.ExecuteCommand(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                DtaBloqueioContato = bloquear ? DateTime.Now : (DateTime?)null,
                UsuBloqueioContato = bloquear ? usuario : (int?)null
            }, transaction);
        }

        /// <summary>
        /// Replaces the chassis of one contact. This method and ObterCampo take the contact number
        /// as int, where most others take long.
        /// </summary>
        public void AtualizarCacContatoChassi(int empresa, int revenda, int contato, string chassi, IDbTransaction transaction = null)
        {
            const string sql = @"UPDATE CAC_CONTATO
                                SET CHASSI = :Chassi
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda
                                  AND CONTATO = :Contato";
            DbContext.ExecuteCommand(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Chassi = chassi
            }, transaction);
        }

        /// <summary>
        /// Reads one named column of a single contact, converted to T.
        /// </summary>
        public T ObterCampo<T>(int empresa, int revenda, int contato, string field, IDbTransaction transaction = null)
        {
            // The field name is concatenated into the SQL rather than bound. Only letters, digits
            // and underscore get through, so it cannot add SQL of its own.
            if (field != null && !Regex.IsMatch(field, "^[A-Za-z0-9_]*$"))
                throw new ArgumentException("Campo inválido.", nameof(field));

            // The name is upper-cased before use. Example: ObterCampo<string>(1, 2, 3, "chassi")
            // selects CHASSI for contact 3 of company 1, dealer 2.
            var sql = @"   SELECT
                                        " + field.ToUpper() + @"
                                    FROM
                                        CAC_CONTATO
                                    WHERE
                                        EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND CONTATO = :Contato";
            // The key values are bound as parameters; only the column name is part of the SQL
            // text.
            return DbContext.ObterScalar<T>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato
            }, transaction);
        }

        /// <summary>
        /// Marks the contact's sale as lost, records the chosen reason id and copies its
        /// description, and resets ENVIO_VENDA_PERD_RENNOTIA to 'N'.
        /// </summary>
        public string AtualizarVendaPerdidaRennotia(CancelarPropostaRequest filtros)
        {
            // The reason name is looked up by the same id. If the id has no row in
            // RENNOTIA_MOT_VENDA_PERDIDA, the subquery writes null to NOME_MOT_VENDA_PERDIDA.
            const string sql = @"UPDATE CAC_CONTATO
                           SET VENDA_PERDIDA = 'S'
                           , ENVIO_VENDA_PERD_RENNOTIA = 'N'
                           , ID_MOT_VENDA_PERDIDA = :MotivoVendaPerdidaRennotia
                           , NOME_MOT_VENDA_PERDIDA = (
                               SELECT MVP.DESCRICAO
                               FROM RENNOTIA_MOT_VENDA_PERDIDA MVP
                               WHERE MVP.ID_MOT_VENDA_PERDIDA = :MotivoVendaPerdidaRennotia
                           )
                           WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CONTATO = :Contato ";

            // The affected row count decides the message. A contact key that matches nothing
            // reports that nothing was saved.
            if (DbContext.Execute(sql, filtros) > 0)
            {
                // At least one contact row was updated.
                return "Registro gravado com sucesso.";
            }

            return "Nenhum registro foi gravado.";
        }
        /// <summary>
        /// Stamps the transfer-request date on one contact. The date is non-nullable, so this
        /// method always writes a value and cannot clear it.
        /// </summary>
        public void AtualizaDataPedidoTransferenciaContato(int empresa, int revenda, long contato, DateTime dataPedidoTransferencia, IDbTransaction transaction = null)
        {
            const string sql = @" UPDATE CAC_CONTATO SET DTA_PEDIDO_TRANSF = :dataPedidoTransferencia
                          WHERE EMPRESA = :empresa
                          AND REVENDA = :revenda
                          AND CONTATO = :contato ";
            // Forwards the optional transaction so the stamp commits with the caller's other
            // changes.
            base.DbContext.Execute(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                dataPedidoTransferencia = dataPedidoTransferencia
            }, transaction);
        }
        /// <summary>
        /// Carries lead data: company, dealer, lead id, comment, and the insertion and DMS
        /// inclusion dates.
        /// </summary>
        private class DadosLeadModel
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int LeadId { get; set; }
            public string Comentario { get; set; }
            public DateTime? DataInsercao { get; set; }
            public DateTime? DataInclusaoDms { get; set; }
        }
    }
}
