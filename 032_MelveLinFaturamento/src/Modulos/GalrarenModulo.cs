/*
 * Sends invoices from the billing tables to an external Galraren web service as JSON and records
 * the service's answer back on each invoice row. EnviaNotasParaGalraren reads the branches flagged
 * for integration, loads each branch's pending invoices with ObterListaDeNotas and hands them to
 * ProcessaNotas. ProcessaNotas builds one request per invoice from several lookups, posts it
 * through Requisicao and passes the response to PreencheCamposGalraren. That method writes the
 * send status, message, date and, where present, protocol onto FAT_MOVIMENTO_CAPA, and those
 * columns decide whether the list query selects the invoice again on a later run. The
 * ContadorNotas field is shared across the branch loop and caps how many invoices one run walks
 * through.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Faturamento.Modulos
{
    /// <summary>
    /// Every query goes through DbContext from BaseModulo. The lookups bind their :placeholders
    /// either from anonymous objects or from IntegracaoGalrarenModel itself, so placeholder names
    /// line up with variable or property names.
    /// </summary>
    public class GalrarenModulo : BaseModulo
    {
        /// <summary>
        /// Counts the invoices walked by ProcessaNotas in the current run. It is set to zero by
        /// EnviaNotasParaGalraren before the branch loop, so calling ProcessaNotas directly
        /// continues from whatever value is left.
        /// </summary>
        private int ContadorNotas;
        /// <summary>
        /// Sends the given object, serialized with Json.NET, as the JSON body to the full URL read
        /// from GER_REVENDA.GALRAREN_URL. A new client is built per call and the call is
        /// synchronous, so each invoice waits for its own answer before the next one is built.
        /// </summary>
        private IRestResponse Requisicao(Method metodo, object galraren, string url)
        {

            var client = new RestClient($"{url}");
            client.Timeout = -1;
            var request = new RestRequest(metodo);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", JsonConvert.SerializeObject(galraren), ParameterType.RequestBody);

            // The response is returned without checking the HTTP outcome; PreencheCamposGalraren
            // reads IsSuccessful and Content from it.
            return client.Execute(request);
        }

        /// <summary>
        /// Entry point for one run. Branches lacking a user, password or URL are skipped without
        /// any record of it. The return value is null on every path, so outcomes exist only as the
        /// columns written per invoice.
        /// </summary>
        public string EnviaNotasParaGalraren()
        {
            var retorno = ObterListaEmpresaRevendaComIntegracao();
            if (retorno != null)
            {
                ContadorNotas = 0;
                foreach (var empresaRevenda in retorno)
                {
                    if (empresaRevenda.Usuario != null && empresaRevenda.Senha != null && empresaRevenda.Url != null)
                    {
                        // The null check covers a null result; an empty list just makes
                        // ProcessaNotas loop zero times.
                        var listaNotas = ObterListaDeNotas(empresaRevenda.Empresa, empresaRevenda.Revenda);
                        if (listaNotas != null)
                        {
                            // The branch's CNPJ, Galraren user code and credentials go into every
                            // invoice of that branch.
                            ProcessaNotas(listaNotas, empresaRevenda.Empresa, empresaRevenda.Revenda, empresaRevenda.Url, empresaRevenda.CnpjEmitente, empresaRevenda.NossoCodigoCadastroGalraren, empresaRevenda.Usuario, empresaRevenda.Senha);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds and posts one request per invoice, reusing the same outer request object: Usuario
        /// and Senha are set once and only Dados is replaced each time. After the 200th counted
        /// invoice it returns. The remaining invoices keep their pending status and are listed
        /// again on a later run.
        /// </summary>
        public void ProcessaNotas(List<IntegracaoGalrarenModel> listaNotas, int empresa, int revenda, string url, string cnpjEmitente, int nossoCodigoCadastroGalraren, string usuario, string senha)
        {
            IntegracaoGalrarenRequest notaFiscalModel = new IntegracaoGalrarenRequest();

            notaFiscalModel.Usuario = usuario;
            notaFiscalModel.Senha = senha;

            foreach (var notasIntegraveis in listaNotas)
            {
                var listaArquivos = ObterRegistroNFCEDANFE(notasIntegraveis);
                // VerificaNfseChave counts the header rows whose NFSE_CHAVE_ACESSO is exactly
                // 'NFS-e: 0', and only a count of zero lets the invoice be sent. A skipped invoice
                // gets no status update, so the list query returns it again on every run.
                if (VerificaNfseChave(notasIntegraveis) == 0)
                {

                    // TipoNfId is 1 when VerificaNfse finds a matching FAT_MOVIMENTO_SERVICO row
                    // and 2 otherwise. Dates go out as day/month/year text, NumeroNF is the NFS-e
                    // key digits or the plain invoice number, and VlNotaFiscal is the total after
                    // discounts. Observacao and ListaPedidos both come from the observation text
                    // and the contract, as traced in VerificaCodigoSap and VerificaCodigoPedido.
                    var nota = new IntegracaoGalraren
                    {
                        Id = 0,
                        StatusDocInformacaoId = 2,
                        CnpjDestinatario = ObterRegistroCpfCnpj(notasIntegraveis.Cliente),
                        CnpjEmitente = FormataCNPJ(cnpjEmitente),
                        CodigoUsuario = nossoCodigoCadastroGalraren,
                        TipoNfId = VerificaNfse(notasIntegraveis.NumeroNotaFiscal, notasIntegraveis.SerieNotaFiscal, empresa, revenda) ? 1 : 2,
                        NumeroRejeicao = 0,
                        DataEmissao = notasIntegraveis.DtaEntradaSaida.ToString("dd/MM/yyyy"),
                        DataFiscal = notasIntegraveis.DtaProcessamento.ToString("dd/MM/yyyy HH:mm:ss"),
                        DataInclusao = notasIntegraveis.DtaProcessamento.ToString("dd/MM/yyyy HH:mm:ss"),
                        DataVencimento = ObterRegistroDtaVencimento(empresa, revenda, notasIntegraveis.Cliente, notasIntegraveis.Operacao).ToString("dd/MM/yyyy"),
                        NumeroNF = EnviaNfseChave(notasIntegraveis),
                        NumeroSerie = VerificaTipoDeSerie(notasIntegraveis.SerieNotaFiscal),
                        Observacao = VerificaCodigoSap(notasIntegraveis.Observacao, notasIntegraveis.GalrarenContrato),
                        VlNotaFiscal = VerificaDesconto(notasIntegraveis, notasIntegraveis.TotNotaFiscal),
                        ConteudoArquivo = listaArquivos,
                        ListaPedidos = VerificaCodigoPedido(notasIntegraveis.Observacao, notasIntegraveis.GalrarenContrato),
                    };
                    // Overwrites the previous invoice's data on the shared request object. The
                    // object is serialized inside Requisicao before the next iteration changes it.
                    notaFiscalModel.Dados = nota;

                    IRestResponse requisicao = Requisicao(Method.POST, notaFiscalModel, url);

                    // Records the outcome right after each post, before the next invoice is built.
                    PreencheCamposGalraren(requisicao, notasIntegraveis);
                }
                ContadorNotas++;
                // ContadorNotas is reset only once per run in EnviaNotasParaGalraren, so the cap of
                // 200 applies to all branches together, not to each branch. The counter also rises
                // for invoices skipped by the NFS-e check, so skipped invoices use up the cap too.
                if (ContadorNotas == 200)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Selects the branch's invoices that are eligible for sending. An invoice qualifies when
        /// its status is not 'C', it has a Galraren contract in FAT_DADO_ADICIONAL or 'PEDIDO SAP'
        /// in its observation, its send status is null, empty, 'P' or 'N', and it has a non-null
        /// NFCE_DANFE. The inner join drops invoices with no FAT_MOVIMENTO_NFE row, while the left
        /// join keeps those without additional data, whose contract is then null. Once
        /// PreencheCamposGalraren writes 'S' or 'E', the invoice drops out of this list.
        /// </summary>
        public List<IntegracaoGalrarenModel> ObterListaDeNotas(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT
							fmc.EMPRESA AS Empresa,
							fmc.REVENDA AS Revenda,
							fmc.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, 
                            fmc.SERIE_NOTA_FISCAL AS SerieNotaFiscal,
                            fmc.DTA_ENTRADA_SAIDA AS DtaEntradaSaida,
                            fmc.OBSERVACAO AS Observacao,
                            fmc.DTA_PROCESSAMENTO AS DtaProcessamento, 
                            fmc.TOT_NOTA_FISCAL AS TotNotaFiscal,
                            fmc.CLIENTE AS Cliente,
                            fmc.OPERACAO AS Operacao,
                            fmc.CONTADOR AS Contador,
                            fmc.TIPO_TRANSACAO AS TipoTransacao,
                            fda.GALRAREN_CONTRATO AS GalrarenContrato
                         FROM 
 	                        FAT_MOVIMENTO_CAPA fmc
                         left join 
 	                     	FAT_DADO_ADICIONAL fda
 	                     on
 	                     	fmc.contato = fda.CONTATO
 	                     AND
 	                     	fmc.EMPRESA = fda.EMPRESA
 	                     AND
 	                     	fmc.revenda = fda.REVENDA
 	                     inner join 
 	                     	FAT_MOVIMENTO_NFE fmn 
 	                     on
 	                     	fmc.EMPRESA = fmn.EMPRESA
 	                     AND
 	                     	fmc.revenda = fmn.REVENDA
 	                     AND
	                        fmc.NUMERO_NOTA_FISCAL = fmn.NUMERO_NOTA_FISCAL
                         AND 
	                        fmc.serie_nota_fiscal = fmn.serie_nota_fiscal
                         AND 
	                        fmc.tipo_transacao = fmn.tipo_transacao
                         AND 
	                        fmc.contador = fmn.contador
                         WHERE 
                         	fmc.EMPRESA = :empresa
                         AND
                            fmc.REVENDA = :revenda
                         AND
                            fmc.STATUS != 'C'
                         AND
                        	(fda.GALRAREN_CONTRATO is not NULL
                         OR
                         	fmc.OBSERVACAO LIKE '%PEDIDO SAP%')
                         AND
                            (fmc.GALRAREN_STATUS_ENVIO is NULL
                         OR 
                            fmc.GALRAREN_STATUS_ENVIO = ''
                         OR 
                            fmc.GALRAREN_STATUS_ENVIO = 'P'
                         OR 
                            fmc.GALRAREN_STATUS_ENVIO = 'N')
                         AND
                         	fmn.NFCE_DANFE is not NULL";

            return DbContext.ObterLista<IntegracaoGalrarenModel>(sql, new { empresa, revenda }, transaction);
        }
        /// <summary>
        /// Returns the due date of the receivable title (TIPO 'CR', status 'EM' or 'PP') for the
        /// invoice's client and operation. The query has no ordering, so when several titles match,
        /// the SQL does not fix which one is read.
        /// </summary>
        public DateTime ObterRegistroDtaVencimento(int empresa, int revenda, int? cliente, long? operacao, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
 	                            ft.DTA_VENCIMENTO 
                             FROM
 	                            FIN_TITULO ft 
                             WHERE 
 	                            ft.EMPRESA = :empresa
                             AND
 	                            ft.REVENDA = :revenda
                             AND
 	                            ft.CLIENTE = :cliente
                             AND
 	                            ft.STATUS in ('EM','PP')
                             AND
 	                            ft.TIPO = 'CR'
                             AND
 	                            ft.OPERACAO = :operacao";

            return DbContext.ObterScalar<DateTime>(sql, new { empresa, revenda, cliente, operacao }, transaction);
        }

        /// <summary>
        /// Reads NFCE_DANFE for the invoice by its six-column key and wraps it in the list shape
        /// that ConteudoArquivo takes. The list always has exactly one item, even when the value
        /// read is null.
        /// </summary>
        public IList<ConteudoArq> ObterRegistroNFCEDANFE(IntegracaoGalrarenModel integracaoGalraren, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
	                            fmn.NFCE_DANFE AS Arquivo
                            FROM 
	                            FAT_MOVIMENTO_NFE fmn 
                            WHERE 
	                            fmn.EMPRESA = :Empresa
                            and 
	                            fmn.REVENDA = :Revenda
                            AND
	                            fmn.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                            and 
	                            fmn.serie_nota_fiscal = :SerieNotaFiscal
                            and 
	                            fmn.tipo_transacao = :TipoTransacao
                            and 
	                            fmn.contador = :Contador";
            // The model itself is the parameter object, so its Empresa, Revenda, NumeroNotaFiscal,
            // SerieNotaFiscal, TipoTransacao and Contador properties feed the placeholders.
            var arquivo = DbContext.ObterScalar<string>(sql, integracaoGalraren, transaction);

            return new List<ConteudoArq>
            {
                new ConteudoArq
                {
                    Arquivo = arquivo
                }
            };
        }

        /// <summary>
        /// Returns the client's document formatted for the request. It uses the CPF from
        /// FAT_PESSOA_FISICA when present; otherwise it takes the CGC from FAT_PESSOA_JURIDICA and
        /// runs it through FormataCNPJ.
        /// </summary>
        public string ObterRegistroCpfCnpj(int? cliente, IDbTransaction transaction = null)
        {
            string cpfCnpj = "";
            var sqlCpf = @"SELECT 
	                                        fpf.CPF
                                        FROM 
	                                        FAT_PESSOA_FISICA fpf 
                                        WHERE 
	                                        fpf.CLIENTE = :cliente";
            var sqlCnpj = @"SELECT 
	                                        fpj.CGC 
                                        FROM 
	                                        FAT_PESSOA_JURIDICA fpj 
                                        WHERE 
	                                        fpj.CLIENTE = :cliente";

            var cpf = DbContext.ObterScalar<string>(sqlCpf, new { cliente }, transaction);
            // A null or empty CPF falls through to the company lookup. If that also yields null,
            // Convert.ToUInt64 turns it into zero and FormataCNPJ returns 00.000.000/0000-00.
            if (string.IsNullOrEmpty(cpf))
            {
                var cnpj = DbContext.ObterScalar<string>(sqlCnpj, new { cliente }, transaction);
                cpfCnpj = FormataCNPJ(cnpj);
            }
            else
            {
                cpfCnpj = FormataCPF(cpf);
            }
            return cpfCnpj;
        }

        /// <summary>
        /// Lists the branches with INTEGRACAO_GALRAREN = 'S', together with the endpoint URL,
        /// credentials and user code used for their requests. The columns are aliased to the
        /// EmpresaRevendaComIntegracaoGalraren property names.
        /// </summary>
        public List<EmpresaRevendaComIntegracaoGalraren> ObterListaEmpresaRevendaComIntegracao(IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
	                        gr.EMPRESA AS Empresa,
	                        gr.REVENDA AS Revenda,
	                        gr.CNPJ AS CnpjEmitente,
	                        gr.GALRAREN_URL AS Url,
	                        gr.GALRAREN_USER AS Usuario,
	                        gr.GALRAREN_PWD AS Senha,
	                        gr.NOSSO_CODIGO_GALRAREN AS NossoCodigoCadastroGalraren
                        FROM
	                        GER_REVENDA gr
                        WHERE
	                        gr.INTEGRACAO_GALRAREN = 'S' ";

            return DbContext.ObterLista<EmpresaRevendaComIntegracaoGalraren>(sql, new { }, transaction);
        }

        /// <summary>
        /// Writes send status, integration status, date and message onto one invoice identified by
        /// its six-column key. FormataMsg cuts the message to 100 characters before the update. No
        /// transaction is passed here, unlike the read helpers that accept one.
        /// </summary>
        public void AtualizaStatusEnvioGalraren(char? statusEnvio, string msgIntegracao, string statusGalrarenIntegracao, DateTime? dataIntegracao, int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            string msg = FormataMsg(msgIntegracao);
            var sql = $@"UPDATE 
                                FAT_MOVIMENTO_CAPA 
                            SET 
                                GALRAREN_DATA_INTEGRACAO = :dataIntegracao,
                                GALRAREN_STATUS_INTEGRACAO = :statusGalrarenIntegracao,
                                GALRAREN_STATUS_ENVIO = :statusEnvio,
                                GALRAREN_MENSAGEM_INTEGRACAO = :msg
                            WHERE 
                                EMPRESA = :empresa
                            AND
 	                            REVENDA = :revenda
                            AND
 	                            NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                            AND
	                            SERIE_NOTA_FISCAL = :serieNotaFiscal
                            AND
	                            TIPO_TRANSACAO = :tipoTransacao
                            AND
	                            CONTADOR = :contador";

            DbContext.Execute(sql, new { statusEnvio, msg, statusGalrarenIntegracao, dataIntegracao, empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador });
        }

        /// <summary>
        /// Performs the same update as AtualizaStatusEnvioGalraren plus the protocol number. It is
        /// used for responses that carry NrProtocolo at the top level.
        /// </summary>
        public void AtualizaRetornoEnvioGalraren(char statusEnvio, string nrProtocolo, string statusIntegracao, string msgIntegracao, DateTime? dataIntegracao, int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador)
        {
            var msg = FormataMsg(msgIntegracao);
            // A date missing from the response becomes today's date with no time part.
            dataIntegracao = !dataIntegracao.HasValue ? DateTime.Now.Date : dataIntegracao;
            var sql = $@"UPDATE 
                                FAT_MOVIMENTO_CAPA 
                            SET
                                GALRAREN_STATUS_ENVIO = :statusEnvio,
                                GALRAREN_NUMERO_PROTOCOLO = :nrProtocolo,
                                GALRAREN_STATUS_INTEGRACAO = :statusIntegracao,
                                GALRAREN_MENSAGEM_INTEGRACAO = :msg,
                                GALRAREN_DATA_INTEGRACAO = :dataIntegracao
                            WHERE 
                                EMPRESA = :empresa
                            AND
 	                            REVENDA = :revenda
                            AND
 	                            NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                            AND
	                            SERIE_NOTA_FISCAL = :serieNotaFiscal
                            AND
	                            TIPO_TRANSACAO = :tipoTransacao
                            AND
	                            CONTADOR = :contador";

            DbContext.Execute(sql, new { statusEnvio, nrProtocolo, statusIntegracao, msg, dataIntegracao, empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador });
        }

        /// <summary>
        /// Reads the response body under two JSON shapes in turn. The first shape, with NrProtocolo
        /// at the top level, writes 'S' together with the protocol. The second, a
        /// SalvarDadosDocumentoInformacaoResult wrapper, writes 'S' or 'E' according to its status
        /// text. If one body satisfies both checks, both updates run: the second one's status and
        /// message stay on the row, and the protocol from the first remains.
        /// </summary>
        public void PreencheCamposGalraren(IRestResponse resGalraren, IntegracaoGalrarenModel integracaoGalraren)
        {
            var resultadoGalraren = JsonConvert.DeserializeObject<IntegracaoGalrarenResult>(resGalraren.Content);

            if (resultadoGalraren != null && resultadoGalraren.NrProtocolo != null && resGalraren.IsSuccessful)
            {
                AtualizaRetornoEnvioGalraren('S', resultadoGalraren.NrProtocolo, resultadoGalraren.StatusIntegracao,
                    resultadoGalraren.MsgmIntegracao, resultadoGalraren.DataIntegracao, integracaoGalraren.Empresa, integracaoGalraren.Revenda, integracaoGalraren.NumeroNotaFiscal, integracaoGalraren.SerieNotaFiscal, integracaoGalraren.TipoTransacao, integracaoGalraren.Contador);
            }

            // Only a successful HTTP response with a status present writes 'S' or 'E'. Otherwise
            // GALRAREN_STATUS_ENVIO keeps its value, and a null, empty, 'P' or 'N' invoice is picked
            // up again by the list query.
            var retornoGeneric = JsonConvert.DeserializeObject<retornoGenericoResult>(resGalraren.Content);

            if (retornoGeneric?.SalvarDadosDocumentoInformacaoResult?.StatusIntegracao != null && resGalraren.IsSuccessful)
            {
                // 'S' is written when the status is exactly "Integrado", or when the message
                // equals the already-registered text with its trailing space, so the invoice is
                // not resent. Any other status text writes 'E'. Both comparisons are exact and
                // case-sensitive.
                if (retornoGeneric.SalvarDadosDocumentoInformacaoResult.StatusIntegracao == "Integrado" || retornoGeneric.SalvarDadosDocumentoInformacaoResult.MsgmIntegracao == "Nota fiscal já cadastrada! ")
                {
                    AtualizaStatusEnvioGalraren('S', retornoGeneric.SalvarDadosDocumentoInformacaoResult.MsgmIntegracao, retornoGeneric.SalvarDadosDocumentoInformacaoResult.StatusIntegracao,
                    DateTime.Now.Date, integracaoGalraren.Empresa, integracaoGalraren.Revenda, integracaoGalraren.NumeroNotaFiscal, integracaoGalraren.SerieNotaFiscal, integracaoGalraren.TipoTransacao, integracaoGalraren.Contador);
                }
                else
                {
                    AtualizaStatusEnvioGalraren('E', retornoGeneric.SalvarDadosDocumentoInformacaoResult.MsgmIntegracao, retornoGeneric.SalvarDadosDocumentoInformacaoResult.StatusIntegracao,
                    DateTime.Now.Date, integracaoGalraren.Empresa, integracaoGalraren.Revenda, integracaoGalraren.NumeroNotaFiscal, integracaoGalraren.SerieNotaFiscal, integracaoGalraren.TipoTransacao, integracaoGalraren.Contador);
                }
            }

        }
        /// <summary>
        /// Sends a series that starts with a letter as "0" and leaves other series unchanged: "A1"
        /// becomes "0", while "1" stays "1".
        /// </summary>
        private string VerificaTipoDeSerie(string serie)
        {
            var regex = "^[a-zA-Z]";
            var retorno = serie;
            if ((serie != string.Empty) && Regex.IsMatch(serie, regex))
            {
                retorno = "0";
            }
            return retorno;
        }


        /// <summary>
        /// Checks whether the invoice has a row in FAT_MOVIMENTO_SERVICO, matched by number and
        /// series within the branch. Any non-null value read means true, which ProcessaNotas maps
        /// to TipoNfId 1. The filter does not restrict transaction type or counter, so a service
        /// row under any of them counts.
        /// </summary>
        private bool VerificaNfse(long nrNota, string serie, int empresa, int revenda)
        {
            var sql = @"SELECT FMS.NUMERO_NOTA_FISCAL 
                            FROM FAT_MOVIMENTO_SERVICO FMS 
                            INNER JOIN FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = FMS.EMPRESA
                            AND FMC.REVENDA = FMS.REVENDA
                            AND FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                            AND FMC.serie_nota_fiscal = FMS.serie_nota_fiscal
                            AND FMC.tipo_transacao = FMS.tipo_transacao
                            AND FMC.contador = FMS.contador)
                            WHERE FMS.EMPRESA = :empresa
                            AND FMS.REVENDA = :revenda
                            AND FMS.NUMERO_NOTA_FISCAL = :nrNota
                            AND FMS.serie_nota_fiscal = :serie";
            var retorno = DbContext.Obter<string>(sql, new { empresa, revenda, nrNota, serie });
            if (retorno == null)
                return false;

            return true;
        }

        /// <summary>
        /// Counts the invoice's header rows whose NFSE_CHAVE_ACESSO is the literal 'NFS-e: 0'. A
        /// NULL key or any other value gives zero.
        /// </summary>
        private int VerificaNfseChave(IntegracaoGalrarenModel integracaoGalraren)
        {
            var sql = @"SELECT 
                                COUNT(fmc.NFSE_CHAVE_ACESSO)
                            FROM
                                FAT_MOVIMENTO_CAPA fmc
                            where
                                fmc.EMPRESA = :Empresa
                            AND
 	                            fmc.REVENDA = :Revenda
                            AND
 	                            fmc.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                            AND
	                            fmc.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                            AND
	                            fmc.TIPO_TRANSACAO = :TipoTransacao
                            AND
	                            fmc.CONTADOR = :Contador
                            and
                                fmc.NFSE_CHAVE_ACESSO = 'NFS-e: 0'";
            return DbContext.ObterScalar<int>(sql, integracaoGalraren);
        }

        /// <summary>
        /// Chooses the number sent as NumeroNF. When the header holds an NFS-e key other than
        /// 'NFS-e: 0', the key minus its 'NFS-e: ' prefix is used, so 'NFS-e: 4821' gives "4821".
        /// Otherwise the invoice number is sent as text. A NULL key fails the != comparison in SQL,
        /// so no row matches.
        /// </summary>
        private string EnviaNfseChave(IntegracaoGalrarenModel integracaoGalraren)
        {
            var sql = @"SELECT 
                                fmc.NFSE_CHAVE_ACESSO
                            FROM
                                FAT_MOVIMENTO_CAPA fmc
                            where
                               fmc.EMPRESA = :Empresa
                            AND
 	                            fmc.REVENDA = :Revenda
                            AND
 	                            fmc.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                            AND
	                            fmc.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                            AND
	                            fmc.TIPO_TRANSACAO = :TipoTransacao
                            AND
	                            fmc.CONTADOR = :Contador
                            AND
                                fmc.NFSE_CHAVE_ACESSO != 'NFS-e: 0'";
            var nota = DbContext.Obter<string>(sql, integracaoGalraren);
            string NumeroNota = Convert.ToString(integracaoGalraren.NumeroNotaFiscal);
            if (nota != null)
            {
                NumeroNota = nota.Replace("NFS-e: ", "");
            }


            return NumeroNota;
        }
        /// <summary>
        /// Builds the single order entry. With 'PEDIDO SAP' in the observation, it is the
        /// observation minus that phrase, so "PEDIDO SAP 4500" gives " 4500" with its leading space
        /// and any other text kept. With an empty observation and contract "C1", it is "C1". A
        /// non-empty observation without the phrase gives a null order number, yet the list still
        /// holds one entry.
        /// </summary>
        private IList<CodigoPedido> VerificaCodigoPedido(string observacao, string galrarenContrato)
        {
            string strPedido = null;
            if (!string.IsNullOrEmpty(observacao) && observacao.Contains("PEDIDO SAP"))
            {
                strPedido = observacao.Replace("PEDIDO SAP", "");
            }
            // This branch needs an empty observation, so it never overrides the first one; the
            // contract is used only when there is no observation at all.
            if (!string.IsNullOrEmpty(galrarenContrato) && string.IsNullOrEmpty(observacao))
            {
                strPedido = galrarenContrato;
            }

            return new List<CodigoPedido>
            {
                new CodigoPedido()
                {
                    NumeroPedido = strPedido
                }
            };
        }
        /// <summary>
        /// Mirrors VerificaCodigoPedido for the Observacao field. An observation containing 'PEDIDO
        /// SAP' is sent whole, an empty observation with contract "C1" becomes "PEDIDO SAP: C1",
        /// and any other combination gives null.
        /// </summary>
        private string VerificaCodigoSap(string observacao, string galrarenContrato)
        {
            string retorno = null;
            if (!string.IsNullOrEmpty(observacao) && observacao.Contains("PEDIDO SAP"))
            {
                retorno = observacao;
            }
            if (!string.IsNullOrEmpty(galrarenContrato) && string.IsNullOrEmpty(observacao))
            {
                retorno = $"PEDIDO SAP: {galrarenContrato}";
            }

            return retorno;
        }

        /// <summary>
        /// Parses the digits as an unsigned 64-bit number and lays out the CNPJ mask, which also
        /// restores leading zeros: "01234567000189" becomes "01.234.567/0001-89". Input with dots,
        /// slashes or other non-digits makes Convert.ToUInt64 throw FormatException.
        /// </summary>
        private static string FormataCNPJ(string CNPJ)
        {
            return Convert.ToUInt64(CNPJ).ToString(@"00\.000\.000\/0000\-00");

        }

        /// <summary>
        /// Uses the same approach with the CPF mask: "11122233344" becomes "111.222.333-44".
        /// </summary>
        private static string FormataCPF(string CPF)
        {
            return Convert.ToUInt64(CPF).ToString(@"000\.000\.000\-00");
        }

        /// <summary>
        /// Keeps at most the first 100 characters of the service message. Null stays null, a
        /// 99-character message passes through unchanged, and a 150-character message is cut to
        /// 100.
        /// </summary>
        private string FormataMsg(string texto)
        {
            string retorno = null;

            if (texto != null)
            {
                if (texto.Length < 100)
                {
                    retorno = texto;
                }
                else
                {
                    retorno = texto.Substring(0, 100);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the invoice total less both header discounts, rounded to two places. A total of
        /// 1000 with VALDESCONTO 50 and VALDESCONTO_MO 20.5 gives 929.5. Discounts that IsEqual
        /// reports as zero are skipped. Math.Round uses its default midpoint rule, rounding halves
        /// to the even digit.
        /// </summary>
        private double VerificaDesconto(IntegracaoGalrarenModel integracaoGalraren, double total)
        {
            var sql = @"SELECT 
	                            fmc.VALDESCONTO AS Desconto,
                                fmc.VALDESCONTO_MO AS DescontoMO 
                            FROM 
	                            FAT_MOVIMENTO_CAPA fmc 
                            WHERE 
                            	fmc.EMPRESA = :Empresa
                            AND
 	                            fmc.REVENDA = :Revenda
                            AND
 	                            fmc.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                            AND
	                            fmc.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                            AND
	                            fmc.TIPO_TRANSACAO = :TipoTransacao
                            AND
	                            fmc.CONTADOR = :Contador";
            // The model supplies the six-column key as parameters, and the aliases Desconto and
            // DescontoMO name the CarregaDesconto properties read below.
            var result = DbContext.Obter<CarregaDesconto>(sql, integracaoGalraren);

            var valorFinal = total;
            // Each discount is subtracted in turn from the running total.
            if (!result.Desconto.IsEqual(0.0F))
            {
                valorFinal = total - result.Desconto;
            }
            if (!result.DescontoMO.IsEqual(0.0F))
            {
                valorFinal = valorFinal - result.DescontoMO;
            }

            return Math.Round(valorFinal, 2);
        }

        /// <summary>
        /// Encodes the text's ASCII bytes as Base64 and passes null through. Characters outside
        /// ASCII become '?' before encoding.
        /// </summary>
        private string ConvertBase64(string nfceDanfe)
        {
            string retorno = null;
            if (nfceDanfe != null)
            {
                retorno = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(nfceDanfe));
            }

            return retorno;
        }
    }
}
