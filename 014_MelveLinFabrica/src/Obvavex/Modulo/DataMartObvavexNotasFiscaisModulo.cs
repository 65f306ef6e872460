/*
 * Reads one branch's invoice rows of the kind chosen in NotaFiscalDadosModel and posts each row as
 * JSON to the Obvavex datamart. TransmitirNotasFiscais picks the model type, endpoint, query and
 * key selectors and hands them to the generic Transmitir. Transmitir checks the branch and feed
 * flags, runs the query, gets one token, then posts and records every row. The three queries share
 * the header joins and a NOT EXISTS filter on CHE_PROCESSOS_OBVAVEX. Rows recorded with SITUACAO
 * 'S' drop out of later passes, while rows recorded with 'E' are read and posted again.
 */
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Obvavex.Modulo
{
    /// <summary>
    /// Sends the branch's invoices to the Obvavex datamart: "P" the parts lines (sta_nfpcs), "S" the
    /// service lines (sta_nfsrv), "G" the invoice headers (sta_nf). Each invoice line is posted on
    /// its own and recorded in CHE_PROCESSOS_OBVAVEX under its invoice key, so a line accepted once
    /// ('S') is not sent again.
    /// </summary>
    public class DataMartObvavexNotasFiscaisModulo : DatamartObvavexModulo
    {
        /// <summary>
        /// Holds the company, branch and invoice kind for every call; Empresa and Revenda also bind
        /// the query parameters and go into the process records.
        /// </summary>
        private readonly NotaFiscalDadosModel dadosNotaFiscal;
        /// <summary>
        /// Built once in the constructor and reused for every row serialized in Transmitir.
        /// </summary>
        private readonly JsonSerializerSettings settingsJson;

        /// <summary>
        /// The base constructor gets Empresa and Revenda as strings and loads the branch settings
        /// from CHE_PARAMETRO, so parametros is filled before Transmitir runs; a branch with no
        /// settings row ends up with every feed switched off.
        /// </summary>
        public DataMartObvavexNotasFiscaisModulo(NotaFiscalDadosModel dadosNotaFiscal)
            : base(dadosNotaFiscal.Empresa.ToString(), dadosNotaFiscal.Revenda.ToString())
        {
            this.dadosNotaFiscal = dadosNotaFiscal;
            // Dates go as UTC with a literal Z, as in the other datamart feeds.
            settingsJson = new JsonSerializerSettings
            {
                DateFormatString = "yyyy-MM-ddTHH:mm:ssZ",
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };
        }

        /// <summary>
        /// Sends the invoices of the kind in TipoNotaFiscalIntegrar. Errors are written to the
        /// SisLog and the count of lines read is returned.
        /// </summary>
        public string TransmitirNotasFiscais()
        {
            // Only the exact codes "P", "S" and "G" are recognised; the match is case-sensitive,
            // and a null kind falls to the default branch.
            switch (dadosNotaFiscal.TipoNotaFiscalIntegrar)
            {
                case "P":
                    // The three cases differ only in model type, operation, endpoint and query.
                    // Their selectors read the key properties that the queries fill through the
                    // OrdemServico, OrdemItem, Contador and TipoTransacao aliases, and they stamp
                    // the branch's dealer code on each row.
                    return Transmitir<DatamartObvavexNotaFiscalPecas>(DatamartOperacoesEnum.NotasFiscaisPecas, "sta_nfpcs", ObterQueryNotaFiscalPecas(),
                        item => new ProcessoObvavexModelNotaFiscal { NumeroNotaFiscal = item.NotaNu, SerieNotaFiscal = item.NotaSr, TipoTransacao = item.TipoTransacao, Contador = item.Contador, OrdemServico = item.OrdemServico, OrdemItem = item.OrdemItem },
                        item => item.DealerCode = parametros.NumeroDn, item => item.Chassi);
                case "S":
                    return Transmitir<DatamartObvavexNotaFiscalServicos>(DatamartOperacoesEnum.NotasFiscaisServicos, "sta_nfsrv", ObterQueryNotaFiscalServicos(),
                        item => new ProcessoObvavexModelNotaFiscal { NumeroNotaFiscal = item.NotaNu, SerieNotaFiscal = item.NotaSr, TipoTransacao = item.TipoTransacao, Contador = item.Contador, OrdemServico = item.OrdemServico, OrdemItem = item.OrdemItem },
                        item => item.DealerCode = parametros.NumeroDn, item => item.Chassi);
                case "G":
                    return Transmitir<DatamartObvavexNotaFiscalGeral>(DatamartOperacoesEnum.NotasFiscaisGerais, "sta_nf", ObterQueryNotaFiscalGeral(),
                        item => new ProcessoObvavexModelNotaFiscal { NumeroNotaFiscal = item.NotaNu, SerieNotaFiscal = item.NotaSr, TipoTransacao = item.TipoTransacao, Contador = item.Contador, OrdemServico = item.OrdemServico, OrdemItem = item.OrdemItem },
                        item => item.DealerCode = parametros.NumeroDn, item => item.Chassi);
                default:
                    // An unknown kind returns a 400 text without touching the database or the
                    // service.
                    return $"StatusDescription: 400,  Retorno: Tipo de nota fiscal '{dadosNotaFiscal.TipoNotaFiscalIntegrar}' não reconhecido.";
            }
        }

        /// <summary>
        /// chaveNotaFiscal gives the invoice key kept with the process record, completaDealer fills
        /// fields not read from the database, and chassi gives the vehicle stored in the record; T
        /// must be a class whose property names match the query aliases.
        /// </summary>
        private string Transmitir<T>(DatamartOperacoesEnum operacao, string endpoint, string query,
            Func<T, ProcessoObvavexModelNotaFiscal> chaveNotaFiscal, Action<T> completaDealer, Func<T, string> chassi) where T : class
        {
            // Counts rows read, not rows accepted: with 3 rows where the service rejects one, the
            // text still reports 3, and the rejected row is recorded with 'E'.
            var retorno = 0;
            try
            {
                // API_INTEGRADOR_ATIVA and this feed's own flag must both be 'S'; otherwise
                // nothing is queried and a 412 text is returned.
                if (!ValidaIntegracao(operacao))
                    return $"StatusDescription: 412,  Retorno: Integração de {operacao} não habilitada.";

                // The CL_ aliases of the query become the names of the model's properties.
                CNPUtils.AlterarAliasSQL(typeof(T), ref query);
                // :Processo is the numeric value of the operation, so the NOT EXISTS filter only
                // looks at records of this same feed; a parts line accepted under
                // NotasFiscaisPecas does not hide a service line.
                var dados = DbContext.ObterLista<T>(query, new
                {
                    CodEmpresa = dadosNotaFiscal.Empresa,
                    CodRevenda = dadosNotaFiscal.Revenda,
                    Processo = (int)operacao
                });

                if (dados.Any())
                {
                    retorno = dados.Count;
                    // The token is requested only when there are rows, once per pass, and reused
                    // for every post; a failed token request throws, and the catch below logs it
                    // before anything is sent.
                    var token = getToken();
                    foreach (var item in dados)
                    {
                        // Runs before serialization so that the dealer code is part of the JSON
                        // body.
                        completaDealer(item);
                        var json = JsonConvert.SerializeObject(item, settingsJson);
                        // The response is recorded whatever its status; a rejected row is not
                        // retried in this pass and is only picked up again by the next query.
                        var resposta = TransmitirObvavex(new DatamartDadosTransmissao { Token = token, Endpoint = endpoint, ArquivoJson = json });

                        var chave = chaveNotaFiscal(item);
                        // LogProcessoObvavexModel carries the invoice number as text, and
                        // ParseProcessosObvavexModel turns it back into an int, so a null number
                        // stays null. CampoString keeps the endpoint, which tells the three feeds
                        // apart in the record.
                        var processo = ParseProcessosObvavexModel(
                            new DadosFabricaModel { Empresa = dadosNotaFiscal.Empresa, Revenda = dadosNotaFiscal.Revenda },
                            operacao,
                            new LogProcessoObvavexModel
                            {
                                NumeroOrdemServico = chave.OrdemServico,
                                NumeroNotaFiscal = chave.NumeroNotaFiscal?.ToString(),
                                SerieNotaFiscal = chave.SerieNotaFiscal,
                                Chassi = chassi(item),
                                CampoString = endpoint,
                                CargaInicial = 'N'
                            },
                            resposta);
                        // ParseProcessosObvavexModel does not fill these four fields, yet the NOT
                        // EXISTS filter matches on TIPO_TRANSACAO, CONTADOR and ORDEM_ITEM.
                        // Without copying them, an accepted row would not be recognised and would
                        // be sent again.
                        processo.TipoTransacao = chave.TipoTransacao;
                        processo.Contador = chave.Contador;
                        processo.OrdemServico = chave.OrdemServico;
                        processo.OrdemItem = chave.OrdemItem;
                        // Written after every post, so rows already posted keep their records if a
                        // later row throws and ends the loop.
                        RegistrarProcessoObvavex(processo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the query, the token, a post or an insert, ends the
                // pass here, and the log text names the invoice kind. The method then returns the
                // same text as a finished pass, with retorno as it stood: the rows read, or 0 if
                // the error came before the read.
                GravarLogErro(ParseToSisLogModel(dadosNotaFiscal.Empresa, dadosNotaFiscal.Revenda, EnumListaOperacoesIntegracaoDatamartObvavex.NotasFiscais, $"TransmitirNotasFiscais {dadosNotaFiscal.TipoNotaFiscalIntegrar} - {ex.Message}"));
            }

            return $"StatusDescription: 200 OK,  Retorno: {retorno}  Notas fiscais transmitidas com sucesso.";
        }

        /// <summary>
        /// Row limit at the start (SQL Server) or in the WHERE (Oracle), as in the other feeds.
        /// </summary>
        private string InicioSelect()
        {
            // On SQL Server the limit fragment follows SELECT directly; on other databases the
            // select list starts plain and the limit goes in through FimSelect.
            return DbContext.IsSqlServer() ? $"SELECT {limitarBuscaSQL()}" : "SELECT ";
        }

        private string FimSelect()
        {
            // Starts with AND because every query appends it after a WHERE clause; it has to come
            // before ORDER BY, which the builders add last.
            return DbContext.IsOracle() ? $" AND {limitarBuscaSQL()}" : string.Empty;
        }

        /// <summary>
        /// Invoice header columns shared by the three feeds: the branch CNPJ, the vehicle of the
        /// workshop contact and the invoice key.
        /// </summary>
        private const string JoinsCapa = @"
                  FROM FAT_MOVIMENTO_CAPA FMC
                  INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = FMC.EMPRESA AND GER.REVENDA = FMC.REVENDA)
                  INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                  LEFT JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = FMC.EMPRESA AND OA.REVENDA = FMC.REVENDA AND OA.CONTATO = FMC.CONTATO)";

        /// <summary>
        /// Lines already accepted by the datamart for this feed are left out.
        /// </summary>
        private const string FiltroNaoEnviada = @"
                  AND NOT EXISTS (SELECT 1 FROM CHE_PROCESSOS_OBVAVEX CPO
                                   WHERE CPO.EMPRESA = FMC.EMPRESA AND CPO.REVENDA = FMC.REVENDA
                                     AND CPO.PROCESSO = :Processo AND CPO.SITUACAO = 'S'
                                     AND CPO.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                     AND CPO.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                     AND CPO.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                     AND CPO.CONTADOR = FMC.CONTADOR";

        /// <summary>
        /// Lowest order number for the invoice's contact; it is null when the contact has no
        /// service order, and OrdemServico is then empty in the key and the record.
        /// </summary>
        private const string OrdemServicoContato = @"(SELECT MIN(OOS.NRO_OS) FROM OFI_ORDEM_SERVICO OOS
                                      WHERE OOS.EMPRESA = FMC.EMPRESA AND OOS.REVENDA = FMC.REVENDA AND OOS.CONTATO = FMC.CONTATO)";

        /// <summary>
        /// FiltroNaoEnviada ends with its NOT EXISTS still open. This query adds the item-order
        /// condition and the closing parenthesis, so one accepted parts line does not hide the
        /// other lines of the same invoice.
        /// </summary>
        private string ObterQueryNotaFiscalPecas()
        {
            // The CASE avoids dividing by zero: a line total of 150 with quantity 3 gives a unit
            // value of 50, while a quantity of 0 or null sends the total itself.
            return InicioSelect() + $@" FMC.DTA_ENTRADA_SAIDA AS CL_ATUALIZACAO,
                       GER.CNPJ AS CL_EMIT_CNPJ,
                       OA.CHASSI AS CL_CHASSI,
                       FMC.NUMERO_NOTA_FISCAL AS CL_NRO_NF,
                       FMC.SERIE_NOTA_FISCAL AS CL_SERIE_NF,
                       PIE.ITEM_ESTOQUE_PUB AS CL_PROD_SERV,
                       PIE.DES_ITEM_ESTOQUE AS CL_DESC_PROD_SERV,
                       FMI.QUANTIDADE AS CL_QTD_TMO,
                       CASE WHEN COALESCE(FMI.QUANTIDADE, 0) <> 0 THEN FMI.VAL_TOTAL_NOTA_ITEM / FMI.QUANTIDADE ELSE FMI.VAL_TOTAL_NOTA_ITEM END AS CL_VAL_UNIT,
                       FMI.VAL_DESCONTO AS CL_DESCONTO,
                       FMI.VAL_CUSTO_MEDIO AS CL_CUSTO,
                       FMI.VAL_ICMS AS CL_ICMS,
                       {OrdemServicoContato} AS OrdemServico,
                       FMI.ORDEM AS OrdemItem,
                       FMC.CONTADOR AS Contador,
                       FMC.TIPO_TRANSACAO AS TipoTransacao
                  {JoinsCapa}
                  INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA AND FMI.REVENDA = FMC.REVENDA
                                                    AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                    AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND FMI.CONTADOR = FMC.CONTADOR)
                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                 WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                  {FiltroNaoEnviada}
                                     AND CPO.ORDEM_ITEM = FMI.ORDEM)" + FimSelect() + " ORDER BY FMC.DTA_ENTRADA_SAIDA ASC";
        }

        /// <summary>
        /// As with parts, the service line's ORDEM closes the NOT EXISTS, so each service line is
        /// tracked on its own; OFI_SERVICO is a left join, so a line with no registered service is
        /// still sent, with an empty description.
        /// </summary>
        private string ObterQueryNotaFiscalServicos()
        {
            return InicioSelect() + $@" FMC.DTA_ENTRADA_SAIDA AS CL_ATUALIZACAO,
                       GER.CNPJ AS CL_EMIT_CNPJ,
                       OA.CHASSI AS CL_CHASSI,
                       FMC.NUMERO_NOTA_FISCAL AS CL_NRO_NF,
                       FMC.SERIE_NOTA_FISCAL AS CL_SERIE_NF,
                       FMS.SERVICO AS CL_PROD_SERV,
                       OS.DES_SERVICO AS CL_DESC_PROD_SERV,
                       FMS.QUANTIDADE AS CL_QTD_TMO,
                       FMS.VAL_REAL_UNITARIO AS CL_VAL_UNIT,
                       FMS.VAL_DESCONTO AS CL_DESCONTO,
                       FMS.VAL_ICMS AS CL_ICMS,
                       {OrdemServicoContato} AS OrdemServico,
                       FMS.ORDEM AS OrdemItem,
                       FMC.CONTADOR AS Contador,
                       FMC.TIPO_TRANSACAO AS TipoTransacao
                  {JoinsCapa}
                  INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON (FMS.EMPRESA = FMC.EMPRESA AND FMS.REVENDA = FMC.REVENDA
                                                       AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                       AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND FMS.CONTADOR = FMC.CONTADOR)
                  LEFT JOIN OFI_SERVICO OS ON (OS.EMPRESA = FMS.EMPRESA AND OS.SERVICO = FMS.SERVICO)
                 WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                  {FiltroNaoEnviada}
                                     AND CPO.ORDEM_ITEM = FMS.ORDEM)" + FimSelect() + " ORDER BY FMC.DTA_ENTRADA_SAIDA ASC";
        }

        /// <summary>
        /// One row per invoice header; the NOT EXISTS is closed without an item condition, so a
        /// single accepted header record hides the invoice from this feed.
        /// </summary>
        private string ObterQueryNotaFiscalGeral()
        {
            // Concatenation operator of the dialect: Oracle uses ||, SQL Server uses +.
            var concatena = DbContext.IsOracle() ? "||" : "+";
            // CL_COD_CLIENTE adds the company and person document numbers, taking a missing one as
            // 0, so a client with only CPF 123 gives "123". The address fields take the billing
            // set when ENDERECO_MALA is 2 and the delivery set otherwise, and the phones join area
            // code and number as text.
            return InicioSelect() + $@" FMC.DTA_ENTRADA_SAIDA AS CL_ATUALIZACAO,
                       GER.CNPJ AS CL_EMIT_CNPJ,
                       OA.CHASSI AS CL_CHASSI,
                       OA.PLACA AS CL_PLACA,
                       (SELECT VM.DES_MODELO FROM VEI_MODELO VM WHERE VM.EMPRESA = OA.EMPRESA AND VM.MODELO = OA.MODELO) AS CL_MODELO,
                       OA.KILOMETRAGEM AS CL_KM_MEDIA,
                       FMC.NUMERO_NOTA_FISCAL AS CL_NRO_NF,
                       FMC.SERIE_NOTA_FISCAL AS CL_SERIE_NF,
                       FMC.DTA_ENTRADA_SAIDA AS CL_DTA_NOTA,
                       {OrdemServicoContato} AS CL_NRO_OS,
                       (SELECT CAST(MAX(OOR.NRO_ORCAMENTO) AS VARCHAR(20)) FROM OFI_ORCAMENTO OOR
                         WHERE OOR.EMPRESA = FMC.EMPRESA AND OOR.REVENDA = FMC.REVENDA AND OOR.CONTATO = FMC.CONTATO AND OOR.SITUACAO <> 8) AS CL_NRO_ORCAMENTO,
                       FMC.TIPO_TRANSACAO AS CL_NATUREZA,
                       FTT.DES_TIPO_TRANSACAO AS CL_DESC_NATUREZA,
                       FTT.TIPO AS CL_OPERACAO,
                       FMC.STATUS AS CL_STATUS,
                       CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) AS CL_COD_CLIENTE,
                       FCL.NOME AS CL_NOME_CLIENTE,
                       CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.CEP_COBRANCA ELSE FCL.CEP_ENTREGA END AS CL_CLIENTE_CEP,
                       CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.UF_COBRANCA ELSE FCL.UF_ENTREGA END AS CL_CLIENTE_UF,
                       CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.MUNICIPIO_COBRANCA ELSE FCL.MUNICIPIO_ENTREGA END AS CL_CLIENTE_CIDADE,
                       CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.LOGRADOURO_COBRANCA ELSE FCL.LOGRADOURO_ENTREGA END AS CL_CLIENTE_ENDE,
                       CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.BAIRRO_COBRANCA ELSE FCL.BAIRRO_ENTREGA END AS CL_CLIENTE_BAIRRO,
                       CAST(FCL.DDD_TELEFONE AS VARCHAR(3)) {concatena} CAST(FCL.TELEFONE AS VARCHAR(10)) AS CL_CLIENTE_TEL,
                       CAST(FCL.DDD_CELULAR AS VARCHAR(3)) {concatena} CAST(FCL.CELULAR AS VARCHAR(10)) AS CL_CELULAR,
                       FCL.E_MAIL_CASA AS CL_CLIENTE_EMAIL,
                       FPF.DTA_NASCIMENTO AS CL_DTA_NASCIMENTO,
                       FPF.SEXO AS CL_SEXO,
                       FPF.ESTADO_CIVIL AS CL_ESTADO_CIVIL,
                       FMC.TOT_MERCADORIA AS CL_TOT_PECAS,
                       FMC.TOT_SERVICOS AS CL_TOT_SERVICOS,
                       FMC.VALDESCONTO AS CL_DESCONTO,
                       FMC.TOT_CUSTO_MEDIO AS CL_CUSTO,
                       FMC.VAL_ICMS AS CL_ICMS,
                       {OrdemServicoContato} AS OrdemServico,
                       FMC.CONTADOR AS Contador,
                       FMC.TIPO_TRANSACAO AS TipoTransacao
                  {JoinsCapa}
                  LEFT JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = FMC.CLIENTE)
                  LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FMC.CLIENTE)
                  LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FMC.CLIENTE)
                 WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                  {FiltroNaoEnviada})" + FimSelect() + " ORDER BY FMC.DTA_ENTRADA_SAIDA ASC";
        }
    }
}
