/*
 * Reads and updates dealer settings in TOY_PARAMETRO, where each row is identified by the EMPRESA
 * and REVENDA pair. Instance methods filter by the Empresa and Revenda properties, while the
 * static methods and ObterIntegraDcheck take keys as arguments or scan every row. There are two
 * data paths. Conexao.GetInstance() runs SQL with key values written into the text. base.DbContext
 * binds named :parameters from an object and accepts an optional transaction. Most single-value
 * reads fall back to 0 or an empty string when no row or value exists.
 */
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using System.Data;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Holds one EMPRESA/REVENDA pair for the instance queries. The properties are settable, so one
    /// instance can be pointed at another dealer between calls.
    /// </summary>
    public class ToyParametroModulo : BaseModulo, IToyParametroModulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public ToyParametroModulo(int empresa, int revenda)
        {
            Empresa = empresa;
            Revenda = revenda;
        }
        /// <summary>
        /// Leaves Empresa and Revenda at 0. Callers of instance methods must assign both first, or
        /// the WHERE clauses will search for EMPRESA = 0 and REVENDA = 0.
        /// </summary>
        public ToyParametroModulo()
        {
        }

        public int RetornaFornecedorPecasFabrica()
        {
            // Wrapping the column in max and coalesce makes the aggregate return exactly one row
            // even when no TOY_PARAMETRO row matches, so Rows[0] below always exists. A missing
            // row and a null column both come back as 0.
            string sql = @$"select coalesce(max(FORNECEDOR_PECAS_FABRICA), 0) as fornecedorPecasFabrica
                              from TOY_PARAMETRO
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}";

            int fornecedor;
            // If the value is not an integer, TryParse fails and the method returns 0, the same
            // result as when no supplier is configured.
            if (!int.TryParse(Conexao.GetInstance().GetData(sql).Tables[0].Rows[0]["fornecedorPecasFabrica"].ToString(), out fornecedor))
            {
                return 0;
            }
            return fornecedor;
        }

        public static List<ToyParametroLeadsModel> RetornaParametrosEmpresasBuscaLeads()
        {
            // Covers all dealers and returns only rows with URL_LEADS_SELROZO filled. Each alias
            // matches a ToyParametroLeadsModel property name so the list can be filled.
            string sql = @$"SELECT 
                    EMPRESA Empresa, 
                    REVENDA Revenda, 
                    NUMERO_DN NumeroDN,
                    URL_LEADS_SELROZO UrlLeads, 
                    CHAVE_LEADS_SELROZO ChaveLeads
                FROM TOY_PARAMETRO
                WHERE URL_LEADS_SELROZO is not null
                ";
            return Conexao.GetInstance().ObterLista<ToyParametroLeadsModel>(sql, true);
        }

        public static List<ToyParametroCampanhaTDosModel> RetornaParametrosEmpresasBuscaCampanhaTDOS()
        {
            // Selects dealers whose SVT URL, SVT key and DN number are all filled and that are not
            // flagged as 2S. Because of coalesce, a null REVENDA_2S counts as 'N', so rows where
            // the flag was never set are included.
            string sql = @$" SELECT TP.EMPRESA as Empresa, 
                                   TP.REVENDA as Revenda, 
                                   TP.NUMERO_DN as NumeroDN,
                                   TP.URL_SVT as UrlSvt, 
                                   TP.KEY_SVT as KeyId
                             FROM TOY_PARAMETRO TP
                            WHERE TP.URL_SVT is not null
                              AND TP.KEY_SVT is not null
                              AND TP.NUMERO_DN is not null
                              AND coalesce(TP.REVENDA_2S, 'N') = 'N' ";
            return Conexao.GetInstance().ObterLista<ToyParametroCampanhaTDosModel>(sql, true);
        }

        /// <summary>
        /// Unlike the instance overload, this query has no max/coalesce wrapper, so its result for
        /// a missing row depends on GetScalar.
        /// </summary>
        public static int ObterNumeroDN(int empresa, int revenda)
        {
            string sql = @$"select TP.NUMERO_DN as NumeroDN
                              from TOY_PARAMETRO TP
                              where TP.EMPRESA = {empresa}
                                and TP.REVENDA = {revenda} ";
            return Conexao.GetInstance().GetScalar<int>(sql);
        }
        public List<ToyParametroModel> ObterParametrosEntrega()
        {
            string sql = @$"select USUARIOS_BOX_ENTREGA as UsuariosBoxEntrega,
                                HORARIO_INI_ENTREGA as HorarioIniEntrega, 
                                HORARIO_FIM_ENTREGA as HorarioFimEntrega,
                                TEMPO_ENTREGA as TempoEntrega
                           from TOY_PARAMETRO
                          where EMPRESA = {Empresa}
                            and REVENDA = {Revenda}";
            return Conexao.GetInstance().ObterLista<ToyParametroModel>(sql, false);
        }

        public string ObterUsuariosBoxEntrega()
        {
            string sql = @$"select USUARIOS_BOX_ENTREGA as UsuariosBoxEntrega
                           from TOY_PARAMETRO
                          where EMPRESA = {Empresa}
                            and REVENDA = {Revenda}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        public int ObterNumeroDN()
        {
            // The max/coalesce wrapper yields a single row holding 0 when the pair has no entry,
            // so Rows[0][0] exists and int.Parse receives a number.
            string sql = $"select coalesce(max(TP.NUMERO_DN),0) from TOY_PARAMETRO TP where TP.EMPRESA = {Empresa} and TP.REVENDA = {Revenda}";
            return int.Parse(Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString());
        }

        public string ObterKeySVT()
        {
            try
            {
                string KeyId = "";
                string sql = $"select TP.KEY_SVT from TOY_PARAMETRO TP where TP.EMPRESA = {Empresa} and TP.REVENDA = {Revenda}";
                DataSet dados = Conexao.GetInstance().GetData(sql);
                // An empty result leaves KeyId as an empty string. A null KEY_SVT also gives an
                // empty string, because DBNull converts to an empty string.
                if (dados.Tables[0].Rows.Count > 0)
                {
                    KeyId = dados.Tables[0].Rows[0]["KEY_SVT"].ToString();
                }
                return KeyId;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message is a fixed prefix
                // followed by the original message.
                throw new Exception("Falha ao buscar a KeiId na TOY_PARAMETRO. " + ex.Message);
            }
        }

        public string ObterURLSVT()
        {
            try
            {
                string URL = "";
                string sql = $"select TP.URL_SVT from TOY_PARAMETRO TP where TP.EMPRESA = {Empresa} and TP.REVENDA = {Revenda}";
                DataSet dados = Conexao.GetInstance().GetData(sql);
                // Returns an empty string when the pair has no row and also when URL_SVT is null
                // or empty, since DBNull.ToString() gives an empty string.
                if (dados.Tables[0].Rows.Count > 0 && !String.IsNullOrEmpty(dados.Tables[0].Rows[0]["URL_SVT"].ToString()))
                {
                    URL = dados.Tables[0].Rows[0]["URL_SVT"].ToString();
                }
                return URL;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar a URL do SVT na TOY_PARAMETRO. " + ex.Message);
            }
        }

        public string ObterURLPortalAvaliacao()
        {
            try
            {
                string URLPortalAvaliacao = "";
                string sql = $"select TP.URL_PORTAL_AVALIACAO from TOY_PARAMETRO TP where TP.EMPRESA = {Empresa} and TP.REVENDA = {Revenda}";
                DataSet dados = Conexao.GetInstance().GetData(sql);
                // Follows the same fallback as ObterURLSVT: no row, or a null or empty column,
                // gives an empty string.
                if (dados.Tables[0].Rows.Count > 0 && !String.IsNullOrEmpty(dados.Tables[0].Rows[0]["URL_PORTAL_AVALIACAO"].ToString()))
                {
                    URLPortalAvaliacao = dados.Tables[0].Rows[0]["URL_PORTAL_AVALIACAO"].ToString();
                }
                return URLPortalAvaliacao;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar a URL do portal de avaliação de usados na TOY_PARAMETRO. " + ex.Message);
            }
        }

        public List<ToyParametroRevenda2SModel> ObterRevendas2S()
        {
            // Lists the 2S dealers of the same EMPRESA whose REVENDA_3S points to this instance's
            // Revenda. For example, with Empresa 1 and Revenda 10, a row with REVENDA_2S = 'S' and
            // REVENDA_3S = 10 is returned. The inner join with GER_REVENDA supplies NomeFantasia
            // and drops any parameter row without a matching GER_REVENDA entry.
            string sql = $@"select TP.EMPRESA,
                                   TP.REVENDA,
                                   GR.NOME_FANTASIA as NomeFantasia,
                                   TP.NUMERO_DN as NumeroDN,
                                   Tp.REVENDA_3S as Revenda3S
                              from TOY_PARAMETRO TP
                             inner join GER_REVENDA GR on (GR.EMPRESA = TP.EMPRESA and GR.REVENDA = TP.REVENDA)
                              where TP.EMPRESA = {Empresa}
                                and TP.REVENDA_2S = 'S'
                                and TP.REVENDA_3S = {Revenda} ";
            return base.DbContext.ObterLista<ToyParametroRevenda2SModel>(sql, null, null, true);
        }

        /// <summary>
        /// Ignores the Empresa and Revenda properties. The keys come from the arguments and are
        /// bound as :empresa and :revenda through the anonymous object, and the optional
        /// transaction lets the read run inside an open transaction.
        /// </summary>
        public char? ObterIntegraDcheck(int empresa, int revenda, DbTransaction conexao = null)
        {
            return base.DbContext.ObterScalar<char?>(@$"select INTEGRA_DCHECK from TOY_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda ", new
            {
                empresa = empresa,
                revenda = revenda
            }, conexao);
        }

        public ToyParametroCompletoModel ObterRegistroToyParametro(ToyParametroBaseModel identificadorRegistro, IDbTransaction
        transaction = null)
        {
            // The :Empresa and :Revenda parameters are bound from identificadorRegistro's
            // properties. A column is filled only if its alias equals a ToyParametroCompletoModel
            // property name.
            string SQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_DN NumeroDn,
						DIR_ENTRADA DirEntrada,
						DIR_SAIDA DirSaida,
						FTP_HOST FtpHost,
						FTP_PORTA FtpPorta,
						FTP_USUARIO FtpUsuario,
						FTP_SENHA FtpSenha,
						TIPO_SERVICO_RECALL TipoServicoRecall,
						REGIAO_PACOTE RegiaoPacote,
						URL_VEI_REST_GARANTIA UrlVeiRestGarantia,
						URL_MONITOR_AVISO_PASSAGEM UrlMonitorAvisoPassagem,
						USO_NOTIFICACAO_PEDIDO UsoNotificacaoPedido,
						DIR_FTP_SGMP DirFtpSgmp,
						URL_LINK_ABERTURA_HSV UrlLinkAberturaHsv,
						KEY_SVT KeySvt,
						SFTP_HOST_ABRADIT SftpHostAbradit,
						SFTP_PORTA_ABRADIT SftpPortaAbradit,
						SFTP_USUARIO_ABRADIT SftpUsuarioAbradit,
						SFTP_SENHA_ABRADIT SftpSenhaAbradit,
						FORNECEDOR_PECAS_FABRICA FornecedorPecasFabrica,
						FORMULA Formula,
						FAMILIA Familia,
						MODELO_SERVICO ModeloServico,
						TIPO_SERVICO_APS TipoServicoAps,
						INTEGRA_SVT IntegraSvt,
						URL_SVT UrlSvt,
						OBSERVACAO_PADRAO_PEDIDO_REP ObservacaoPadraoPedidoRep,
						VIA_TRANSPORTE_PEDIDO_REP ViaTransportePedidoRep,
						TRANSACAO_DEVOL_VEI_USADO TransacaoDevolVeiUsado,
						TRANSACAO_DEVOLUCAO_REC TransacaoDevolucaoRec,
						TRANSACAO_SAIDA_TRANSF TransacaoSaidaTransf,
						TRANSACAO_RECEBIMENTO_VEIC TransacaoRecebimentoVeic,
						USUARIOS_BOX_ENTREGA UsuariosBoxEntrega,
						HORARIO_INI_ENTREGA HorarioIniEntrega,
						HORARIO_FIM_ENTREGA HorarioFimEntrega,
						URL_LEADS_SELROZO UrlLeadsSelrozo,
						CHAVE_LEADS_SELROZO ChaveLeadsSelrozo,
						MODELO_PADRAO_PLANO_MENSAL ModeloPadraoPlanoMensal,
						NOTA_MINIMA_APS NotaMinimaAps,
						TRANSACAO_DEV_VEI_NOVO TransacaoDevVeiNovo,
						REVENDA_2S Revenda2s,
						TRANSACAO_SAIDA_IMOBILIZADO TransacaoSaidaImobilizado,
						TRANSACAO_ENTRADA_IMOBILIZADO TransacaoEntradaImobilizado,
						URL_PORTAL_AVALIACAO UrlPortalAvaliacao,
						CONDICAO_PGTO_PEDIDO_PECAS CondicaoPgtoPedidoPecas,
						USUARIOS_NOTIF_ERROS UsuariosNotifErros,
						SVT_HOMOLOG SvtHomolog,
						QTD_ENVIO_INTEGRACAO QtdEnvioIntegracao,
						URL_API_MONITORAMENTO UrlApiMonitoramento,
						INTEGRA_DCHECK IntegraDcheck,
						INTEGRA_PRODUCAO_DCHECK IntegraProducaoDcheck,
						APIKEY_DCHECK ApikeyDcheck,
						USUARIO_DCHECK UsuarioDcheck,
						SENHA_DCHECK SenhaDcheck,
						URL_PROD_DCHECK UrlProdDcheck,
						URL_HOMO_DCHECK UrlHomoDcheck,
						INTEGRA_PAGAMENTOS_DCHECK IntegraPagamentosDcheck,
						REVENDA_3S Revenda3s,
						BLOQUEIA_AGENDA BloqueiaAgenda,
						DTA_BLOQUEIO_AGENDA DtaBloqueioAgenda,
						USUARIO_BLOQUEIO_AGENDA UsuarioBloqueioAgenda,
						CATEGORIA_MONITORAMENTO_PRECO CategoriaMonitoramentoPreco,
						CONDICAO_PAGAMENTO_DCHECK CondicaoPagamentoDcheck,
						BANCO_DCHECK BancoDcheck,
						ORIGEM_CARTAO_DCHECK OrigemCartaoDcheck,
						ORIGEM_ADIANTAMENTO_DCHECK OrigemAdiantamentoDcheck,
						CONDICAO_PAGAMENTO_AVALIACAO CondicaoPagamentoAvaliacao,
						SFTP_OIC_HOST SftpOicHost,
						SFTP_OIC_PORTA SftpOicPorta,
						SFTP_OIC_USUARIO SftpOicUsuario,
						SFTP_OIC_SENHA SftpOicSenha,
						TEMPO_ENTREGA TempoEntrega,
						UTILIZA_LEADS_API UtilizaLeadsApi,
						LEADS_API_USER LeadsApiUser,
						LEADS_API_PASSWORD LeadsApiPassword,
						LEADS_API_CLIENT_SECRET LeadsApiClientSecret,
						LEADS_API_CLIENT_KEY LeadsApiClientKey,
						LEADS_API_DEALER_TOKEN LeadsApiDealerToken,
						LEADS_API_URL_CREATELOAD LeadsApiUrlCreateload,
						LEADS_API_URL_GETLEAD LeadsApiUrlGetlead,
						LEADS_API_URL_TOKEN LeadsApiUrlToken,
						LEAD_API_FORMA_CONTATO LeadApiFormaContato,
						LEAD_API_ORIGEM_TRAFEGO LeadApiOrigemTrafego
					FROM Toy_Parametro 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda";
            return DbContext.Obter<ToyParametroCompletoModel>(SQL, identificadorRegistro, transaction);
        }

        //------------------------------------------------------------------------
        // Nome:	AlteraRegistrosApsToyParametro
        // Criação:	12/01/2023 10:53:48
        // Descrição:	Altera o registro da tabela Toy_Parametro de acordo com sua informação de chave primária
        //------------------------------------------------------------------------

        public String AlteraRegistrosApsToyParametro(AlteraRegistrosApsToyParametroRequest request, IDbTransaction transaction =
        null)
        {


            // Changes only TIPO_SERVICO_APS and NOTA_MINIMA_APS. For the parameters to bind,
            // request must expose TipoServicoAps, NotaMinimaAps, Empresa and Revenda.
            var Sql = $@"UPDATE Toy_Parametro SET 
						TIPO_SERVICO_APS = :TipoServicoAps,
						NOTA_MINIMA_APS = :NotaMinimaAps
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda";

            try
            {
                // A count of zero means no row matched the key pair. That case is reported as a
                // message, not as an exception.
                if (DbContext.Execute(Sql, request, transaction, true) > 0)
                    return $"Registro atualizado com sucesso";
                else
                    return $"Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Database failures are rethrown as BeltaroException with the full text of the
                // original exception.
                throw new BeltaroException($@"Erro ao atualizar registro na tabela 'Toy_Parametro'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }
    }
}
