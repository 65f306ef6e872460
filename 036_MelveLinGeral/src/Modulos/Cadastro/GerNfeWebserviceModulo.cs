/*
 * Reads and maintains the GER_NFE_WEBSERVICE table, one row per WS_UF key holding paired PRO_ and
 * HOM_ endpoint columns plus version and sync settings. Get, Delete and Put share the column list
 * from GetSelectString, whose aliases are the same names the insert and update parameters use, so
 * rows read back map onto the models the writes take. Every write runs its SQL first and then
 * records a change-log entry through the shared FuncoesGerais instance; Delete and Put read the
 * existing row before writing so the log can hold its prior content. Two query methods find the
 * webservice row a revenda points to and join it with revenda, state and empresa settings.
 */
namespace MelveLin.Geral.Modulos.Cadastro
{
    using System.Linq;

    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Requests.Configuracao.Cadastro;
    using MelveLin.Infra.Modulos;

    public class GerNfeWebserviceModulo : BaseModulo
    {
        /// <summary>
        /// One helper instance per module, used only by Post, Delete and Put to write the change
        /// log after each SQL statement.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new ();

        /// <summary>
        /// Appends the ordering to the shared select; its leading space keeps it apart from the
        /// table name, which already ends in a space.
        /// </summary>
        public MntWebServicesModels[] Get()
        {
            return DbContext.ObterLista<MntWebServicesModels>(GetSelectString() + " order by WS_UF").ToArray();
        }

        /// <summary>
        /// Returns true only when the scalar read equals 1, which the query yields for a matching
        /// WS_UF; any other result gives false.
        /// </summary>
        public bool VerificaBanco(string wsUf)
        {
            return DbContext.ObterScalar<int>("select 1 from GER_NFE_WEBSERVICE where WS_UF = :wsUf", new { wsUf}) == 1;
        }

        /// <summary>
        /// Inserts a new row; each named parameter matches a property name of the model, e.g.
        /// :Pro_NfeRecepcao and the Pro_NfeRecepcao alias in GetSelectString, so a renamed property
        /// must be renamed here too.
        /// </summary>
        public void Post(MntWebServicesModels webServices)
        {
            string strSql = @"insert into GER_NFE_WEBSERVICE (WS_UF, DESCRICAO, ATIVO, OPERACAO, VERSAO, TIPO_SINCRONIA, TIPO_AUTORIZADO, PRO_NFERECEPCAO, PRO_NFERETRECEPCAO, PRO_NFECANCELAMENTO, PRO_NFEINUTILIZACAO,
                            PRO_NFECONSULTAPROTOCOLO, PRO_NFESTATUSSERVICO, HOM_NFERECEPCAO, HOM_NFERETRECEPCAO, HOM_NFECANCELAMENTO, HOM_NFEINUTILIZACAO, HOM_NFECONSULTAPROTOCOLO, HOM_NFESTATUSSERVICO,
                            VERIFICACAO_ATIVA, DES_CONTINGENCIA, PRO_NFEEVENTO, HOM_NFEEVENTO, PRO_CARTA_CORRECAO, HOM_CARTA_CORRECAO, PRO_NFECONSCADASTRO, HOM_NFECONSCADASTRO, PRO_MANIFESTO_DEST, HOM_MANIFESTO_DEST, PRO_DISTRIBUICAO_NFE, HOM_DISTRIBUICAO_NFE,
                            PRO_ORGAO_CANCEL, HOM_ORGAO_CANCEL, PRO_ORGAO_EVENTO, HOM_ORGAO_EVENTO, PRO_ORGAO_CCORRECAO, HOM_ORGAO_CCORRECAO, PRO_ORGAO_MANDEST, HOM_ORGAO_MANDEST, PRO_ORGAO_DISTNFE, HOM_ORGAO_DISTNFE, HOM_DISTRIBUICAO_CTE, PRO_DISTRIBUICAO_CTE) 
                        values (:WsUf, :Descricao, :Ativo, :Operacao, :Versao, :Tipo_Sincronia, :Tipo_Autorizado, :Pro_NfeRecepcao, :Pro_NfeRetrecepcao, :Pro_NfeCancelamento, :Pro_NfeInutilizacao, :Pro_NfeConsultaProtocolo,
                            :Pro_NfeStatusServico, :Hom_NfeRecepcao, :Hom_NfeRetrecepcao, :Hom_NfeCancelamento, :Hom_NfeInutilizacao, :Hom_NfeConsultaProtocolo, :Hom_NfeStatusServico, :Verificacao_Ativa,
                            :Des_Contingencia, :Pro_NfeEvento, :Hom_NfeEvento, :Pro_Carta_Correcao, :Hom_Carta_Correcao, :Pro_NfeConsCadastro, :Hom_NfeConsCadastro, :Pro_Manifesto_Dest, :Hom_Manifesto_Dest,
                            :Pro_Distribuicao_Nfe, :Hom_Distribuicao_Nfe, :Pro_Orgao_Cancel, :Hom_Orgao_Cancel, :Pro_Orgao_Evento, :Hom_Orgao_Evento, :Pro_Orgao_Ccorrecao, :Hom_Orgao_Ccorrecao, :Pro_Orgao_Mandest, :Hom_Orgao_Mandest, :Pro_Orgao_Distnfe, :Hom_Orgao_Distnfe, :Hom_Distribuicao_Cte, :Pro_Distribuicao_Cte)";

            DbContext.Execute(strSql, webServices);

            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "GER_NFE_WEBSERVICE", webServices.WsUf, webServices, webServices);
        }

        /// <summary>
        /// Removes the row for one WS_UF and logs what it held.
        /// </summary>
        public void Delete(string wsUf)
        {
            // Must run before the delete: read afterwards, the row would be gone and the log would
            // get no content.
            var requestAntes = DbContext.Obter<MntWebServicesModels>(GetSelectString() + " where WS_UF = :wsUf", new { wsUf });

            string strSql = @"delete from GER_NFE_WEBSERVICE where WS_UF = :wsUf";

            DbContext.Execute(strSql, new { wsUf });

            // The row read before the delete fills both object slots, as no later state exists.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "GER_NFE_WEBSERVICE", wsUf, requestAntes, requestAntes);
        }

        /// <summary>
        /// Updates the row found by Alterado_WsUf and sets WS_UF from WsUf, so one call can also
        /// move a row to a new key, e.g. Alterado_WsUf "X" with WsUf "Y" rewrites row X and leaves
        /// it under key Y.
        /// </summary>
        public void Put(MntWebServicesRequest webServices)
        {
            // Reads the current row before the update so the log gets the prior values; only the
            // :Alterado_WsUf parameter of the request is used by this query, and after a key
            // change a read made later by that key would find nothing.
            var modelo =  DbContext.Obter<MntWebServicesModels>(GetSelectString() + " where WS_UF = :Alterado_WsUf",  webServices);

            string strSql = @"update GER_NFE_WEBSERVICE set 
                                WS_UF                    = :WsUf,
                                DESCRICAO                = :Descricao,
                                PRO_NFERECEPCAO          = :Pro_NfeRecepcao,
                                PRO_NFERETRECEPCAO       = :Pro_NfeRetrecepcao,
                                PRO_NFECANCELAMENTO      = :Pro_NfeCancelamento,
                                PRO_NFEINUTILIZACAO      = :Pro_NfeInutilizacao,
                                PRO_NFECONSULTAPROTOCOLO = :Pro_NfeConsultaProtocolo,
                                PRO_NFESTATUSSERVICO     = :Pro_NfeStatusServico,
                                HOM_NFERECEPCAO          = :Hom_NfeRecepcao,
                                HOM_NFERETRECEPCAO       = :Hom_NfeRetrecepcao,
                                HOM_NFECANCELAMENTO      = :Hom_NfeCancelamento,
                                HOM_NFEINUTILIZACAO      = :Hom_NfeInutilizacao,
                                HOM_NFECONSULTAPROTOCOLO = :Hom_NfeConsultaProtocolo,
                                HOM_NFESTATUSSERVICO     = :Hom_NfeStatusServico,
                                ATIVO                    = :Ativo,
                                OPERACAO                 = :Operacao,
                                VERSAO                   = :Versao,
                                VERIFICACAO_ATIVA        = :Verificacao_Ativa,
                                DES_CONTINGENCIA         = :Des_Contingencia,
                                PRO_NFEEVENTO            = :Pro_NfeEvento,
                                HOM_NFEEVENTO            = :Hom_NfeEvento,
                                PRO_CARTA_CORRECAO       = :Pro_Carta_Correcao,
                                HOM_CARTA_CORRECAO       = :Hom_Carta_Correcao,
                                PRO_NFECONSCADASTRO      = :Pro_NfeConsCadastro,
                                HOM_NFECONSCADASTRO      = :Hom_NfeConsCadastro,
                                TIPO_SINCRONIA           = :Tipo_Sincronia,
                                PRO_MANIFESTO_DEST       = :Pro_Manifesto_Dest,
                                HOM_MANIFESTO_DEST       = :Hom_Manifesto_Dest,
                                PRO_DISTRIBUICAO_NFE     = :Pro_Distribuicao_Nfe,
                                HOM_DISTRIBUICAO_NFE     = :Hom_Distribuicao_Nfe,
                                TIPO_AUTORIZADO          = :Tipo_Autorizado,
                                PRO_ORGAO_CANCEL         = :Pro_Orgao_Cancel,
                                HOM_ORGAO_CANCEL         = :Hom_Orgao_Cancel,
                                PRO_ORGAO_EVENTO         = :Pro_Orgao_Evento,
                                HOM_ORGAO_EVENTO         = :Hom_Orgao_Evento,
                                PRO_ORGAO_CCORRECAO      = :Pro_Orgao_Ccorrecao,
                                HOM_ORGAO_CCORRECAO      = :Hom_Orgao_Ccorrecao,
                                PRO_ORGAO_MANDEST        = :Pro_Orgao_Mandest,
                                HOM_ORGAO_MANDEST        = :Hom_Orgao_Mandest,
                                PRO_ORGAO_DISTNFE        = :Pro_Orgao_Distnfe,
                                HOM_ORGAO_DISTNFE        = :Hom_Orgao_Distnfe,
                                HOM_DISTRIBUICAO_CTE     = :Hom_Distribuicao_Cte,
                                PRO_DISTRIBUICAO_CTE     = :Pro_Distribuicao_Cte
                                where WS_UF = :Alterado_WsUf";

            // Every column in the SET list is overwritten, so a request with an unset property
            // writes that empty value into the row.
            DbContext.Execute(strSql, webServices);

            // The log key is the new WsUf, with the row read before the update and the request as
            // the two objects.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "GER_NFE_WEBSERVICE", webServices.WsUf, modelo, webServices);
        }

        /// <summary>
        /// Column list shared by Get, Delete and Put, with each column aliased to a model property
        /// name; it ends at the table name with no WHERE or ORDER BY, so callers append their own
        /// clause starting with a space. A new column must be added here, in the insert and in the
        /// update to round-trip.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                                WS_UF                    as WsUf,
                                DESCRICAO                as Descricao,
                                PRO_NFERECEPCAO          as Pro_NfeRecepcao,
                                PRO_NFERETRECEPCAO       as Pro_NfeRetrecepcao,
                                PRO_NFECANCELAMENTO      as Pro_NfeCancelamento,
                                PRO_NFEINUTILIZACAO      as Pro_NfeInutilizacao,
                                PRO_NFECONSULTAPROTOCOLO as Pro_NfeConsultaProtocolo,
                                PRO_NFESTATUSSERVICO     as Pro_NfeStatusServico,
                                HOM_NFERECEPCAO          as Hom_NfeRecepcao,
                                HOM_NFERETRECEPCAO       as Hom_NfeRetrecepcao,
                                HOM_NFECANCELAMENTO      as Hom_NfeCancelamento,
                                HOM_NFEINUTILIZACAO      as Hom_NfeInutilizacao,
                                HOM_NFECONSULTAPROTOCOLO as Hom_NfeConsultaProtocolo,
                                HOM_NFESTATUSSERVICO     as Hom_NfeStatusServico,
                                ATIVO                    as Ativo,
                                OPERACAO                 as Operacao,
                                VERSAO                   as Versao,
                                VERIFICACAO_ATIVA        as Verificacao_Ativa,
                                DES_CONTINGENCIA         as Des_Contingencia,
                                PRO_NFEEVENTO            as Pro_NfeEvento,
                                HOM_NFEEVENTO            as Hom_NfeEvento,
                                PRO_CARTA_CORRECAO       as Pro_Carta_Correcao,
                                HOM_CARTA_CORRECAO       as Hom_Carta_Correcao,
                                PRO_NFECONSCADASTRO      as Pro_NfeConsCadastro,
                                HOM_NFECONSCADASTRO      as Hom_NfeConsCadastro,
                                TIPO_SINCRONIA           as Tipo_Sincronia,
                                PRO_MANIFESTO_DEST       as Pro_Manifesto_Dest,
                                HOM_MANIFESTO_DEST       as Hom_Manifesto_Dest,
                                PRO_DISTRIBUICAO_NFE     as Pro_Distribuicao_Nfe,
                                HOM_DISTRIBUICAO_NFE     as Hom_Distribuicao_Nfe,
                                TIPO_AUTORIZADO          as Tipo_Autorizado,
                                PRO_ORGAO_CANCEL         as Pro_Orgao_Cancel,
                                HOM_ORGAO_CANCEL         as Hom_Orgao_Cancel,
                                PRO_ORGAO_EVENTO         as Pro_Orgao_Evento,
                                HOM_ORGAO_EVENTO         as Hom_Orgao_Evento,
                                PRO_ORGAO_CCORRECAO      as Pro_Orgao_Ccorrecao,
                                HOM_ORGAO_CCORRECAO      as Hom_Orgao_Ccorrecao,
                                PRO_ORGAO_MANDEST        as Pro_Orgao_Mandest,
                                HOM_ORGAO_MANDEST        as Hom_Orgao_Mandest,
                                PRO_ORGAO_DISTNFE        as Pro_Orgao_Distnfe,
                                HOM_ORGAO_DISTNFE        as Hom_Orgao_Distnfe,
                                HOM_DISTRIBUICAO_CTE     as Hom_Distribuicao_Cte,
                                PRO_DISTRIBUICAO_CTE     as Pro_Distribuicao_Cte
                            from GER_NFE_WEBSERVICE ";
        }

        /// <summary>
        /// Returns the NFe settings of one empresa and revenda merged with the webservice row
        /// chosen by the revenda's NFE_UF_NORMAL column.
        /// </summary>
        public ConsultaParametrosNfeModel ConsultaParametrosNfe(int empresa, int revenda)
        {
            // Old-style comma joins: the state comes from REV.UF, the webservice row from
            // NFE_UF_NORMAL and the empresa from REV.EMPRESA, so the query gives no row when any
            // of these has no match. Aliases here differ from GetSelectString, e.g. ProNferecepcao
            // instead of Pro_NfeRecepcao, because they target a different model; the ORGAO and CTE
            // columns are not selected.
            var strSql =
                @"select 
						REV.TIPO_UTILIZACAO_NFE TipoUtilizacaoNfe, 
                        REV.WS_INTEGRACAO_NFE WsIntegracaoNfe, 
                        REV.PATH_SCHEMA_NFE PathSchemaNfe, 
                        REV.WS_RECEPCAO_DPEC_HOM WsRecepcaoDpecHom, 
                        REV.WS_RECEPCAO_DPEC_PRO WsRecepcaoDpecPro, 
                        REV.NFE_AMBIENTE NfeAmbiente, 
                        REV.PATH_CERTIFICADO PathCertificado, 
                        REV.PASSWORD_CERTIFICADO PasswordCertificado, 
                        EST.COD_UF CodUf, 
                        REV.NFE_CERTIFICADO NfeCertificado, 
                        REV.NFE_UF_NORMAL NfeUfNormal, 
                        REV.PASTA_NFE_EMITIDA PastaNfeEmitida, 
                        WEB.PRO_NFERECEPCAO ProNferecepcao, 
                        WEB.PRO_NFERETRECEPCAO ProNferetrecepcao, 
                        WEB.PRO_NFECANCELAMENTO ProNfecancelamento, 
                        WEB.PRO_NFEINUTILIZACAO ProNfeinutilizacao, 
                        WEB.PRO_NFECONSULTAPROTOCOLO ProNfeconsultaprotocolo, 
                        WEB.PRO_NFESTATUSSERVICO ProNfestatusservico, 
                        WEB.PRO_NFEEVENTO ProNfeevento, 
                        WEB.PRO_CARTA_CORRECAO ProCartaCorrecao, 
                        WEB.PRO_MANIFESTO_DEST ProManifestoDest, 
                        WEB.PRO_DISTRIBUICAO_NFE ProDistribuicaoNfe, 
                        WEB.HOM_NFERECEPCAO HomNferecepcao, 
                        WEB.HOM_NFERETRECEPCAO HomNferetrecepcao, 
                        WEB.HOM_NFECANCELAMENTO HomNfecancelamento, 
                        WEB.HOM_NFEINUTILIZACAO HomNfeinutilizacao, 
                        WEB.HOM_NFECONSULTAPROTOCOLO HomNfeconsultaprotocolo, 
                        WEB.HOM_NFESTATUSSERVICO HomNfestatusservico, 
                        WEB.HOM_NFEEVENTO HomNfeevento, 
                        WEB.HOM_CARTA_CORRECAO HomCartaCorrecao, 
                        WEB.HOM_MANIFESTO_DEST HomManifestoDest, 
                        WEB.HOM_DISTRIBUICAO_NFE HomDistribuicaoNfe, 
                        WEB.VERSAO Versao, 
                        WEB.TIPO_SINCRONIA TipoSincronia, 
                        REV.USA_NFCE UsaNfce, 
                        REV.NFCE_ENDERECO NfceEndereco, 
                        REV.DIR_ARQUIVOS_TXT DirArquivosTxt, 
                        REV.NFE_TIPO_CONTINGENCIA NfeTipoContingencia, 
                        REV.SISTEMA_SAT SistemaSat, 
                        EMP.TIPOINT_NFE TipointNfe, 
                        REV.CNPJ Cnpj
                   from GER_REVENDA REV, 
                        GER_NFE_WEBSERVICE WEB, 
                        GER_ESTADO EST, 
                        GER_EMPRESA EMP 
                  where REV.EMPRESA = :empresa
                    and REV.REVENDA = :revenda
                    and REV.UF = EST.UF
                    and REV.NFE_UF_NORMAL = WEB.WS_UF
                    and EMP.EMPRESA = REV.EMPRESA";

            return DbContext.Obter<ConsultaParametrosNfeModel>(strSql, new { empresa, revenda });
        }

        /// <summary>
        /// Like ConsultaParametrosNfe but picks the webservice row by the revenda's
        /// NFE_UF_CONTINGENCIA column instead of NFE_UF_NORMAL.
        /// </summary>
        public ConsultaParametrosNfeWsModel ConsultaParametrosNfeWs(int empresa, int revenda)
        {
            // Joins only revenda and webservice, selects fewer endpoint columns (no manifesto or
            // distribution ones) and adds the revenda's NFE_TIPO_SVC; a revenda whose
            // NFE_UF_CONTINGENCIA matches no WS_UF gives no row.
            var strSql =
                @"select 
                        WEB.PRO_NFERECEPCAO ProNferecepcao, 
                        WEB.PRO_NFERETRECEPCAO ProNferetrecepcao, 
                        WEB.PRO_NFECANCELAMENTO ProNfecancelamento, 
                        WEB.PRO_NFEINUTILIZACAO ProNfeinutilizacao, 
                        WEB.PRO_NFECONSULTAPROTOCOLO ProNfeconsultaprotocolo, 
                        WEB.PRO_NFESTATUSSERVICO ProNfestatusservico, 
                        WEB.PRO_NFEEVENTO ProNfeevento, 
                        WEB.PRO_CARTA_CORRECAO ProCartaCorrecao, 
                        WEB.HOM_NFERECEPCAO HomNferecepcao, 
                        WEB.HOM_NFERETRECEPCAO HomNferetrecepcao, 
                        WEB.HOM_NFECANCELAMENTO HomNfecancelamento, 
                        WEB.HOM_NFEINUTILIZACAO HomNfeinutilizacao, 
                        WEB.HOM_NFECONSULTAPROTOCOLO HomNfeconsultaprotocolo, 
                        WEB.HOM_NFESTATUSSERVICO HomNfestatusservico, 
                        WEB.HOM_NFEEVENTO HomNfeevento, 
                        WEB.HOM_CARTA_CORRECAO HomCartaCorrecao, 
                        WEB.VERSAO Versao, 
                        WEB.TIPO_SINCRONIA TipoSincronia, 
                        REV.NFE_TIPO_SVC NfeTipoSvc
                   from GER_REVENDA REV, 
                        GER_NFE_WEBSERVICE WEB
                  where REV.EMPRESA = :empresa
                    and REV.REVENDA = :revenda
                    and REV.NFE_UF_CONTINGENCIA = WEB.WS_UF ";

            return DbContext.Obter<ConsultaParametrosNfeWsModel>(strSql, new { empresa, revenda });

        }
    }
}
