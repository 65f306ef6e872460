/*
 * Reads and updates per-dealership settings in HON_PARAMETRO, a table keyed by EMPRESA and
 * REVENDA, with one lookup by NUMERO_DN instead. Most methods run one SQL statement through the
 * inherited DbContext, bind values from anonymous objects to the :name placeholders, map column
 * aliases onto model properties, and pass the optional transaction through. The UTILIZA_MYHONDA
 * flag is read in two ways: EnableUtiliza_MyLorneren goes through FuncoesGerais.BuscaParametros
 * and returns the raw text, while UtilizaMyLorneren first checks the dealership's brand through
 * GerRevendaModulo and then reduces the column to a bool. ObterParametro reads one column chosen
 * by name at run time. AtualizaDtaUltAgendamento is the only write, and it sets the date that
 * Obter reads back as DtaUltimoAgendamento.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using MelveLin.DTO.Interfaces.Fabrica.Lorneren;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Enums;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    /// <summary>
    /// Implementa os méotodos para a tabela HON_PARAMETRO
    /// </summary>
    public class HonParametroModulo : BaseModulo, IHonParametroModulo
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public HonParametroModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dbContext">Passou o dbContext para conexão</param>
        public HonParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Se utiliza "S", Se não "N"
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <returns>Se a revenda utiliza os serviços do MyLorneren</returns>
        public string EnableUtiliza_MyLorneren(int empresa, int revenda)
        {
            // BuscaParametros gets the column list, the table name and the filter as separate
            // pieces, and the filter text is built here by interpolating the two ints, for example
            // " EMPRESA = 1 and REVENDA = 3". This path gets no transaction argument, so unlike
            // the other methods it cannot join a caller's transaction.
            var parametros = new FuncoesGerais().BuscaParametros(new[] {
                "UTILIZA_MYHONDA"
            }, "HON_PARAMETRO",
            new[] { $" EMPRESA = {empresa} and REVENDA = {revenda}" });

            // Only the first row of the first table is read. When a row exists but the column is
            // NULL, the cell holds DBNull and ToString gives an empty string, so callers can see
            // three outcomes: "S" or another stored value, "" for a NULL column, and null for no
            // row at all.
            if (parametros.Tables[0].Rows.Count > 0)
                return parametros.Tables[0].Rows[0]["UTILIZA_MYHONDA"].ToString();

            // Reached when no HON_PARAMETRO row matches the empresa and revenda pair; callers that
            // compare the result with "S" must be ready for null here.
            return null;
        }

        /// <summary>
        /// Verifica se o parâmetro UTILIZA_MYHONDA está habilitado
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="transaction">Transação com banco?</param>
        /// <returns>Se a revenda utiliza os serviços do MyLorneren</returns>
        public bool UtilizaMyLorneren(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The brand check runs first, so a non-Lorneren dealership returns false without reading
            // HON_PARAMETRO at all.
            if (!FENLEMEXMarcas.VerificaMarca(new GerRevendaModulo().ObterMarca(empresa, revenda, transaction), "HOND"))
                return false;

            // The empresa and revenda values are bound through the :empresa and :revenda
            // placeholders, which take their values from the same-named properties of the
            // anonymous object on the next line.
            var comando = "select UTILIZA_MYHONDA from HON_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";
            // The string is compared exactly with "S", so a missing row, a NULL column, "N" or a
            // lowercase "s" all give false; only the uppercase "S" enables the feature. The same
            // transaction is used for the brand lookup above and for this read.
            return DbContext.ExecuteScalar<string>(comando, new { empresa, revenda }, transaction) == "S";
        }

        /// <summary>
        /// Obtém os dados para a consulta de recall
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="transaction">Transação com banco</param>
        /// <returns>Os dados para o recall.</returns>
        public HonParametroRecallModel ObterDadosRecall(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // This selects only the seven columns the recall flow needs. TIPO_SERVICO_OSRECALL is
            // aliased TipoServicoOsRecall here with a capital R, which differs from the
            // TipoServicoOsrecall alias in Obter, because each query fills a different model type.
            var comando = @" Select  EMPRESA Empresa,
                                            REVENDA Revenda,
                                            NUMERO_DN NumeroDn,
                                            USUARIO Usuario,
                                            CHAVE_ACESSO ChaveAcesso,
                                            NUM_OPCAO NumOpcao, 
                                            TIPO_SERVICO_OSRECALL TipoServicoOsRecall
                                    From HON_PARAMETRO
                                    Where EMPRESA = :empresa and REVENDA = :revenda";
            // May return null when the dealership has no HON_PARAMETRO row; RecallLornerenModulo
            // checks for that before using NumOpcao and NumeroDn.
            return DbContext.Obter<HonParametroRecallModel>(comando, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Obtém os parâmetros para gerar títulos de recebimento
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="transaction">Transação com banco?</param>
        /// <returns>Informações necessárias para gerar recebimentos</returns>
        public ParametrosLornerenModel RetornaGerarTitulosECondicaoPagamentoLorneren(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Aliases map onto ParametrosLornerenModel by name; renaming either side silently leaves
            // the property unset.
            var comando = @" SELECT GERAR_TITULOS_NFVEIC GerarTitulosNfveic, 
                                CONDICAO_PAGAMENTO CondicaoPagamento
                            FROM HON_PARAMETRO
                      WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";
            // When no row matches, the result comes from Obter with no row to map. When a row
            // exists, only GerarTitulosNfveic and CondicaoPagamento are filled and every other
            // property of ParametrosLornerenModel keeps its default.
            return DbContext.Obter<ParametrosLornerenModel>(comando, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Obtém os parâmetros da Lorneren da revenda
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="transaction">Transação com banco</param>
        /// <returns>Os parâmetros da Lorneren cadastrados para a revenda.</returns>
        public HonParametroModel Obter(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Each column is aliased to the exact property name on HonParametroModel, so adding a
            // column means adding both the select entry and a property with the matching name.
            // This list must be kept aligned with the near-identical select in
            // ObterHonParametroModulo, which differs only in its filter and in leaving out the
            // last column.
            var comando = @"SELECT EMPRESA Empresa, 
                                     REVENDA Revenda,  
                                     NUMERO_DN NumeroDn, 
                                     SENHA Senha, 
                                     USUARIO Usuario, 
                                     ITEM_CHECKLIST ItemChecklist, 
                                     TP_SERVICO TpServico, 
                                     MECANICO Mecanico, 
                                     TIPO_PROCESSO TipoProcesso, 
                                     DTA_ENVIO_INI DtaEnvioIni, 
                                     DTA_ENVIO_FIM DtaEnvioFim, 
                                     USUARIO_EMAIL UsuarioEmail, 
                                     LIMITE_TRANSMISSAO LimiteTransmissao, 
                                     GERAR_TITULOS_NFVEIC GerarTitulosNfveic, 
                                     BANCO_VEICULO BancoVeiculo, 
                                     ORIGEM_VEICULO OrigemVeiculo, 
                                     CONDICAO_PAGAMENTO CondicaoPagamento, 
                                     NUM_OPCAO NumOpcao, 
                                     CHAVE_ACESSO ChaveAcesso, 
                                     TIPO_SERVICO_OSRECALL TipoServicoOsrecall, 
                                     UTILIZA_ISS UtilizaIss, 
                                     USUARIO_ISS UsuarioIss, 
                                     SENHA_ISS SenhaIss, 
                                     SEGMENTO_ISS SegmentoIss, 
                                     UTILIZA_INFOVENDAS UtilizaInfovendas, 
                                     ATUALIZA_DESCRICAO AtualizaDescricao, 
                                     ATUALIZA_GRUPO AtualizaGrupo, 
                                     DIR_SAIDA_AEF DirSaidaAef, 
                                     FAMILIA_INFOVENDAS FamiliaInfovendas, 
                                     TRANSACOES_IMOBILIZADOS TransacoesImobilizados, 
                                     TODAS_FAMILIAS_INFOVENDAS TodasFamiliasInfovendas, 
                                     CATEGORIA_SERVICO CategoriaServico, 
                                     CODIGO_TRIBUTACAO_SERVICO CodigoTributacaoServico, 
                                     CODIGO_MUNICIPAL CodigoMunicipal, 
                                     ACRESCIMO_DESCONTO AcrescimoDesconto, 
                                     UTILIZA_MYHONDA UtilizaMyhonda, 
                                     USUARIO_FDIC UsuarioFdic, 
                                     SENHA_FDIC SenhaFdic, 
                                     CHAVE_ACESSO_FDIC ChaveAcessoFdic, 
                                     USUARIO_EMAIL_ROA UsuarioEmailRoa, 
                                     DIRETORIO_LOG_ROA DiretorioLogRoa, 
                                     RECLASSIFICA_KITS_ROA ReclassificaKitsRoa, 
                                     COD_MUNICIPAL_ROA CodMunicipalRoa, 
                                     CATEGORIA_SERVICO_ROA CategoriaServicoRoa, 
                                     CODIGO_TRIBUTACAO_SERVICO_ROA CodigoTributacaoServicoRoa, 
                                     MAODEOBRA_ROA MaodeobraRoa, 
                                     ACRESCIMO_DESCONTO_ROA AcrescimoDescontoRoa, 
                                     MARCA_ROA MarcaRoa, 
                                     GRUPO_ROA GrupoRoa, 
                                     UNIDADE_MEDIDA_ROA UnidadeMedidaRoa, 
                                     CATEGORIA_ROA CategoriaRoa, 
                                     GRUPO_DESCONTO_ROA GrupoDescontoRoa, 
                                     CODIGO_TRIBUTACAO_ENTRADA_ROA CodigoTributacaoEntradaRoa, 
                                     CODIGO_TRIBUTACAO_SAIDA_ROA CodigoTributacaoSaidaRoa, 
                                     INTEGRA_BI_PARTS IntegraBiParts, 
                                     URL_BI_PARTS UrlBiParts, 
                                     X_API_KEY_BI_PARTS XApiKeyBiParts, 
                                     SCOPE_BI_PARTS ScopeBiParts, 
                                     CLIENT_ID_BI_PARTS ClientIdBiParts, 
                                     CLIENT_SECRET_BI_PARTS ClientSecretBiParts, 
                                     DIA_DEMANDA_BI_PARTS DiaDemandaBiParts, 
                                     HORA_DEMANDA_BI_PARTS HoraDemandaBiParts, 
                                     DTA_GERACAO_DEMANDA DtaGeracaoDemanda, 
                                     USUARIO_NOTIFICACAO_BI_PARTS UsuarioNotificacaoBiParts, 
                                     URL_TOKEN_BI_PARTS UrlTokenBiParts, 
                                     INTEGRA_NEW_AEF IntegraNewAef, 
                                     URL_NEW_AEF UrlNewAef, 
                                     URL_AUTH_NEW_AEF UrlAuthNewAef, 
                                     X_API_KEY_NEW_AEF XApiKeyNewAef, 
                                     SCOPE_NEW_AEF ScopeNewAef, 
                                     CLIENT_ID_NEW_AEF ClientIdNewAef, 
                                     CLIENT_SECRET_NEW_AEF ClientSecretNewAef, 
                                     SIDA_FORNEC_FABRICANTE SidaFornecFabricante, 
                                     SIDA_FORNEC_NAO_ORIGINAL SidaFornecNaoOriginal, 
                                     SENSEDIA_URL SensediaUrl, 
                                     SENSEDIA_CLIENT_ID SensediaClientId, 
                                     SENSEDIA_CLIENT_SECRET SensediaClientSecret, 
                                     SENSEDIA_HOMOLOG SensediaHomolog, 
                                     UTILIZA_DIGITAL_APPOINTMENT UtilizaDigitalAppointment, 
                                     URL_WEBHOOK UrlWebhook, 
                                     INTERVALO_DIGITAL_APPOINTMENT IntervaloDigitalAppointment, 
                                     ITENS_POR_PAGINA ItensPorPagina, 
                                     PRECO_DIGITAL_APPOINTMENT PrecoDigitalAppointment, 
                                     USUARIOS_NOTIF_WEBHOOK UsuarioNotifWebhook, 
                                     TIPO_SERVICO_DIGITAL_MAN TipoServicoDigitalman, 
                                     TIPO_SERVICO_DIGITAL_REV TipoServicoDigitalRev,
                                     DTA_ULT_AGENDAMENTO DtaUltimoAgendamento
                                FROM HON_PARAMETRO
                               WHERE EMPRESA = :empresa 
                                 AND REVENDA = :revenda";

            // Returns the single HonParametroModel mapped from the row for this empresa and
            // revenda pair, including DtaUltimoAgendamento, the value written by
            // AtualizaDtaUltAgendamento.
            return DbContext.Obter<HonParametroModel>(comando, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Obtém um registro da HON_PARAMETRO a partir do parâmetro informado.
        /// </summary>
        /// <typeparam name="T">Tipo de retorno. Deve coincidir com o tipo do campo na tabela.</typeparam>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="parametro">Parâmetro solicitado. Deve existir na tabela HON_PARAMETRO.</param>
        /// <param name="transaction">Transação com o banco</param>
        /// <returns>Valor solicitado.</returns>
        public T ObterParametro<T>(int empresa, int revenda, string parametro, IDbTransaction transaction = null)
        {
            // The column name must start with a letter or underscore and then contain only
            // letters, digits or underscores. For example, "UTILIZA_ISS" passes, while "NUM
            // OPCAO", "A,B" and "T.COL" fail. A null name is turned into an empty string, which
            // fails because the pattern needs at least one character, so both cases throw
            // BeltaroException before any SQL is built.
            if (!Regex.IsMatch(parametro ?? string.Empty, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new BeltaroException($"Parâmetro inválido: {parametro}");

            // The column name is joined into the text rather than bound, because placeholders can
            // carry values but not identifiers; the regex check above is the only thing that
            // restricts what ends up in this position.
            var comando = @"SELECT " + parametro + @"
                                FROM HON_PARAMETRO
                               WHERE EMPRESA = :empresa
                                 AND REVENDA = :revenda";

            // The scalar value is converted to T by ExecuteScalar. The summary asks callers to
            // pick a T that matches the column's type, for example string for a CHAR flag such as
            // UTILIZA_ISS.
            return DbContext.ExecuteScalar<T>(comando, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Atualiza a data do último agendamento
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="dtaUltAgendamento">Data do último agendamento</param>
        /// <param name="transaction">Transação do banco</param>
        public void AtualizaDtaUltAgendamento(int empresa, int revenda, DateTime dtaUltAgendamento, IDbTransaction transaction = null)
        {
            // This updates the row for one empresa and revenda pair only. The new date comes in
            // through the :dtaUltAgendamento placeholder, which the next line fills from the
            // property of the same name.
            var comando = @"UPDATE HON_PARAMETRO
                                SET DTA_ULT_AGENDAMENTO = :dtaUltAgendamento 
                              WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda";

            // The affected-row count is not inspected, so when no HON_PARAMETRO row exists for the
            // pair, nothing here reports that the date was not stored.
            DbContext.Execute(comando, new { empresa, revenda, dtaUltAgendamento }, transaction);
        }

        /// <summary>
        /// Método que obtém os parâmetros de interface Lorneren
        /// </summary>
        /// <param name="numeroDN">Número da concessionária</param>
        /// <param name="transaction">Transação com o banco?</param>
        /// <returns>Os parâmetros de interface da Lorneren, segundo o banco de dados</returns>
        public HonParametroModel ObterHonParametroModulo(int numeroDN, IDbTransaction transaction = null)
        {
            #region SQL

            // This is the same column list as Obter without DTA_ULT_AGENDAMENTO, so
            // DtaUltimoAgendamento keeps its default on models returned by this method. The row is
            // found by NUMERO_DN instead of EMPRESA and REVENDA.
            var comando = @"SELECT EMPRESA Empresa, 
                                     REVENDA Revenda,  
                                     NUMERO_DN NumeroDn, 
                                     SENHA Senha, 
                                     USUARIO Usuario, 
                                     ITEM_CHECKLIST ItemChecklist, 
                                     TP_SERVICO TpServico, 
                                     MECANICO Mecanico, 
                                     TIPO_PROCESSO TipoProcesso, 
                                     DTA_ENVIO_INI DtaEnvioIni, 
                                     DTA_ENVIO_FIM DtaEnvioFim, 
                                     USUARIO_EMAIL UsuarioEmail, 
                                     LIMITE_TRANSMISSAO LimiteTransmissao, 
                                     GERAR_TITULOS_NFVEIC GerarTitulosNfveic, 
                                     BANCO_VEICULO BancoVeiculo, 
                                     ORIGEM_VEICULO OrigemVeiculo, 
                                     CONDICAO_PAGAMENTO CondicaoPagamento, 
                                     NUM_OPCAO NumOpcao, 
                                     CHAVE_ACESSO ChaveAcesso, 
                                     TIPO_SERVICO_OSRECALL TipoServicoOsrecall, 
                                     UTILIZA_ISS UtilizaIss, 
                                     USUARIO_ISS UsuarioIss, 
                                     SENHA_ISS SenhaIss, 
                                     SEGMENTO_ISS SegmentoIss, 
                                     UTILIZA_INFOVENDAS UtilizaInfovendas, 
                                     ATUALIZA_DESCRICAO AtualizaDescricao, 
                                     ATUALIZA_GRUPO AtualizaGrupo, 
                                     DIR_SAIDA_AEF DirSaidaAef, 
                                     FAMILIA_INFOVENDAS FamiliaInfovendas, 
                                     TRANSACOES_IMOBILIZADOS TransacoesImobilizados, 
                                     TODAS_FAMILIAS_INFOVENDAS TodasFamiliasInfovendas, 
                                     CATEGORIA_SERVICO CategoriaServico, 
                                     CODIGO_TRIBUTACAO_SERVICO CodigoTributacaoServico, 
                                     CODIGO_MUNICIPAL CodigoMunicipal, 
                                     ACRESCIMO_DESCONTO AcrescimoDesconto, 
                                     UTILIZA_MYHONDA UtilizaMyhonda, 
                                     USUARIO_FDIC UsuarioFdic, 
                                     SENHA_FDIC SenhaFdic, 
                                     CHAVE_ACESSO_FDIC ChaveAcessoFdic, 
                                     USUARIO_EMAIL_ROA UsuarioEmailRoa, 
                                     DIRETORIO_LOG_ROA DiretorioLogRoa, 
                                     RECLASSIFICA_KITS_ROA ReclassificaKitsRoa, 
                                     COD_MUNICIPAL_ROA CodMunicipalRoa, 
                                     CATEGORIA_SERVICO_ROA CategoriaServicoRoa, 
                                     CODIGO_TRIBUTACAO_SERVICO_ROA CodigoTributacaoServicoRoa, 
                                     MAODEOBRA_ROA MaodeobraRoa, 
                                     ACRESCIMO_DESCONTO_ROA AcrescimoDescontoRoa, 
                                     MARCA_ROA MarcaRoa, 
                                     GRUPO_ROA GrupoRoa, 
                                     UNIDADE_MEDIDA_ROA UnidadeMedidaRoa, 
                                     CATEGORIA_ROA CategoriaRoa, 
                                     GRUPO_DESCONTO_ROA GrupoDescontoRoa, 
                                     CODIGO_TRIBUTACAO_ENTRADA_ROA CodigoTributacaoEntradaRoa, 
                                     CODIGO_TRIBUTACAO_SAIDA_ROA CodigoTributacaoSaidaRoa, 
                                     INTEGRA_BI_PARTS IntegraBiParts, 
                                     URL_BI_PARTS UrlBiParts, 
                                     X_API_KEY_BI_PARTS XApiKeyBiParts, 
                                     SCOPE_BI_PARTS ScopeBiParts, 
                                     CLIENT_ID_BI_PARTS ClientIdBiParts, 
                                     CLIENT_SECRET_BI_PARTS ClientSecretBiParts, 
                                     DIA_DEMANDA_BI_PARTS DiaDemandaBiParts, 
                                     HORA_DEMANDA_BI_PARTS HoraDemandaBiParts, 
                                     DTA_GERACAO_DEMANDA DtaGeracaoDemanda, 
                                     USUARIO_NOTIFICACAO_BI_PARTS UsuarioNotificacaoBiParts, 
                                     URL_TOKEN_BI_PARTS UrlTokenBiParts, 
                                     INTEGRA_NEW_AEF IntegraNewAef, 
                                     URL_NEW_AEF UrlNewAef, 
                                     URL_AUTH_NEW_AEF UrlAuthNewAef, 
                                     X_API_KEY_NEW_AEF XApiKeyNewAef, 
                                     SCOPE_NEW_AEF ScopeNewAef, 
                                     CLIENT_ID_NEW_AEF ClientIdNewAef, 
                                     CLIENT_SECRET_NEW_AEF ClientSecretNewAef, 
                                     SIDA_FORNEC_FABRICANTE SidaFornecFabricante, 
                                     SIDA_FORNEC_NAO_ORIGINAL SidaFornecNaoOriginal, 
                                     SENSEDIA_URL SensediaUrl, 
                                     SENSEDIA_CLIENT_ID SensediaClientId, 
                                     SENSEDIA_CLIENT_SECRET SensediaClientSecret, 
                                     SENSEDIA_HOMOLOG SensediaHomolog, 
                                     UTILIZA_DIGITAL_APPOINTMENT UtilizaDigitalAppointment, 
                                     URL_WEBHOOK UrlWebhook, 
                                     INTERVALO_DIGITAL_APPOINTMENT IntervaloDigitalAppointment, 
                                     ITENS_POR_PAGINA ItensPorPagina, 
                                     PRECO_DIGITAL_APPOINTMENT PrecoDigitalAppointment, 
                                     USUARIOS_NOTIF_WEBHOOK UsuarioNotifWebhook, 
                                     TIPO_SERVICO_DIGITAL_MAN TipoServicoDigitalman, 
                                     TIPO_SERVICO_DIGITAL_REV TipoServicoDigitalRev
                                FROM HON_PARAMETRO
                               WHERE NUMERO_DN = :numeroDN";
            #endregion

            // The filter uses NUMERO_DN alone, and nothing in the query limits the match to one
            // row, so the result for a NUMERO_DN shared by several dealerships depends on how
            // DbContext.Obter handles more than one row.
            return DbContext.Obter<HonParametroModel>(comando, new { numeroDN }, transaction);
        }
    }
}
