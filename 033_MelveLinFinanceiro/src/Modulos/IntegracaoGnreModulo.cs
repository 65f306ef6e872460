/*
 * Connects a branch to the national GNRE portal for state tax collection slips. It keeps
 * per-branch settings and certificate data, per-state tax codes and revenue lists, and a log of
 * every batch sent. Each portal call reads the settings first, picks the production or
 * homologation address from GnreAmbiente, wraps an XML message in a SOAP 1.2 envelope and posts it
 * with the branch's client certificate. Sending writes a FIN_GNRE_DADOS row as P or R, and a
 * result query later moves P to F once guides appear. RotinaGnre runs both steps for every branch
 * flagged for automatic generation.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.GNRE;
using MelveLin.DTO.Models.Financeiro.Integracao.Gnre;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Integração com o portal GNRE (Guia Nacional de Recolhimento de Tributos Estaduais): cadastro dos
    /// parâmetros (colunas GNRE_* de FIN_PARAMETRO e o certificado GNRE de GER_REVENDA), dos impostos por UF
    /// (FIN_GNRE_UF_IMPOSTO), das receitas por UF (FIN_GNRE_RECEITAS) e dos lotes enviados (FIN_GNRE_DADOS),
    /// e os três serviços SOAP 1.2 do portal (GnreConfigUF, GnreLoteRecepcao, GnreResultadoLote), chamados com
    /// o certificado digital do cliente e a URL do ambiente cadastrada nos parâmetros.
    /// </summary>
    public class IntegracaoGnreModulo : BaseModulo
    {
        /// <summary>
        /// Namespace of the message payloads. The three service namespaces below qualify the SOAP
        /// header and body wrappers, and each also forms the action name by appending the
        /// operation.
        /// </summary>
        private const string NsPortal = "http://www.gnre.pe.gov.br";
        private const string NsConfigUf = "http://www.gnre.pe.gov.br/webservice/GnreConfigUF";
        private const string NsLoteRecepcao = "http://www.gnre.pe.gov.br/webservice/GnreLoteRecepcao";
        private const string NsResultadoLote = "http://www.gnre.pe.gov.br/webservice/GnreResultadoLote";
        /// <summary>
        /// SOAP 1.2 envelope namespace, also declared on the envelope with the soap12 prefix.
        /// </summary>
        private const string NsSoap12 = "http://www.w3.org/2003/05/soap-envelope";

        #region Parâmetros

        /// <summary>
        /// Lê os parâmetros GNRE da empresa/revenda; sem registro, erro.
        /// </summary>
        public FinGnreParametrosModel ObterParametrosGnre(int empresa, int revenda)
        {
            // GER_REVENDA is joined because the certificate path and password are stored on the
            // branch row. The inner join means a branch with FIN_PARAMETRO settings but no
            // GER_REVENDA row is reported as having no settings.
            const string sql = @"SELECT FP.EMPRESA Empresa,
                                        FP.REVENDA Revenda,
                                        FP.GNRE_VERSAO GnreVersao,
                                        FP.GNRE_AMBIENTE GnreAmbiente,
                                        FP.GNRE_GERACAO_AUTOMATICA GnreGeracaoAutomatica,
                                        FP.GNRE_DIAS_VENCIMENTO GnreDiasVencimento,
                                        FP.GNRE_DTA_INICIO_AUTOMACAO DataInicioAutomacao,
                                        FP.GNRE_DIRETORIO GnreDiretorio,
                                        FP.GNRE_BANCO_REMESSA GnreBancoRemessa,
                                        REV.PASSWORD_CERTIFICADO_GNRE PasswordCertificado,
                                        REV.PATH_CERTIFICADO_GNRE PathCertificado,
                                        FP.GNRE_WS_HOMO_CONFIG_UF GnreWSHomoConfigUF,
                                        FP.GNRE_WS_HOMO_LOTE_RECEPCAO GnreWSHomoLoteRecepcao,
                                        FP.GNRE_WS_HOMO_RESULTADO_LOTE GnreWSHomoResultadoLote,
                                        FP.GNRE_WS_PROD_CONFIG_UF GnreWSProdConfigUF,
                                        FP.GNRE_WS_PROD_LOTE_RECEPCAO GnreWSProdLoteRecepcao,
                                        FP.GNRE_WS_PROD_RESULTADO_LOTE GnreWSProdResultadoLote
                                   FROM FIN_PARAMETRO FP
                                  INNER JOIN GER_REVENDA REV ON REV.EMPRESA = FP.EMPRESA AND REV.REVENDA = FP.REVENDA
                                  WHERE FP.EMPRESA = :empresa
                                    AND FP.REVENDA = :revenda";

            var parametros = DbContext.Obter<FinGnreParametrosModel>(sql, new { empresa, revenda });
            // Every portal call starts here, so a branch without settings fails before any XML is
            // built or sent.
            if (parametros == null)
                throw new BeltaroException($"Parâmetros financeiros não encontrados para a empresa {empresa} e revenda {revenda}.");
            return parametros;
        }

        /// <summary>
        /// Grava os parâmetros GNRE em FIN_PARAMETRO e, quando informados, o caminho e a senha do
        /// certificado GNRE em GER_REVENDA.
        /// </summary>
        public void CadastrarParametrosGnre(FinGnreParametrosModel model)
        {
            const string sqlParametro = @"UPDATE FIN_PARAMETRO
                                             SET GNRE_VERSAO = :GnreVersao,
                                                 GNRE_AMBIENTE = :GnreAmbiente,
                                                 GNRE_GERACAO_AUTOMATICA = :GnreGeracaoAutomatica,
                                                 GNRE_DIAS_VENCIMENTO = :GnreDiasVencimento,
                                                 GNRE_DTA_INICIO_AUTOMACAO = :DataInicioAutomacao,
                                                 GNRE_DIRETORIO = :GnreDiretorio,
                                                 GNRE_BANCO_REMESSA = :GnreBancoRemessa,
                                                 GNRE_WS_HOMO_CONFIG_UF = :GnreWSHomoConfigUF,
                                                 GNRE_WS_HOMO_LOTE_RECEPCAO = :GnreWSHomoLoteRecepcao,
                                                 GNRE_WS_HOMO_RESULTADO_LOTE = :GnreWSHomoResultadoLote,
                                                 GNRE_WS_PROD_CONFIG_UF = :GnreWSProdConfigUF,
                                                 GNRE_WS_PROD_LOTE_RECEPCAO = :GnreWSProdLoteRecepcao,
                                                 GNRE_WS_PROD_RESULTADO_LOTE = :GnreWSProdResultadoLote
                                           WHERE EMPRESA = :Empresa
                                             AND REVENDA = :Revenda";

            // GnreGeracaoAutomatica is converted to its string form before binding, with null
            // staying null. RotinaGnre later selects branches whose column equals 'S'.
            var alterados = DbContext.Execute(sqlParametro, new
            {
                model.GnreVersao,
                model.GnreAmbiente,
                GnreGeracaoAutomatica = model.GnreGeracaoAutomatica?.ToString(),
                model.GnreDiasVencimento,
                model.DataInicioAutomacao,
                model.GnreDiretorio,
                model.GnreBancoRemessa,
                model.GnreWSHomoConfigUF,
                model.GnreWSHomoLoteRecepcao,
                model.GnreWSHomoResultadoLote,
                model.GnreWSProdConfigUF,
                model.GnreWSProdLoteRecepcao,
                model.GnreWSProdResultadoLote,
                model.Empresa,
                model.Revenda
            });

            // A zero row count means no FIN_PARAMETRO row exists for the branch. This method only
            // updates and never creates the row, so the error is raised instead.
            if (alterados == 0)
                throw new BeltaroException($"Parâmetros financeiros não encontrados para a empresa {model.Empresa} e revenda {model.Revenda}.");

            // The certificate columns are written only when a path or a password is given, so an
            // edit that sends neither keeps the stored certificate data.
            if (!string.IsNullOrEmpty(model.PathCertificado) || !string.IsNullOrEmpty(model.PasswordCertificado))
            {
                const string sqlCertificado = @"UPDATE GER_REVENDA
                                                   SET PATH_CERTIFICADO_GNRE = :PathCertificado,
                                                       PASSWORD_CERTIFICADO_GNRE = :PasswordCertificado
                                                 WHERE EMPRESA = :Empresa
                                                   AND REVENDA = :Revenda";
                DbContext.Execute(sqlCertificado, new { model.PathCertificado, model.PasswordCertificado, model.Empresa, model.Revenda });
            }
        }

        #endregion Parâmetros

        #region Impostos por UF

        /// <summary>
        /// Shared select for the per-state tax codes. Callers append either an ORDER BY or extra
        /// key filters, so the text must keep ending with the WHERE conditions.
        /// </summary>
        private const string SelectUFImposto = @"SELECT EMPRESA Empresa,
                                                        REVENDA Revenda,
                                                        TIPO_IMPOSTO TipoImposto,
                                                        UF UF,
                                                        COD_RECEITA CodReceita,
                                                        COD_DETALHAMENTO CodDetalhamento,
                                                        COD_PROD_GNRE_PECA CodProdGnrePeca,
                                                        COD_PROD_GNRE_VEIC_NOVO CodProdGnreVeicNovo,
                                                        COD_PROD_GNRE_VEIC_USADO CodProdGnreVeicUsado
                                                   FROM FIN_GNRE_UF_IMPOSTO
                                                  WHERE EMPRESA = :empresa
                                                    AND REVENDA = :revenda";

        public List<FinGnreUFImpostoModel> ObterListaFinGnreUFImposto(int empresa, int revenda)
        {
            // Sorted by state, then by tax type.
            return DbContext.ObterLista<FinGnreUFImpostoModel>(SelectUFImposto + " ORDER BY UF, TIPO_IMPOSTO", new { empresa, revenda });
        }

        /// <summary>
        /// Looks up one row by its full key: branch, tax type and state. The char tax type is bound
        /// as a one-character string to match the column.
        /// </summary>
        private FinGnreUFImpostoModel ObterFinGnreUFImposto(int empresa, int revenda, char tipoImposto, string uf)
        {
            return DbContext.Obter<FinGnreUFImpostoModel>(SelectUFImposto + " AND TIPO_IMPOSTO = :tipoImposto AND UF = :uf",
                new { empresa, revenda, tipoImposto = tipoImposto.ToString(), uf });
        }

        public void CadastrarFinGnreUFImposto(FinGnreUFImpostoModel model)
        {
            // Duplicates are rejected by reading first, so the insert only runs when no row with
            // the same branch, type and state exists.
            if (ObterFinGnreUFImposto(model.Empresa, model.Revenda, model.TipoImposto, model.UF) != null)
                throw new BeltaroException($"Imposto {model.TipoImposto} já cadastrado para a UF {model.UF}.");

            const string sql = @"INSERT INTO FIN_GNRE_UF_IMPOSTO (EMPRESA, REVENDA, TIPO_IMPOSTO, UF, COD_RECEITA, COD_DETALHAMENTO,
                                                                  COD_PROD_GNRE_PECA, COD_PROD_GNRE_VEIC_NOVO, COD_PROD_GNRE_VEIC_USADO)
                                 VALUES (:Empresa, :Revenda, :TipoImposto, :UF, :CodReceita, :CodDetalhamento,
                                         :CodProdGnrePeca, :CodProdGnreVeicNovo, :CodProdGnreVeicUsado)";
            DbContext.Execute(sql, ParametrosUFImposto(model));
        }

        /// <summary>
        /// Atualiza o imposto identificado por empresa/revenda do corpo e tipo/UF da rota com os valores do corpo.
        /// </summary>
        public void AtualizarFinGnreUFImposto(char tipoImposto, string uf, FinGnreUFImpostoModel model)
        {
            // The key itself can change. WHERE matches the current type and state that come as
            // arguments, while SET writes the model's values; for example, arguments 'I' and SP
            // with a model of type 'F' move that row to type F.
            const string sql = @"UPDATE FIN_GNRE_UF_IMPOSTO
                                    SET TIPO_IMPOSTO = :TipoImposto,
                                        UF = :UF,
                                        COD_RECEITA = :CodReceita,
                                        COD_DETALHAMENTO = :CodDetalhamento,
                                        COD_PROD_GNRE_PECA = :CodProdGnrePeca,
                                        COD_PROD_GNRE_VEIC_NOVO = :CodProdGnreVeicNovo,
                                        COD_PROD_GNRE_VEIC_USADO = :CodProdGnreVeicUsado
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND TIPO_IMPOSTO = :TipoImpostoAtual
                                    AND UF = :UFAtual";
            // Starts from the same parameter set as the insert, then adds the current key under
            // separate names so it does not clash with the new values.
            var parametros = ParametrosUFImposto(model);
            parametros.Add("TipoImpostoAtual", tipoImposto.ToString());
            parametros.Add("UFAtual", uf);

            // No matching row means nothing was updated, which is reported as not found.
            if (DbContext.Execute(sql, parametros) == 0)
                throw new BeltaroException($"Imposto {tipoImposto} da UF {uf} não encontrado.");
        }

        public void DeletarFinGnreUFImposto(int empresa, int revenda, char tipoImposto, string uf)
        {
            const string sql = @"DELETE FROM FIN_GNRE_UF_IMPOSTO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND TIPO_IMPOSTO = :tipoImposto
                                    AND UF = :uf";
            // Same zero-row rule as the update: deleting a key that does not exist raises an
            // error.
            if (DbContext.Execute(sql, new { empresa, revenda, tipoImposto = tipoImposto.ToString(), uf }) == 0)
                throw new BeltaroException($"Imposto {tipoImposto} da UF {uf} não encontrado.");
        }

        /// <summary>
        /// DynamicParameters is used instead of an anonymous object so AtualizarFinGnreUFImposto
        /// can add its extra key parameters. TipoImposto is bound as a string.
        /// </summary>
        private static Dapper.DynamicParameters ParametrosUFImposto(FinGnreUFImpostoModel model)
        {
            var parametros = new Dapper.DynamicParameters();
            parametros.Add("Empresa", model.Empresa);
            parametros.Add("Revenda", model.Revenda);
            parametros.Add("TipoImposto", model.TipoImposto.ToString());
            parametros.Add("UF", model.UF);
            parametros.Add("CodReceita", model.CodReceita);
            parametros.Add("CodDetalhamento", model.CodDetalhamento);
            parametros.Add("CodProdGnrePeca", model.CodProdGnrePeca);
            parametros.Add("CodProdGnreVeicNovo", model.CodProdGnreVeicNovo);
            parametros.Add("CodProdGnreVeicUsado", model.CodProdGnreVeicUsado);
            return parametros;
        }

        #endregion Impostos por UF

        #region Receitas

        /// <summary>
        /// Consulta no portal a configuração da UF e troca as receitas gravadas da UF (FIN_GNRE_RECEITAS)
        /// pelas devolvidas.
        /// </summary>
        public void AtualizarReceitas(AtualizarReceitasModel model)
        {
            // The portal is called before any transaction opens, so a failed call or an empty
            // reply leaves the stored revenues untouched.
            var configuracao = GnreConfigUF(new GnreConfigUFModel { Empresa = model.Empresa, Revenda = model.Revenda, UF = model.UF });
            // An empty list is treated as an error rather than as a clear-out, and the message
            // carries the portal's situation code and text.
            if (configuracao.Receitas == null || configuracao.Receitas.Count == 0)
                throw new BeltaroException($"O portal GNRE não retornou receitas para a UF {model.UF}: {configuracao.CodigoSituacao} - {configuracao.DescricaoSituacao}");

            // The delete and all inserts share one transaction. Any failed insert rolls back the
            // delete as well, so the state never ends up with a partial list.
            var transacao = DbContext.IniciaTransacao();
            try
            {
                // Rows are keyed by state only, so this replaces the state's list as a whole.
                DbContext.Execute("DELETE FROM FIN_GNRE_RECEITAS WHERE UF = :UF", new { model.UF }, transacao);
                foreach (var receita in configuracao.Receitas)
                {
                    // The code is the integer parsed from the reply. The description is cut to its
                    // first 255 characters.
                    DbContext.Execute("INSERT INTO FIN_GNRE_RECEITAS (UF, COD_RECEITA, DES_RECEITA) VALUES (:UF, :CodReceita, :DesReceita)",
                        new { receita.UF, receita.CodReceita, DesReceita = Limitar(receita.DesReceita, 255) }, transacao);
                }
                DbContext.FazCommit(transacao);
            }
            catch
            {
                DbContext.FazRollback(transacao);
                throw;
            }
        }

        #endregion Receitas

        #region Serviços do portal

        /// <summary>
        /// Serviço GnreConfigUF: configuração da UF (exigências e receitas), opcionalmente de uma receita.
        /// </summary>
        public GnreConfigUfResponse GnreConfigUF(GnreConfigUFModel model)
        {
            var parametros = ObterParametrosGnre(model.Empresa, model.Revenda);
            XNamespace ns = NsPortal;
            // The message carries the environment code and the state. The revenue element is added
            // only when Receita is positive, so 0 asks for the configuration of the whole state.
            var consulta = new XElement(ns + "TConsultaConfigUf",
                new XElement(ns + "ambiente", parametros.GnreAmbiente),
                new XElement(ns + "uf", model.UF));
            if (model.Receita > 0)
                consulta.Add(new XElement(ns + "receita", model.Receita));

            // GnreAmbiente 1 picks the production address; any other value picks homologation. The
            // same rule is repeated in the other two services.
            var url = parametros.GnreAmbiente == 1 ? parametros.GnreWSProdConfigUF : parametros.GnreWSHomoConfigUF;
            // This service always sends data version 1.00, regardless of the GNRE version in the
            // settings.
            var retorno = ChamarServico(parametros, url, NsConfigUf, NsConfigUf + "/consultar", "1.00", consulta);
            return LerConfigUf(retorno, model.UF);
        }

        /// <summary>
        /// Serviço GnreLoteRecepcao: monta a guia da nota (imposto do tipo informado, receita conforme
        /// FIN_GNRE_UF_IMPOSTO), envia o lote e grava o envio em FIN_GNRE_DADOS. Devolve a situação e o recibo.
        /// </summary>
        public string GnreRecepcaoLote(GnreRecepcaoLoteModel request)
        {
            var parametros = ObterParametrosGnre(request.Empresa, request.Revenda);
            // The tax row for the note's state and tax type supplies the revenue and detail codes
            // for the guide. Without it nothing is sent and nothing is logged.
            var imposto = ObterFinGnreUFImposto(request.Empresa, request.Revenda, request.TipoImposto, request.UF);
            if (imposto == null)
                throw new BeltaroException($"Imposto {request.TipoImposto} não cadastrado para a UF {request.UF}.");
            // Issuer data comes from the branch itself. MontarLote strips CNPJ and CEP down to
            // digits and cuts name, address and city to 60 characters.
            var emitente = DbContext.Obter<EmitenteGnre>(@"SELECT CNPJ Cnpj, RAZAO_SOCIAL RazaoSocial, ENDERECO Endereco,
                                                                   CIDADE Cidade, UF Uf, CEP Cep
                                                              FROM GER_REVENDA
                                                             WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { request.Empresa, request.Revenda });
            if (emitente == null)
                throw new BeltaroException($"Revenda {request.Revenda} da empresa {request.Empresa} não encontrada.");

            // An empty GNRE version falls back to 2.00. The chosen value goes into both version
            // attributes of the batch and into the SOAP header.
            var versao = string.IsNullOrEmpty(parametros.GnreVersao) ? "2.00" : parametros.GnreVersao;
            // The due date is today plus the configured number of days; with 5 it is five days
            // from today, and with no setting it is today.
            var vencimento = DateTime.Today.AddDays(parametros.GnreDiasVencimento ?? 0);
            var lote = MontarLote(versao, request, imposto, emitente, vencimento);

            var url = parametros.GnreAmbiente == 1 ? parametros.GnreWSProdLoteRecepcao : parametros.GnreWSHomoLoteRecepcao;
            var retorno = ChamarServico(parametros, url, NsLoteRecepcao, NsLoteRecepcao + "/processar", versao, lote);

            // Reply fields are found by local name, so namespaces are ignored. A missing element
            // gives null, and the TryParse calls below turn null or bad text into null columns;
            // the receipt date is parsed with invariant culture.
            var codigo = Valor(retorno, "situacaoRecepcao", "codigo");
            var descricao = Valor(retorno, "situacaoRecepcao", "descricao");
            var recibo = Valor(retorno, "recibo", "numero");
            var dataRecibo = Valor(retorno, "recibo", "dataHoraRecibo");
            var tempo = Valor(retorno, "recibo", "tempoEstimadoProc");

            // The next sequence is the table's highest value plus one, so an empty table starts at
            // 1.
            var sequencia = DbContext.ExecuteScalar<long>("SELECT COALESCE(MAX(SEQUENCIA_GNRE), 0) + 1 FROM FIN_GNRE_DADOS");
            const string sqlDados = @"INSERT INTO FIN_GNRE_DADOS (SEQUENCIA_GNRE, EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,
                                                                  TIPO_TRANSACAO, CONTADOR, AMBIENTE, DTA_ENVIO, COD_RETORNO, DES_RETORNO,
                                                                  NUMERO_RECIBO, DTA_RECIBO, TEMPO_EST_PROC, XML_DADOS_GNRE, STATUS, TIPO_IMPOSTO)
                                      VALUES (:SequenciaGnre, :Empresa, :Revenda, :NumeroNotaFiscal, :SerieNotaFiscal,
                                              :TipoTransacao, :Contador, :Ambiente, :DtaEnvio, :CodRetorno, :DesRetorno,
                                              :NumeroRecibo, :DtaRecibo, :TempoEstProc, :XmlDadosGnre, :Status, :TipoImposto)";
            // The log row is written whether the batch was accepted or rejected, so a rejection is
            // recorded before the exception below. Because ObterNotasPendentesGnre skips notes
            // with any row here, the automatic routine does not send that note again.
            DbContext.Execute(sqlDados, new
            {
                SequenciaGnre = sequencia,
                request.Empresa,
                request.Revenda,
                request.NumeroNotaFiscal,
                request.SerieNotaFiscal,
                request.TipoTransacao,
                request.Contador,
                Ambiente = parametros.GnreAmbiente,
                DtaEnvio = DateTime.Now,
                CodRetorno = int.TryParse(codigo, out var cod) ? cod : (int?)null,
                DesRetorno = Limitar(descricao, 255),
                NumeroRecibo = long.TryParse(recibo, out var rec) ? rec : (long?)null,
                DtaRecibo = DateTime.TryParse(dataRecibo, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dta) ? dta : (DateTime?)null,
                TempoEstProc = int.TryParse(tempo, out var tmp) ? tmp : (int?)null,
                XmlDadosGnre = lote.ToString(SaveOptions.DisableFormatting),
                // P: lote recebido, aguardando o resultado; R: lote rejeitado na recepção.
                Status = string.IsNullOrEmpty(recibo) ? "R" : "P",
                TipoImposto = request.TipoImposto.ToString()
            });

            // A missing receipt number is the rejection signal. On success the returned text joins
            // the code, the description and the receipt.
            if (string.IsNullOrEmpty(recibo))
                throw new BeltaroException($"Lote GNRE rejeitado: {codigo} - {descricao}");
            return $"{codigo} - {descricao}. Recibo: {recibo}";
        }

        /// <summary>
        /// Serviço GnreResultadoLote: consulta o resultado do lote do recibo, grava a situação em
        /// FIN_GNRE_DADOS e devolve o XML de resposta do portal.
        /// </summary>
        public string GnreResultadoLote(GnreResultadoLoteModel request)
        {
            var parametros = ObterParametrosGnre(request.Empresa, request.Revenda);
            XNamespace ns = NsPortal;
            // Queries by receipt. The PDF and payment-file flags are added only when non-empty.
            var consulta = new XElement(ns + "TConsLote_GNRE",
                new XElement(ns + "ambiente", parametros.GnreAmbiente),
                new XElement(ns + "numeroRecibo", request.NumeroRecibo));
            if (!string.IsNullOrEmpty(request.IncluirPDFGuias))
                consulta.Add(new XElement(ns + "incluirPDFGuias", request.IncluirPDFGuias));
            if (!string.IsNullOrEmpty(request.IncluirArquivoPagamento))
                consulta.Add(new XElement(ns + "incluirArquivoPagamento", request.IncluirArquivoPagamento));

            var url = parametros.GnreAmbiente == 1 ? parametros.GnreWSProdResultadoLote : parametros.GnreWSHomoResultadoLote;
            var retorno = ChamarServico(parametros, url, NsResultadoLote, NsResultadoLote + "/consultar", "1.00", consulta);

            // In this reply the processing code is under situacaoProcess, not under
            // situacaoRecepcao as in the send reply.
            var codigo = Valor(retorno, "situacaoProcess", "codigo");
            var descricao = Valor(retorno, "situacaoProcess", "descricao");
            // Com guias no resultado o lote foi processado (F); sem elas continua em processamento (P).
            var processado = retorno.Descendants().Any(e => e.Name.LocalName == "guia");

            // Updates every FIN_GNRE_DADOS row of the branch that has this receipt. A receipt that
            // is not numeric becomes null and matches no row, and an update that touches nothing
            // raises no error.
            const string sql = @"UPDATE FIN_GNRE_DADOS
                                    SET COD_RETORNO = :CodRetorno,
                                        DES_RETORNO = :DesRetorno,
                                        STATUS = :Status
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND NUMERO_RECIBO = :NumeroRecibo";
            DbContext.Execute(sql, new
            {
                CodRetorno = int.TryParse(codigo, out var cod) ? cod : (int?)null,
                DesRetorno = Limitar(descricao, 255),
                Status = processado ? "F" : "P",
                request.Empresa,
                request.Revenda,
                NumeroRecibo = long.TryParse(request.NumeroRecibo, out var rec) ? rec : (long?)null
            });

            // Returns the whole reply element as compact XML.
            return retorno.ToString(SaveOptions.DisableFormatting);
        }

        #endregion Serviços do portal

        #region Rotina automática

        /// <summary>
        /// Rotina do serviço IntegracaoGnreService: para cada empresa/revenda com geração automática ('S'),
        /// envia as guias das notas de saída faturadas desde a data de início para UFs com imposto cadastrado
        /// e ainda sem envio, e consulta o resultado dos lotes em processamento. Os erros de cada nota/lote
        /// são juntados e lançados ao fim, sem parar os demais.
        /// </summary>
        public void RotinaGnre()
        {
            var erros = new List<string>();
            // Only the keys are read here; the full settings of each branch are loaded below
            // through ObterParametrosGnre.
            var revendas = DbContext.ObterLista<FinGnreParametrosModel>(
                @"SELECT EMPRESA Empresa, REVENDA Revenda FROM FIN_PARAMETRO WHERE GNRE_GERACAO_AUTOMATICA = 'S'");

            foreach (var revenda in revendas)
            {
                FinGnreParametrosModel parametros;
                try
                {
                    // A branch whose settings cannot be loaded is recorded and skipped entirely,
                    // including its pending receipts.
                    parametros = ObterParametrosGnre(revenda.Empresa, revenda.Revenda);
                }
                catch (Exception e)
                {
                    erros.Add($"{revenda.Empresa}/{revenda.Revenda}: {e.Message}");
                    continue;
                }

                foreach (var nota in ObterNotasPendentesGnre(parametros))
                {
                    // Sends one batch per tax type with a positive value, so a note can produce up
                    // to three sends. Once any of them is logged, ObterNotasPendentesGnre no
                    // longer returns that note.
                    foreach (var (tipoImposto, valor) in ImpostosDaNota(nota))
                    {
                        try
                        {
                            // UF is the client's state. GnreRecepcaoLote uses it both to find the
                            // tax row and as the favoured state in the guide.
                            GnreRecepcaoLote(new GnreRecepcaoLoteModel
                            {
                                Empresa = nota.Empresa,
                                Revenda = nota.Revenda,
                                UF = nota.UFCliente,
                                NumeroNotaFiscal = nota.NumeroNotaFiscal,
                                SerieNotaFiscal = nota.SerieNotaFiscal,
                                TipoTransacao = nota.TipoTransacao,
                                Contador = nota.Contador,
                                TipoImposto = tipoImposto,
                                Valor = valor
                            });
                        }
                        catch (Exception e)
                        {
                            erros.Add($"{nota.Empresa}/{nota.Revenda} NF {nota.NumeroNotaFiscal}-{nota.SerieNotaFiscal} ({tipoImposto}): {e.Message}");
                        }
                    }
                }

                // Receipts still in P are polled in the same run, including those just sent above.
                // Rejected sends have no receipt and are not selected.
                var recibos = DbContext.ObterListaScalar<long>(
                    @"SELECT DISTINCT NUMERO_RECIBO FROM FIN_GNRE_DADOS
                       WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND STATUS = 'P' AND NUMERO_RECIBO IS NOT NULL",
                    new { revenda.Empresa, revenda.Revenda });
                foreach (var recibo in recibos)
                {
                    try
                    {
                        GnreResultadoLote(new GnreResultadoLoteModel
                        {
                            Empresa = revenda.Empresa,
                            Revenda = revenda.Revenda,
                            NumeroRecibo = recibo.ToString(CultureInfo.InvariantCulture),
                            IncluirPDFGuias = "N",
                            IncluirArquivoPagamento = "N"
                        });
                    }
                    catch (Exception e)
                    {
                        erros.Add($"{revenda.Empresa}/{revenda.Revenda} recibo {recibo}: {e.Message}");
                    }
                }
            }

            // All collected messages are joined with " | " into one exception, so the run reports
            // failure even when most items succeeded.
            if (erros.Count > 0)
                throw new BeltaroException("Erros na rotina GNRE: " + string.Join(" | ", erros));
        }

        /// <summary>
        /// Notas de saída faturadas (STATUS 'F') desde a data de início da automação, para cliente de UF com
        /// imposto cadastrado em FIN_GNRE_UF_IMPOSTO e que ainda não têm envio em FIN_GNRE_DADOS.
        /// </summary>
        private List<DadosNotaGnreModel> ObterNotasPendentesGnre(FinGnreParametrosModel parametros)
        {
            // STATUS 'F' and transaction type 'S' select invoiced outgoing notes. The first EXISTS
            // needs any tax type registered for the client's state, not every type the note
            // carries, so ImpostosDaNota may yield a type that GnreRecepcaoLote then rejects as
            // not registered.
            const string sql = @"SELECT FMC.EMPRESA Empresa,
                                        FMC.REVENDA Revenda,
                                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                        FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                        FMC.TIPO_TRANSACAO TipoTransacao,
                                        FMC.CONTADOR Contador,
                                        CLI.UF UFCliente,
                                        FMC.VAL_FCP_ST ValFcpSt,
                                        FMC.VAL_ICMS_PARTIL_UF_DEST ValIcmsPartilUfDest,
                                        FMC.VAL_ICMS_RETIDO ValIcmsRetido
                                   FROM FAT_MOVIMENTO_CAPA FMC
                                  INNER JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                  INNER JOIN FAT_CLIENTE CLI ON CLI.CLIENTE = FMC.CLIENTE
                                  WHERE FMC.EMPRESA = :Empresa
                                    AND FMC.REVENDA = :Revenda
                                    AND FMC.STATUS = 'F'
                                    AND FTT.TIPO = 'S'
                                    AND FMC.DTA_DOCUMENTO >= :DataInicio
                                    AND EXISTS (SELECT 1 FROM FIN_GNRE_UF_IMPOSTO GUI
                                                 WHERE GUI.EMPRESA = FMC.EMPRESA
                                                   AND GUI.REVENDA = FMC.REVENDA
                                                   AND GUI.UF = CLI.UF)
                                    AND NOT EXISTS (SELECT 1 FROM FIN_GNRE_DADOS GD
                                                     WHERE GD.EMPRESA = FMC.EMPRESA
                                                       AND GD.REVENDA = FMC.REVENDA
                                                       AND GD.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                       AND GD.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                       AND GD.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                       AND GD.CONTADOR = FMC.CONTADOR)";
            // With no start date, the window begins today.
            return DbContext.ObterLista<DadosNotaGnreModel>(sql, new
            {
                parametros.Empresa,
                parametros.Revenda,
                DataInicio = parametros.DataInicioAutomacao ?? DateTime.Today
            });
        }

        /// <summary>
        /// Impostos da nota a recolher por GNRE: 'I' ICMS ST (retido), 'F' FCP ST, 'D' Difal (partilha da UF de destino).
        /// </summary>
        public static IEnumerable<(char TipoImposto, decimal Valor)> ImpostosDaNota(DadosNotaGnreModel nota)
        {
            // Each tax is yielded only when its value is positive; null and zero are skipped. For
            // example, retained 120.00, FCP null and Difal 30.00 yield ('I', 120.00) and then
            // ('D', 30.00).
            if (nota.ValIcmsRetido > 0) yield return ('I', nota.ValIcmsRetido.Value);
            if (nota.ValFcpSt > 0) yield return ('F', nota.ValFcpSt.Value);
            if (nota.ValIcmsPartilUfDest > 0) yield return ('D', nota.ValIcmsPartilUfDest.Value);
        }

        #endregion Rotina automática

        #region XML e SOAP

        /// <summary>
        /// Issuer columns read from GER_REVENDA and mapped by the aliases in GnreRecepcaoLote's
        /// query.
        /// </summary>
        private class EmitenteGnre
        {
            public string Cnpj { get; set; }
            public string RazaoSocial { get; set; }
            public string Endereco { get; set; }
            public string Cidade { get; set; }
            public string Uf { get; set; }
            public string Cep { get; set; }
        }

        /// <summary>
        /// Lote TLote_GNRE com uma guia TDadosGNRE de um item (documento de origem: número da nota, tipo 10;
        /// valor principal: tipo 11 ICMS, tipo 12 FCP).
        /// </summary>
        private static XElement MontarLote(string versao, GnreRecepcaoLoteModel request, FinGnreUFImpostoModel imposto, EmitenteGnre emitente, DateTime vencimento)
        {
            XNamespace ns = NsPortal;
            // The amount is written with two decimals and a dot in any culture, so 1234.5 becomes
            // 1234.50. The same text fills both the item value and valorGNRE.
            var valor = request.Valor.ToString("0.00", CultureInfo.InvariantCulture);
            var item = new XElement(ns + "item", new XElement(ns + "receita", imposto.CodReceita));
            // The detail code is sent only when positive and is padded to six digits, so 123
            // becomes 000123.
            if (imposto.CodDetalhamento > 0)
                item.Add(new XElement(ns + "detalhamentoReceita", imposto.CodDetalhamento.Value.ToString("000000")));
            item.Add(new XElement(ns + "documentoOrigem", new XAttribute("tipo", "10"), request.NumeroNotaFiscal));
            item.Add(new XElement(ns + "dataVencimento", vencimento.ToString("yyyy-MM-dd")));
            // Only 'F' maps to value type 12; 'I' and 'D' both use 11.
            item.Add(new XElement(ns + "valor", new XAttribute("tipo", request.TipoImposto == 'F' ? "12" : "11"), valor));

            // The guide holds exactly one item. dataPagamento repeats the due date, and the issuer
            // is identified by CNPJ only.
            var guia = new XElement(ns + "TDadosGNRE", new XAttribute("versao", versao),
                new XElement(ns + "ufFavorecida", request.UF),
                new XElement(ns + "tipoGnre", "0"),
                new XElement(ns + "contribuinteEmitente",
                    new XElement(ns + "identificacao", new XElement(ns + "CNPJ", SoDigitos(emitente.Cnpj))),
                    new XElement(ns + "razaoSocial", Limitar(emitente.RazaoSocial, 60)),
                    new XElement(ns + "endereco", Limitar(emitente.Endereco, 60)),
                    new XElement(ns + "municipio", Limitar(emitente.Cidade, 60)),
                    new XElement(ns + "uf", emitente.Uf),
                    new XElement(ns + "cep", SoDigitos(emitente.Cep))),
                new XElement(ns + "itensGNRE", item),
                new XElement(ns + "valorGNRE", valor),
                new XElement(ns + "dataPagamento", vencimento.ToString("yyyy-MM-dd")));

            // The batch and its guide carry the same version attribute.
            return new XElement(ns + "TLote_GNRE", new XAttribute("versao", versao), new XElement(ns + "guias", guia));
        }

        /// <summary>
        /// Collects every descendant named receita that has a codigo attribute, at any depth.
        /// Entries with a non-numeric code are skipped, and each revenue gets the reply's state or,
        /// when that is missing, the requested one.
        /// </summary>
        private static GnreConfigUfResponse LerConfigUf(XElement retorno, string uf)
        {
            var resposta = new GnreConfigUfResponse
            {
                UF = Valor(retorno, "uf") ?? uf,
                CodigoSituacao = Valor(retorno, "situacaoConsulta", "codigo"),
                DescricaoSituacao = Valor(retorno, "situacaoConsulta", "descricao"),
                ExigeUfFavorecida = Valor(retorno, "exigeUfFavorecida"),
                ExigeReceita = Valor(retorno, "exigeReceita"),
                XmlRetorno = retorno.ToString(SaveOptions.DisableFormatting),
                Receitas = new List<FinGnreReceitasModel>()
            };
            foreach (var receita in retorno.Descendants().Where(e => e.Name.LocalName == "receita" && e.Attribute("codigo") != null))
            {
                if (int.TryParse((string)receita.Attribute("codigo"), out var codigo))
                    resposta.Receitas.Add(new FinGnreReceitasModel { UF = resposta.UF, CodReceita = codigo, DesReceita = (string)receita.Attribute("descricao") });
            }
            return resposta;
        }

        /// <summary>
        /// Texto do primeiro elemento com o caminho de nomes locais dado (ex.: "recibo", "numero").
        /// </summary>
        private static string Valor(XElement raiz, params string[] caminho)
        {
            // Each step searches all descendants of the current matches, not just their children,
            // so intermediate levels are skipped. For example, ("recibo", "numero") finds any
            // numero below any recibo and takes the first in document order.
            IEnumerable<XElement> atuais = new[] { raiz };
            foreach (var nome in caminho)
                atuais = atuais.SelectMany(e => e.Descendants()).Where(e => e.Name.LocalName == nome);
            // Returns null when any step finds nothing.
            return atuais.FirstOrDefault()?.Value;
        }

        /// <summary>
        /// Keeps only the digits, so "12.345-67" becomes "1234567"; null stays null.
        /// </summary>
        private static string SoDigitos(string valor) => valor == null ? null : new string(valor.Where(char.IsDigit).ToArray());

        /// <summary>
        /// Returns the first tamanho characters, or the value unchanged when it is null or already
        /// short enough.
        /// </summary>
        private static string Limitar(string valor, int tamanho) => valor == null || valor.Length <= tamanho ? valor : valor.Substring(0, tamanho);

        /// <summary>
        /// Certificado GNRE da revenda (GER_REVENDA.PATH_CERTIFICADO_GNRE, senha criptografada em PASSWORD_CERTIFICADO_GNRE).
        /// </summary>
        private static X509Certificate2 CarregarCertificado(FinGnreParametrosModel parametros)
        {
            // Both path and password must be present before any load is tried.
            if (string.IsNullOrEmpty(parametros.PathCertificado) || string.IsNullOrEmpty(parametros.PasswordCertificado))
                throw new BeltaroException("Certificado digital GNRE não cadastrado para a revenda.");
            try
            {
                // Any failure in decrypting or loading, such as a wrong path, a wrong password or
                // a bad file, is replaced by the same message, and the original exception is not
                // kept.
                var senha = BeltaroUtilsComponentes.DeCript(parametros.PasswordCertificado);
                // The key goes to the machine key store and is marked exportable.
                return new X509Certificate2(parametros.PathCertificado, senha, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
            }
            catch (Exception)
            {
                throw new BeltaroException("Certificado Digital GNRE não encontrado!");
            }
        }

        /// <summary>
        /// Envelope SOAP 1.2 do portal: cabeçalho gnreCabecMsg (versaoDados) e corpo gnreDadosMsg com a mensagem;
        /// enviado com o certificado do cliente. Devolve o conteúdo de gnreRespostaMsg.
        /// </summary>
        private static XElement ChamarServico(FinGnreParametrosModel parametros, string url, string nsServico, string acao, string versaoDados, XElement mensagem)
        {
            // An empty address fails before the certificate is loaded. The message names the
            // service by the last segment of its namespace, for example GnreLoteRecepcao.
            if (string.IsNullOrWhiteSpace(url))
                throw new BeltaroException($"URL do serviço GNRE ({nsServico.Substring(nsServico.LastIndexOf('/') + 1)}) não cadastrada para o ambiente {parametros.GnreAmbiente}.");

            XNamespace soap = NsSoap12;
            XNamespace ns = nsServico;
            // The header carries versaoDados and the body wraps the payload unchanged inside
            // gnreDadosMsg. Both wrappers use the service namespace, while the payload keeps the
            // portal namespace.
            var envelope = new XElement(soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap12", NsSoap12),
                new XElement(soap + "Header", new XElement(ns + "gnreCabecMsg", new XElement(ns + "versaoDados", versaoDados))),
                new XElement(soap + "Body", new XElement(ns + "gnreDadosMsg", mensagem)));

            // Certificate, handler, client and content are disposed when the method ends. A new
            // client with a two-minute timeout is built for every call.
            using var certificado = CarregarCertificado(parametros);
            using var handler = new HttpClientHandler();
            // Manual mode makes the handler present only the certificates added to
            // ClientCertificates, here the branch certificate.
            handler.ClientCertificateOptions = ClientCertificateOption.Manual;
            handler.ClientCertificates.Add(certificado);
            using var client = new HttpClient(handler) { Timeout = TimeSpan.FromMinutes(2) };
            using var conteudo = new StringContent(envelope.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
            // SOAP 1.2 carries the action as a parameter of the content type instead of a separate
            // header.
            conteudo.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse($"application/soap+xml; charset=utf-8; action=\"{acao}\"");

            // Blocks on the async calls, so this method and its callers stay synchronous.
            var resposta = client.PostAsync(url, conteudo).GetAwaiter().GetResult();
            var texto = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // The body is read before the status check so that a failure message can include the
            // response text.
            if (!resposta.IsSuccessStatusCode)
                throw new BeltaroException($"Erro na chamada do serviço GNRE ({(int)resposta.StatusCode}): {texto}");

            // A reply that is not well-formed XML throws here.
            var documento = XDocument.Parse(texto);
            var corpo = documento.Descendants().FirstOrDefault(e => e.Name.LocalName == "gnreRespostaMsg");
            // Returns the first child of gnreRespostaMsg. When that wrapper is missing or empty,
            // the whole document root is returned, and the callers' Valor lookups run against it
            // instead.
            return corpo?.Elements().FirstOrDefault() ?? documento.Root;
        }

        #endregion XML e SOAP
    }
}
