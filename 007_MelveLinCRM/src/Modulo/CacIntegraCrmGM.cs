/*
 * Decides whether lead integration applies to a contact of an empresa/revenda pair, and records
 * lead update rows in GMC_LEADS_ATUALIZACOES. VerificaIntegracao gates the work on three checks: a
 * project check for the marca, a parameter flag, and an existing LEAD_ID for the contact.
 * FazIntegracao then finds the lead, makes sure an opening row exists, takes the next sequence
 * number, and inserts one update row. That row's extra columns and values come from two parallel
 * switches keyed by metodo and opcao. The static FazIntegracao reaches the instance insert
 * methods, which use DbContext, through the shared cacIntegraCrmGM instance.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MelveLin.CRM.Modulo
{
    public class CacIntegraCrmGM : BaseModulo
    {
        
        /// <summary>
        /// Built once and shared by every VerificaIntegracao call; it receives a null db context
        /// through the cast.
        /// </summary>
        private static GerProjetosModulo gerProjetosModulo = new GerProjetosModulo((IMelveLinDbContext)null);
        /// <summary>
        /// Single shared instance that lets the static FazIntegracao call the instance methods
        /// GravaAberturaLead and GravaLeadAtualizacao, which need the inherited DbContext.
        /// </summary>
        public static readonly CacIntegraCrmGM cacIntegraCrmGM = new CacIntegraCrmGM();

        /// <summary>
        /// SQL value fragment with its own leading comma, so it can be appended straight after the
        /// previous value in an INSERT value list.
        /// </summary>
        private const string N = ", 'N'";
        /// <summary>
        /// Returns true only when all checks pass, run in order and stopping at the first failure.
        /// A null contato skips the lead lookup, so only the project and parameter checks apply.
        /// </summary>
        public static bool VerificaIntegracao(int empresa, int revenda, long? contato = null)
        {
            var marca = new GerRevendaModulo().ObterMarca(empresa, revenda);

            if (!gerProjetosModulo.ValidaGerProjeto(new GerProjetosModel { Projeto = "P085", Marca = marca }))
            {
                return false;
            }

            if (!ParametroUtilizaIntegracao(empresa, revenda)) { return false; }
            // The cast cannot fail here because the null case was already excluded; a missing or
            // empty LEAD_ID means the contact has no lead to update.
            if (contato != null && string.IsNullOrEmpty(AchaLeadIdEmGmcLeadsContato(empresa, revenda, (long)contato))) { return false; }

            return true;
        }

        public static bool ParametroUtilizaIntegracao(int empresa, int revenda)
        {
            var sql = $@"SELECT
                        UTILIZA_INTEGRACAO_CRM
                    FROM GMC_PARAMETRO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}";
            // Only the exact value "S" enables integration; any other value, including no value,
            // gives false.
            return Conexao.GetInstance().GetScalar<String>(sql) == "S";
        }

        private static string AchaLeadIdEmGmcLeadsContato(int empresa, int revenda, long contato)
        {
            var sql = $@"SELECT
                        LEAD_ID
                    FROM GMC_LEADS_CONTATO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND CONTATO = {contato}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        /// <summary>
        /// Maps a local GER_MOTIVO code to the CODIGO_LEAD_GM stored for it on the same
        /// empresa/revenda.
        /// </summary>
        public int BuscaMotivoGM(int empresa, int revenda, int motivo)
        {
			var sql = $@"SELECT
                        CODIGO_LEAD_GM
                    FROM GER_MOTIVO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND MOTIVO = {motivo}";
			return DbContext.ObterScalar<int>(sql);
        }

        private void GravaAberturaLead(int empresa, int revenda, string leadId)
        {
            // Counts this lead's rows whose METODO is '0'; only when the count is zero is an
            // opening row written below.
            var contadorRegistrosMetodo0 = DbContext.ObterScalar<int>($@"SELECT
                        COUNT(EMPRESA)as TOTAL FROM GMC_LEADS_ATUALIZACOES
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND LEAD_ID = '{leadId?.Replace("'", "''")}'
                        AND METODO = '0'");
            if (contadorRegistrosMetodo0 == 0)
            {
                var sequenceId = AchaBrirazoSequenciaEmGmcLeadsAtualizacoes(empresa, revenda, leadId);
                try
                {
                    // The opening row uses metodo 10, which the switches turn into the columns
                    // ENVIADO and CLOSE_OPTY with the values 'N', 'N'. The opcao, motivo,
                    // veiculoNovo and fecha values set here have no effect for that metodo.
                    cacIntegraCrmGM.GravaLeadAtualizacao(new CacLeadAtualizacaoGM
                    {
                        empresa = empresa,
                        revenda = revenda,
                        leadId = leadId,
                        sequenceId = sequenceId,
                        metodo = 10,
                        opcao = false,
                        motivo = 0,
                        veiculoNovo = false,
                        fecha = false
                    });
                }
                catch (Exception ex)
                {
                    // Only the inner exception's message is carried into the new exception; the
                    // inner exception object itself is not attached.
                    throw new BeltaroException("Erro ao gravar abertura de Lead GM", ex.Message,
                        new StackTrace(true), null, "");
                }
            }
        }

        /// <summary>
        /// Call order matters: lead id first, then the opening row, then the sequence. Example:
        /// with no rows for the lead, the opening row gets SEQUENCIA 1 and this update gets 2.
        /// </summary>
        public static void FazIntegracao(CacFazIntegracaoGM integracaoGM)
        {
            var leadId = AchaLeadIdEmGmcLeadsContato(integracaoGM.empresa, integracaoGM.revenda, (long)integracaoGM.contato);
            cacIntegraCrmGM.GravaAberturaLead(integracaoGM.empresa, integracaoGM.revenda, leadId);
            // Read after GravaAberturaLead so that the number accounts for an opening row that was
            // just inserted.
            var sequenceId = AchaBrirazoSequenciaEmGmcLeadsAtualizacoes(integracaoGM.empresa, integracaoGM.revenda, leadId);
            try
            {
                cacIntegraCrmGM.GravaLeadAtualizacao(new CacLeadAtualizacaoGM
                {
                    empresa = integracaoGM.empresa,
                    revenda = integracaoGM.revenda,
                    leadId = leadId,
                    sequenceId = sequenceId,
                    metodo = integracaoGM.metodo,
                    opcao = integracaoGM.opcao,
                    motivo = integracaoGM.motivoGM,
                    veiculoNovo = integracaoGM.veiculoNovo,
                    fecha = integracaoGM.fecha
                });
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gravar atualização de Lead GM", ex.Message, 
                    new StackTrace(true), null, "");
            }
        }

        /// <summary>
        /// Next sequence is the highest SEQUENCIA plus one, or 1 when the lead has no rows; rows 1,
        /// 2, 3 give 4. Single quotes in leadId are doubled before it is embedded in the SQL.
        /// </summary>
        private static int AchaBrirazoSequenciaEmGmcLeadsAtualizacoes(int empresa, int revenda, string leadId)
        {
            var sql = $@"SELECT
                            COALESCE(MAX(SEQUENCIA), 0) + 1
                        FROM GMC_LEADS_ATUALIZACOES
                        WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND LEAD_ID = '{leadId?.Replace("'", "''")}'";
            return Conexao.GetInstance().GetScalar<int>(sql);
        }

        /// <summary>
        /// The column suffix and the value suffix are built from the same metodo and opcao, so each
        /// column added in ListaCamposSqlGravaLeadAtualizacao must be matched by exactly one value
        /// in ListaDadosSqlGravaLeadAtualizacao. An unknown metodo inserts only the five base
        /// columns.
        /// </summary>
        private void GravaLeadAtualizacao(CacLeadAtualizacaoGM cacLeadAtualizacao)
        {
            var camposLeadAtualizacao = ListaCamposSqlGravaLeadAtualizacao(
                cacLeadAtualizacao.metodo,
                cacLeadAtualizacao.opcao);
            var dadosLeadAtualizacao = ListaDadosSqlGravaLeadAtualizacao(
                cacLeadAtualizacao.metodo,
                cacLeadAtualizacao.opcao,
                cacLeadAtualizacao.motivo,
                cacLeadAtualizacao.veiculoNovo,
                cacLeadAtualizacao.fecha);
            var sql = $@"INSERT INTO GMC_LEADS_ATUALIZACOES
                        ( EMPRESA, REVENDA, LEAD_ID, 
                            SEQUENCIA, METODO {camposLeadAtualizacao} )
                        VALUES 
                        ( {cacLeadAtualizacao.empresa}, {cacLeadAtualizacao.revenda}, '{cacLeadAtualizacao.leadId?.Replace("'", "''")}', {cacLeadAtualizacao.sequenceId},
                            {cacLeadAtualizacao.metodo} {dadosLeadAtualizacao}) ";
            DbContext.Execute(sql, null, null, true, false);
        }

        /// <summary>
        /// Returns the extra column names for a metodo, each preceded by a comma. An unknown metodo
        /// returns an empty string.
        /// </summary>
        private static String ListaCamposSqlGravaLeadAtualizacao(int metodo, bool opcao)
        {
            string listaCampos = "";
            switch (metodo)
            {
                case 1: { listaCampos = ", PURCHASE_MADE"; break; }
                case 2: { listaCampos = ", APPOINTMENT_BOOKED"; break; }
                // Example: opcao true gives ", CAR_BOUGHT, USED_CAR", and opcao false gives ",
                // CAR_BOUGHT, REASON_NO_PURCHASE".
                case 3:
                    {
                        listaCampos = ", CAR_BOUGHT";
                        if (opcao) { listaCampos += ", USED_CAR"; }
                        else { listaCampos += ", REASON_NO_PURCHASE"; }
                        break;
                    }
                case 4:
                    {
                        listaCampos = ", LEAD_CONTACTED";
                        if (!opcao) { listaCampos += ", REASON_NO_CONTACT"; }
                        break;
                    }
                case 5: { listaCampos = ", OFFER_MADE"; break; }
                // Unlike metodo 4, the reason column is added only when opcao is false.
                case 6:
                    {
                        listaCampos = ", PURCHASE_MADE";
                        if (!opcao) { listaCampos += ", REASON_NO_PURCHASE"; }
                        break;
                    }
                case 7: { listaCampos = ", QUOTE_PROVIDED"; break; }
                case 8: { listaCampos = ", TEST_DRIVE_TAKEN"; break; }
                case 9: { listaCampos = ", CLOSE_OPTY"; break; }
                // Metodo 10 is the one GravaAberturaLead writes for the opening row.
                case 10: { listaCampos = ", ENVIADO, CLOSE_OPTY"; break; }
                case 11: { listaCampos = ", CLOSE_OPTY"; break; }
                default: break;
            };
            return listaCampos;
        }

        /// <summary>
        /// Turns a flag into the ", 'S'" or ", 'N'" value fragment.
        /// </summary>
        private static String BuildOpcaoComando(bool opcao) => opcao ? ", 'S'" : N;

        /// <summary>
        /// Produces the value list that matches ListaCamposSqlGravaLeadAtualizacao case by case, in
        /// the same column order.
        /// </summary>
        private static String ListaDadosSqlGravaLeadAtualizacao(int metodo, bool opcao, int motivo,
            bool veiculoNovo, bool fecha)
        {
            string listaCampos = "";
            switch (metodo)
            {
                case 1:
                case 2:
                case 5:
                case 7:
                case 8:
                    { listaCampos = BuildOpcaoComando(opcao); break; }

                case 3:
                    {
                        listaCampos = BuildOpcaoComando(opcao);
                        // For a true opcao, USED_CAR is the inverse of veiculoNovo: a new vehicle
                        // writes 'N' and a used one writes 'S'. Example result: ", 'S', 'N'".
                        if (opcao) { listaCampos += veiculoNovo ? N : ", 'S'"; }
                        else { listaCampos += ", " + motivo; }
                        break;
                    }

                case 4:
                    {
                        listaCampos = BuildOpcaoComando(opcao);
                        if (!opcao) { listaCampos += ", " + motivo; }
                        break;
                    }

                case 6:
                    {
                        // Opcao true writes 'N' to PURCHASE_MADE; opcao false writes 'U' followed
                        // by the motive for REASON_NO_PURCHASE.
                        listaCampos = opcao ? N : ", 'U'";
                        if (!opcao) { listaCampos += ", " + motivo; }
                        break;
                    }

                // These metodos take the fecha flag rather than opcao for CLOSE_OPTY.
                case 9:
                case 11:
                    { listaCampos = fecha ? ", 'S'" : N; break; }

                // Two fixed values for the ENVIADO and CLOSE_OPTY columns of metodo 10.
                case 10:
                    { listaCampos = ", 'N', 'N'"; break; }

                default: break;
            };
            return listaCampos;
        }

        /// <summary>
        /// Returns true only when the PRETENDIDO_NU read for the contact equals "N". The limit
        /// fragment from limitarBuscaSQL(1) goes right after SELECT on SQL Server and into the
        /// WHERE clause on Oracle; on other databases no limit is added.
        /// </summary>
        public bool CrmGmNovoUsado(int empresa, int revenda, long contato)
        {
            string limitaQuantidadeLinhas = "";
            limitaQuantidadeLinhas = new GerFabricasModulo().limitarBuscaSQL(1);

            return DbContext.Obter<string>($@"{(DbContext.IsSqlServer() ? "SELECT " + limitaQuantidadeLinhas: "SELECT ")} 
                            PRETENDIDO_NU 
                            FROM CAC_INTERESSE
                            WHERE {(DbContext.IsOracle() ? limitaQuantidadeLinhas + " and " : "")}EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND CONTATO = {contato}")  == "N";
        }

        /// <summary>
        /// When tipoMotivo is "RFNC", lists every GMC_LEADS_MOTIVO row of that type. Otherwise it
        /// lists the pair's GER_MOTIVO rows that map to a lead motive of that type. Both queries
        /// bind their values as named parameters.
        /// </summary>
        public List<MotivosIntegracaoCrmGmModel> DropDownMotivosIntegracaoCrmGm(int empresa, int revenda, string tipoMotivo)
        {
            string sql = "";
            if (tipoMotivo == "RFNC")
            {
                sql = @"SELECT 
                                                                                        GLM.COD_MOTIVO_LEAD  as CodigoMotivo,
                                                                                        GLM.DES_MOTIVO_LEAD  as DescricaoMotivo,
                                                                                        GLM.TIPO_MOTIVO_LEAD as TipoMotivo
                                                                                    FROM GMC_LEADS_MOTIVO GLM 
                                                                                    WHERE  
                                                                                        GLM.TIPO_MOTIVO_LEAD = :tipoMotivo
                                                                                    ORDER BY 
                                                                                        GLM.COD_MOTIVO_LEAD ";

                return DbContext.ObterLista<MotivosIntegracaoCrmGmModel>(sql, new
                {
                    tipoMotivo = tipoMotivo
                });
            }
            else
            {
                // Only motives linked through CODIGO_LEAD_GM to a lead motive of the requested
                // type are returned, ordered by the local motive code.
                sql = @"SELECT 
                                                                                         GM.MOTIVO as CodigoMotivo,
                                                                                         GM.DES_MOTIVO as DescricaoMotivo,
                                                                                         GLM.TIPO_MOTIVO_LEAD as TipoMotivo
                                                                                     FROM 
                                                                                        GER_MOTIVO GM
                                                                                     INNER JOIN GMC_LEADS_MOTIVO GLM on (GLM.COD_MOTIVO_LEAD = GM.CODIGO_LEAD_GM 
                                                                                                                    and GLM.TIPO_MOTIVO_LEAD = :tipoMotivo )
                                                                                     WHERE 
                                                                                        coalesce(GM.INATIVO_CONSULTAS, 'N ') = 'N'
                                                                                        and GM.EMPRESA = :empresa
                                                                                        and GM.REVENDA = :revenda
                                                                        ORDER BY GM.MOTIVO ";

                return DbContext.ObterLista<MotivosIntegracaoCrmGmModel>(sql, new
                {
                    tipoMotivo = tipoMotivo,
                    empresa = empresa,
                    revenda = revenda
                });
            }


        }
    }
}
