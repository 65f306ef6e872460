/*
 * Reads per-dealer settings from GMC_PARAMETRO. Most queries select the row for one EMPRESA and
 * REVENDA pair, and one list query scans every row. Each method binds the pair as named parameters
 * through an anonymous object and passes the SQL to the inherited DbContext. Some methods also
 * pass along a caller's transaction. Flag columns come back raw as nullable chars or strings for
 * the caller to interpret, while VerificaEnviaOssGM reduces four columns to one bool.
 * ObterParametroGmc reads any single column by name, so it checks that name before splicing it
 * into the SQL.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class GmcParametroModulo : BaseModulo
    {
        public GmcParametroModulo() : this(null)
        {
        }

        public GmcParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public bool VerificaEnviaOssGM(int empresa, int revenda)
        {
            const string cmd = @"SELECT URL_OSS_APOLLO as UrlOssApollo, 
                                TIPO_SERVICO_OSS_EXT as TipoServicoOssExt,
                                TIPO_SERVICO_OSS_GAR as TipoServicoOssGar,
                                TIPO_SERVICO_OSS_INT as TipoServicoOssInt
                        FROM GMC_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            var parametros = new
            {
                empresa,
                revenda
            };

            var enviaOssApollo = DbContext.Obter<EnviaOssGM>(cmd, parametros);

            // The null-conditional reads make a null result yield false, and all four values must
            // be non-empty. For example, a row with the URL and two service types set but
            // TipoServicoOssInt empty returns false.
            if (
                !string.IsNullOrEmpty(enviaOssApollo?.UrlOssApollo) &&
                !string.IsNullOrEmpty(enviaOssApollo?.TipoServicoOssExt) &&
                !string.IsNullOrEmpty(enviaOssApollo?.TipoServicoOssGar) &&
                !string.IsNullOrEmpty(enviaOssApollo?.TipoServicoOssInt)
            )
                return true;

            return false;
        }

        /// <summary>
        /// Returns UTILIZA_SIGA unchanged as a nullable char, leaving the meaning of its codes to
        /// the caller. The optional transaction lets the read run inside the caller's unit of work.
        /// </summary>
        public char? VerificaUtilizaSigaWeb(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string cmd = @" SELECT UTILIZA_SIGA FROM GMC_PARAMETRO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";

            var parametros = new
            {
                empresa,
                revenda
            };

            return DbContext.ObterScalar<char?>(cmd, parametros, transaction);
        }

        /// <summary>
        /// Same read as VerificaUtilizaSigaWeb, applied to the UTILIZA_GWM column.
        /// </summary>
        public char? VerificaUtilizaGwm(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string cmd = @" SELECT UTILIZA_GWM FROM GMC_PARAMETRO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";

            var parametros = new
            {
                empresa,
                revenda
            };

            return DbContext.ObterScalar<char?>(cmd, parametros, transaction);
        }

        /// <summary>
        /// Consulta para obter a Parametrização do Detalhamento de engenharia.
        /// </summary>
        public string VerificaServicoDetalhamentoEngenharia(int empresa, int revenda)
        {
            const string cmd = @"SELECT SERVICO_COM_DETALHAMENTO_ENG 
                                        FROM GMC_PARAMETRO 
                                        WHERE EMPRESA = :empresa 
                                        AND REVENDA = :revenda";

            var parametros = new
            {
                empresa,
                revenda
            };

            // Unlike the neighbouring flag reads, this uses Obter instead of ObterScalar and
            // accepts no transaction argument.
            return DbContext.Obter<string>(cmd, parametros);
        }

        /// <summary>
        /// Reads UTILIZA_INTEGRACAO_CRM the same way as the other single-flag methods.
        /// </summary>
        public char? VerificaUtilizaIntegracaoCrm(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string cmd = @" SELECT UTILIZA_INTEGRACAO_CRM FROM GMC_PARAMETRO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";

            var parametros = new
            {
                empresa,
                revenda
            };

            return DbContext.ObterScalar<char?>(cmd, parametros, transaction);
        }

        public string ObterParametroGmc(int empresa, int revenda, string parametro, DbTransaction transaction = null)
        {
            // The column name is joined into the SQL text because it cannot be a bound parameter,
            // so only a plain identifier is accepted: a letter or underscore, then letters,
            // digits, _, $ or #. For example, UTILIZA_GWM passes, while "UTILIZA_GWM FROM X" fails
            // on the space and throws ArgumentException before any query runs.
            if (string.IsNullOrEmpty(parametro) || !Regex.IsMatch(parametro, "^[A-Za-z_][A-Za-z0-9_$#]*$"))
                throw new ArgumentException("Parâmetro inválido.", nameof(parametro));

            string cmd = "SELECT " + parametro + " " +
                           @"FROM GMC_PARAMETRO 
                          WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda";

            var parametros = new
            {
                empresa,
                revenda
            };

            // The value is read as a string whatever the column's type.
            return DbContext.ObterScalar<string>(cmd, parametros, transaction);
        }

        public GmcWsTransmDdsParamModel ObterWsTransmDdsParam(int empresa, int revenda, DbTransaction transaction = null)
        {            
            // Each alias matches a GmcWsTransmDdsParamModel property so the row maps by name;
            // DIR_SAIDA_EXTRATOR is selected here as DirSaida.
            const string cmd = @"SELECT 
                        EMPRESA Empresa,
                        REVENDA Revenda,
                        CODIGO_BAC CodigoBac,
                        TRANSF_WEBSERVICE_GM TransfWebserviceGm,
                        TRANSM_WS_AMBIENTE TransmWsAmbiente,
                        API_KEY_WS ApiKeyWs,
                        AUTORIZACAO_WS AutorizacaoWs,
                        TPGUID_HOMOLOGACAO TpGuidHomologacao,
                        URL_INBOUND UrlInbound,
                        URL_OUTBOUND_COUNT UrlOutboundCount,
                        URL_OUTBOUND_METADATA UrlOutboundMeta,
                        URL_OUTBOUND_DOWNLOAD UrlOutboundDownload,
                        HORA_DOWNLOAD_AUTOMATICO HoraDownloadAutomatico,
                        DIR_ENTRADA_CONNECT DirEntradaConnect,
                        DIR_ENTRADA_AUTOGIRO DirEntradaAutogiro,
                        DIR_SAIDA_EXTRATOR DirSaida
                   FROM GMC_PARAMETRO 
                  WHERE EMPRESA = :empresa 
                    AND REVENDA = :revenda";

            var parametros = new
            {
                empresa,
                revenda
            };

            return DbContext.Obter<GmcWsTransmDdsParamModel>(cmd, parametros, transaction);
        }

        /// <summary>
        /// Obtém os parâmetros de revendas que transmitem mensagens através do barramento Web Services
        /// </summary>
        public List<GmcWsTransmDdsParamModel> ObterWsTransmDdsParamRevendas(DbTransaction transaction = null)
        {            
            // Same column list as ObterWsTransmDdsParam minus DIR_SAIDA_EXTRATOR, so DirSaida is
            // not filled by this query. COALESCE turns a NULL TRANSF_WEBSERVICE_GM into 'N', so
            // only rows set to 'S' are listed, across every empresa and revenda.
            const string cmd = @"SELECT 
                        EMPRESA Empresa,
                        REVENDA Revenda,
                        CODIGO_BAC CodigoBac,
                        TRANSF_WEBSERVICE_GM TransfWebserviceGm,
                        TRANSM_WS_AMBIENTE TransmWsAmbiente,
                        API_KEY_WS ApiKeyWs,
                        AUTORIZACAO_WS AutorizacaoWs,
                        TPGUID_HOMOLOGACAO TpGuidHomologacao,
                        URL_INBOUND UrlInbound,
                        URL_OUTBOUND_COUNT UrlOutboundCount,
                        URL_OUTBOUND_METADATA UrlOutboundMeta,
                        URL_OUTBOUND_DOWNLOAD UrlOutboundDownload,
                        HORA_DOWNLOAD_AUTOMATICO HoraDownloadAutomatico,
                        DIR_ENTRADA_CONNECT DirEntradaConnect,
                        DIR_ENTRADA_AUTOGIRO DirEntradaAutogiro
                   FROM GMC_PARAMETRO 
                  WHERE COALESCE(TRANSF_WEBSERVICE_GM, 'N') = 'S'";

            return DbContext.ObterLista<GmcWsTransmDdsParamModel>(cmd, null, transaction);
        }
    }
}
