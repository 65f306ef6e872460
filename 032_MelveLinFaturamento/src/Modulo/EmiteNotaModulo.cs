/*
 * Issues, searches and reprints fiscal notes, and prepares data for the note screen. Issuing fills
 * in a missing user login and note type, resolves the branch route and posts a JSON model to a
 * point-of-sale server over HTTP. An e-commerce order passed along is closed only on a 200 reply.
 * Searching builds an SQL statement line by line from fixed joins plus optional joins and filters
 * chosen by request flags, and it refuses to run without at least one filter. Reprinting may first
 * stop with a 208 confirmation dialog, then asks a report service for the file and picks the
 * content type from its extension.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Results;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Mvc;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.DTO.Model;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using static System.Net.Mime.MediaTypeNames;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Each method creates the helper modules it uses with new, except the workshop parameter and
    /// e-commerce order modules, which callers pass in. Queries go through DbContext, with request
    /// objects bound by property name.
    /// </summary>
    public class EmiteNotaModulo : BaseModulo
    {
        /// <summary>
        /// Changes the caller's model in place: a blank login is looked up from the numeric user,
        /// and a blank type comes from ObterTipoNF. No e-commerce order is passed on, so nothing is
        /// closed after a successful post.
        /// </summary>
        public EmiteNotaFiscalEcommerceResult EmiteNotaFiscal(EmiteNotaFrenteCaixaModel dados)
        {
            if (string.IsNullOrWhiteSpace(dados.LoginUsuario))
            {
                dados.LoginUsuario = new UsuariosModulo().BuscarLoginUsuario(dados.Usuario).Login;
            }
            if (string.IsNullOrWhiteSpace(dados.Tipo))
            {
                dados.Tipo = ObterTipoNF(dados.Empresa, dados.Revenda);
            }
            string rota = new GerRevendaModulo().GetRotaDms(dados.Empresa, dados.Revenda);
            return EnviaNotaFrenteCaixa(dados, rota);
        }

        /// <summary>
        /// Builds a new model for the contact, dated today with the time stripped, with fixed flags
        /// and the user's login. It forwards the order number and module so that a 200 reply marks
        /// the order INVOICED.
        /// </summary>
        public EmiteNotaFiscalEcommerceResult EnviaNotaFrenteCaixa(int empresa, int revenda, long contato, string tipoNota, int usuario, string pedidoEcommerce, IPecPedidoEcommerceModulo pecPedidoEcommerce)
        {
            var usuarioModulo = new UsuariosModulo().BuscarLoginUsuario((int)usuario);

            string rota = new GerRevendaModulo().GetRotaDms(empresa, revenda);

            var body = new EmiteNotaFrenteCaixaModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Usuario = usuario,
                Contato = contato,
                Tipo = tipoNota,
                DataProcessamento = DateTime.Now.Date,
                LoginUsuario = usuarioModulo.Login,
                HabilitaMonitor = "N",
                EmiteClienteSemEmail = "S",
                Marca = "MARCA",
            };

            return EnviaNotaFrenteCaixa(body, rota, pedidoEcommerce, pecPedidoEcommerce);
        }

        /// <summary>
        /// Returns WHERE fragments whose bind names match request properties, so
        /// ConsultaNfReemissao can pass the whole request as the parameter object. With
        /// NotaRefCupom set, number and series are not filtered here because the coupon join
        /// already binds them to the referenced note. The cancel-state fragment is then always
        /// added, so the list is never empty on that path.
        /// </summary>
        private List<string> MontaFiltro(ConsultaNfRequest request)
        {
            var where = new List<string>();
            if (request.NotaRefCupom)
            {
                where.Add("AND    COALESCE(N.CANCELAR, 'N') IN ('C', 'E', 'N')");
            }
            else
            {
                // A null or zero note number adds no filter.
                if (request.NumeroNotaFiscal.GetValueOrDefault(0) > 0)
                {
                    where.Add("AND    N.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal");
                }
                if (!string.IsNullOrWhiteSpace(request.Serie))
                {
                    where.Add("AND    N.SERIE_NOTA_FISCAL = :Serie");
                }
            }
            if (!string.IsNullOrWhiteSpace(request.TipoTransacao))
            {
                where.Add("AND    N.TIPO_TRANSACAO = :TipoTransacao");
            }
            // Client defaults to -1, so client 0 still filters; only null or a negative value
            // skips this filter.
            if (request.Cliente.GetValueOrDefault(-1) > -1)
            {
                where.Add("AND    N.CLIENTE = :Cliente");
            }
            if (request.DataConsulta != null)
            {
                where.Add("AND    N.DTA_ENTRADA_SAIDA = :DataConsulta");
            }
            if (request.Departamento.GetValueOrDefault(0) > 0)
            {
                where.Add("AND    N.DEPARTAMENTO = :Departamento");
            }
            return where;
        }

        /// <summary>
        /// Joins the lines with CRLF in a fixed order: columns and base joins, the optional coupon
        /// join, the left joins, the optional vehicle-sheet join, fixed WHERE terms, then
        /// MontaFiltro fragments. An empty filter and an empty result both raise BeltaroException
        /// with status 412.
        /// </summary>
        public List<ConsultaNfModel> ConsultaNfReemissao(ConsultaNfRequest request)
        {
            var select = new List<string>
            {
                "SELECT   N.EMPRESA Empresa,",
                "         N.REVENDA Revenda,",
                "         N.NUMERO_NOTA_FISCAL NumeroNotaFiscal,",
                "         N.SERIE_NOTA_FISCAL SerieNotaFiscal,",
                "         N.TIPO_TRANSACAO TipoTransacao,",
                "         N.CLIENTE Cliente,",
                "         N.DTA_ENTRADA_SAIDA DtaEntradaSaida,",
                "         N.CONTADOR Contador,",
                "         N.TIPO_OS TipoOs,",
                "         N.CONTATO Contato,",
                "         T.TIPO Tipo,",
                "         N.NOTA_REFERENTE_CUPOM NotaReferenteCupom,",
                "         N.NUMERO_CUPOM NumeroCupom,",
                "         N.VAL_CUPOM ValCupom,",
                "         N.DTA_DOCUMENTO DtaDocumento,",
                "         N.IMP_VALOR_BRUTO ImpValorBruto,",
                "         N.CODFISCAL_OPERACAO_NFCUPOM CodfiscalOperacaoNfcupom,",
                "         N.DEPARTAMENTO Departamento,",
                "         N.TIPO_NF TipoNf,",
                "         N.FORMULARIO Formulario,",
                "         N.NFE_SITUACAO NfeSituacao,",
                "         N.CSTAT Cstat,",
                "         N.NFE_XMOTIVO NfeXmotivo,",
                "         N.TIPO_INDUSTRIALIZACAO TipoIndustrializacao,",
                "         N.MODALIDADE Modalidade,",
                "         N.NUMERO_NOTA_DEBITO NumeroNotaDebito,",
                "         N.STATUS Status,",
                "         R.CNPJ Cnpj,",
                "         P.TIPO_INTEGRACAO_FI TipoIntegracaoFi,",
                "         P.PROPOSTA Proposta,",
                "         V.USA_INTEGRACAO_AVONALE UsaIntegracaoAvonale,",
                "         V.URL_WS_AVONALE URLWsAvonale,",
                "         N.COD_MODELO_NF_USOFISCAL CodModeloNfUsofiscal",
                "FROM     FAT_MOVIMENTO_CAPA N",
                "INNER    JOIN GER_REVENDA R",
                "ON       R.EMPRESA = N.EMPRESA",
                "AND      R.REVENDA = N.REVENDA",
                "INNER    JOIN FAT_TIPO_TRANSACAO T",
                "ON       T.TIPO_TRANSACAO = N.TIPO_TRANSACAO"
            };

            // In this mode N is the note that references a coupon: FMC is the note numbered
            // :NumeroNotaFiscal, and N.NUMERO_CUPOM must equal that number. For example, searching
            // note 500 returns the notes whose coupon number is 500, not note 500 itself.
            if (request.NotaRefCupom)
            {
                select.AddRange(new[]
                {
                    "INNER  JOIN FAT_MOVIMENTO_CAPA FMC",
                    "ON     FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal",
                    "AND    FMC.EMPRESA = N.EMPRESA",
                    "AND    FMC.REVENDA = N.REVENDA",
                    "AND    N.NUMERO_CUPOM = FMC.NUMERO_NOTA_FISCAL",
                    "AND    N.NOTA_REFERENTE_CUPOM = 'S'"
                });

                if (!string.IsNullOrWhiteSpace(request.Serie))
                {
                    // This line extends the ON clause of the FMC join, so the series restricts the
                    // referenced note, not N.
                    select.Add("AND    FMC.SERIE_NOTA_FISCAL = :Serie");
                }
            }

            // Left joins keep notes that have no NFe row, vehicle parameters or proposal. Each
            // proposal matching the same company, branch and contact yields its own result row.
            select.AddRange(new[]
            {
                "LEFT   JOIN FAT_MOVIMENTO_NFE FN",
                "ON     N.EMPRESA = FN.EMPRESA",
                "AND    N.REVENDA = FN.REVENDA",
                "AND    N.NUMERO_NOTA_FISCAL = FN.NUMERO_NOTA_FISCAL",
                "AND    N.SERIE_NOTA_FISCAL = FN.SERIE_NOTA_FISCAL",
                "AND    N.TIPO_TRANSACAO = FN.TIPO_TRANSACAO",
                "AND    N.CONTADOR = FN.CONTADOR",
                "LEFT   JOIN VEI_PARAMETRO V",
                "ON     V.EMPRESA = N.EMPRESA",
                "AND    V.REVENDA = N.REVENDA",
                "LEFT   JOIN (  SELECT  EMPRESA,",
                "                       REVENDA,",
                "                       CONTATO,",
                "                       PROPOSTA,",
                "                       TIPO_INTEGRACAO_FI",
                "               FROM    VEI_PROPOSTA) P",
                "ON     P.EMPRESA = N.EMPRESA",
                "AND    P.REVENDA = N.REVENDA",
                "AND    P.CONTATO = N.CONTATO",
            });
            // The inner join keeps only notes that have a vehicle individual sheet row with the
            // same key and contact.
            if (request.FichaIndivVeiculo)
            {
                select.AddRange(new[]
                {
                    "INNER  JOIN VEI_FICHA_INDIVIDUAL_VEICULO FIV",
                    "ON     FIV.EMPRESA = N.EMPRESA",
                    "AND    FIV.REVENDA = N.REVENDA",
                    "AND    FIV.NUMERO_NOTA_FISCAL = N.NUMERO_NOTA_FISCAL",
                    "AND    FIV.SERIE_NOTA_FISCAL = N.SERIE_NOTA_FISCAL",
                    "AND    FIV.TIPO_TRANSACAO = N.TIPO_TRANSACAO",
                    "AND    FIV.CONTADOR = N.CONTADOR",
                    "AND    FIV.CONTATO = N.CONTATO"
                });
            }
            select.AddRange(new[]
            {
                "WHERE  N.EMPRESA = :Empresa",
                "AND    N.REVENDA = :Revenda",
                "AND    N.SERIE_NOTA_FISCAL <> 'ECF'",
                "AND    N.STATUS IN ('F', 'C')",
            });
            // Without the sheet flag, only notes whose CANCELAR is null or 'C' pass. Combined with
            // the NotaRefCupom fragment, which allows null, 'C', 'E' or 'N', the result is still
            // null or 'C'.
            if (!request.FichaIndivVeiculo)
            {
                select.Add("AND    COALESCE(N.CANCELAR, 'C') = 'C'");
            }

            // Checked before the query runs, so a request carrying only company and branch is
            // rejected.
            var where = MontaFiltro(request);
            if (where.Any())
            {
                select.AddRange(where);
            }
            else
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", statusCode: 412);
            }
            var ret = DbContext.ObterLista<ConsultaNfModel>(string.Join("\r\n", select.ToArray()), request);

            if (!ret.Any())
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
            }
            return ret;
        }

        /// <summary>
        /// Posts the model to the point-of-sale server and returns its parsed reply. Any failure,
        /// including the ones thrown inside this block, is re-thrown as BeltaroException carrying
        /// the target URL.
        /// </summary>
        private EmiteNotaFiscalEcommerceResult EnviaNotaFrenteCaixa(EmiteNotaFrenteCaixaModel body, string rota, string pedidoEcommerce = null, IPecPedidoEcommerceModulo pecPedidoEcommerce = null)
        {
            try
            {
                var client = new RestClient($"{rota}/BeltaroAutoPDVServer.exe/EmiteNota");
                client.Timeout = -1;

                var request = new RestRequest(method: Method.POST);
                // Dates are written as yyyy-MM-dd, so any time part of DataProcessamento is not
                // sent.
                var jsonBody = JsonConvert.SerializeObject(body, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });
                request.AddJsonBody(jsonBody);

                var response = client.Execute(request);
                // Completed means an HTTP reply arrived; transport failures take the else branch
                // with whatever content the response holds.
                if (response.ResponseStatus == ResponseStatus.Completed)
                {
                    // A 400 reply is not raised as an error. Its body is parsed into the result
                    // like a 200, so server-side rejections reach the caller through the returned
                    // object.
                    if (response.StatusCode != HttpStatusCode.OK &&
                        response.StatusCode != HttpStatusCode.BadRequest)
                    {
                        throw new ArgumentException(response.Content);
                    }

                    var emiteNotaFiscalResult = JsonConvert.DeserializeObject<EmiteNotaFiscalEcommerceResult>(response.Content);                    
                    

                    // The order is marked INVOICED only after a 200 and a successful parse. If
                    // FechaPedidoEcommerce throws, the note has already been issued, but the
                    // caller still receives the wrapped exception.
                    if (!string.IsNullOrWhiteSpace(pedidoEcommerce) && response.StatusCode == HttpStatusCode.OK && pecPedidoEcommerce != null)
                    {                      
                        pecPedidoEcommerce.FechaPedidoEcommerce(body.Empresa, body.Revenda, pedidoEcommerce, "INVOICED");
                    }
                    
                    return emiteNotaFiscalResult;
                }
                else
                {
                    throw new ArgumentException(response.Content);
                }
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException(ex, $"Falha ao enviar contato para o frente de caixa: [{rota}/BeltaroAutoPDVServer.exe/EmiteNota]", ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Only the exact value "S" yields "C"; null, blank or any other value yields "N".
        /// </summary>
        private string ObterTipoNF(int empresa, int revenda)
        {
            var usaNfce = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "USA_NFCE");

            return usaNfce == "S" ? "C" : "N";
        }

        /// <summary>
        /// Returns 'CK4' for status C, 'CK7' for status F with a TIPO_OS other than N, and 'CK3'
        /// for status F in a department identified 'B'. CASE order decides overlaps: status F,
        /// TIPO_OS 'R' and department 'B' gives 'CK7'. The result is null when any filter fails:
        /// the integration flag must be 'S', the brand must equal the fixed code, the transaction
        /// must be type 'S' with subtype N or I, no log row outside the NFE interface may exist,
        /// and the processing date must not be after the last send date for the matching label.
        /// </summary>
        private string RetornaTipoCk(ReimprimeNfRequest request)
        {
            var consulta = DbContext.ObterScalar<string>(@"SELECT  CASE
                                                                WHEN FMC.STATUS = 'C' THEN 
                                                                    'CK4'
                                                                WHEN FMC.STATUS = 'F'
                                                                AND  COALESCE(FMC.TIPO_OS, 'N') <> 'N' THEN 
                                                                    'CK7'
                                                                WHEN FMC.STATUS = 'F'
                                                                AND  GD.IDENTIFICACAO = 'B' THEN 
                                                                    'CK3'
                                                            END TIPO_CK
                                                    FROM    VWB_PARAMETRO PAR
                                                    INNER   JOIN GER_REVENDA REV
                                                    ON      REV.EMPRESA = PAR.EMPRESA
                                                    AND     REV.REVENDA = PAR.REVENDA
                                                    INNER   JOIN FAT_MOVIMENTO_CAPA FMC
                                                    ON      FMC.EMPRESA = PAR.EMPRESA
                                                    AND     FMC.REVENDA = PAR.REVENDA
                                                    INNER   JOIN GER_DEPARTAMENTO GD
                                                    ON      GD.EMPRESA = FMC.EMPRESA
                                                    AND     GD.DEPARTAMENTO = FMC.DEPARTAMENTO
                                                    AND     GD.REVENDA = FMC.REVENDA
                                                    INNER   JOIN FAT_TIPO_TRANSACAO FTT
                                                    ON      FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO
                                                    INNER   JOIN VWB_PARAMETRO VWB
                                                    ON      FMC.EMPRESA = VWB.EMPRESA
                                                    AND     FMC.REVENDA = VWB.REVENDA
                                                    WHERE   PAR.EMPRESA = :Empresa
                                                    AND     PAR.REVENDA = :Revenda
                                                    AND     FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                    AND     FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                    AND     FMC.TIPO_TRANSACAO = :TipoTransacao
                                                    AND     FMC.CONTADOR = :Contador
                                                    AND     FTT.TIPO = 'S' 
                                                    AND     REV.MARCA = 'VW'
                                                    AND     PAR.API_AUTOSERVICE_ATIVA = 'S'
                                                    AND     FTT.SUBTIPO_TRANSACAO IN ('N','I')
                                                    AND     (   NOT EXISTS  (   SELECT  1 
                                                                                FROM    SIS_LOG_DETALHADO SLD
                                                                                WHERE   FMC.EMPRESA = SLD.EMPRESA 
                                                                                AND     FMC.REVENDA = SLD.REVENDA 
                                                                                AND     FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL 
                                                                                AND     FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL 
                                                                                AND     FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                                                AND     FMC.CONTADOR = SLD.CONTADOR
                                                                                AND     SLD.INTERFACE <> 'NFE'))
                                                    AND     (
                                                                (
                                                                        FMC.DTA_PROCESSAMENTO <= VWB.API_AUTOSERVICE_ULT_ENVIO_CK3
                                                                    AND FMC.STATUS = 'F'
                                                                    AND GD.IDENTIFICACAO = 'B'
                                                                )
                                                                OR
                                                                (
                                                                        FMC.DTA_PROCESSAMENTO <= VWB.API_AUTOSERVICE_ULT_ENVIO_CK4
                                                                    AND FMC.STATUS = 'C'
                                                                )
                                                                OR
                                                                (
                                                                        FMC.DTA_PROCESSAMENTO <= VWB.API_AUTOSERVICE_ULT_ENVIO_CK7
                                                                    AND FMC.STATUS = 'F'
                                                                    AND COALESCE(FMC.TIPO_OS, 'N') <> 'N'
                                                                )
                                                            )", request);
            return consulta;
        }

        /// <summary>
        /// Decides whether ReimprimeNF must ask before reprinting. It is false whenever
        /// RetornaTipoCk finds no label.
        /// </summary>
        private bool PerguntaRetAutoservice(ReimprimeNfRequest request)
        {
            string tipoCk = RetornaTipoCk(request);
            if (!string.IsNullOrWhiteSpace(tipoCk))
            {
                if (tipoCk.Contains(request.Usuario.ToString()))
                {
                    return true;
                }
                else
                {
                    return request.Usuario.Equals(0);
                }
            }
            return false;
        }

        /// <summary>
        /// Works in two steps. When RetAutoservice is null and PerguntaRetAutoservice is true, it
        /// throws a 208 BeltaroException that carries a yes/no dialog instead of returning a file.
        /// A request with RetAutoservice set skips the question and goes straight to the report,
        /// which receives the request both through the constructor and as Parametros.
        /// </summary>
        public FileContentResult ReimprimeNF(ReimprimeNfRequest request)
        {
            if (request.RetAutoservice == null && PerguntaRetAutoservice(request))
            {
                BeltaroDialogConfirmationModel dadosDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Retransmitir nota para Autoservice+ ?\r\n" +
                                                                                   "Nota será gravada no log detalhado com status \"Pendente de envio\" e será transmitida na próxima janela de transmissão.");
                throw new BeltaroException("Operação necessita de confirmação", statusCode: 208, dadosDialogConfirmation: dadosDialogConfirmation);
            }

            try
            {
                var relatorio = BeltaroAutoIntegradorRequestModulo.GerarRelatorio(new RelatorioBeltaroAutoIntegradorParametrosModel(request)
                {
                    Relatorio = "ReimprimeNF",
                    Parametros = request
                });

                // The lookbehind matches from the first dot to the end. For example, "nota.pdf"
                // gives "PDF", while "a.b.pdf" gives "B.PDF" and falls to octet-stream. The
                // one-second limit bounds the match time.
                var extensao = Regex.Match(relatorio.NomeArquivo, @"(?<=\.).*$", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)).Value.ToUpper();

                // Only an extension of exactly PDF gets its own content type. Anything else is
                // sent as octet-stream, including a name without a dot, which gives an empty
                // extension.
                return new FileContentResult(relatorio.Arquivo, extensao.Equals("PDF") ? "application/pdf" : "application/octet-stream")
                {
                    FileDownloadName = relatorio.NomeArquivo
                };
            }
            catch (Exception ex)
            {
                // Every failure becomes a 412 that carries only a message; the original exception
                // is not attached.
                var msgErro = ex.Message;
                //Quando o integrador não responde, o retorno é meio confuso, mas identifica se é o caso.
                if (Regex.IsMatch(msgErro, @"\:.*\<.*Path", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)))
                {
                    msgErro = "Não foi possível localizar a função \"ReimprimeNF\" no integrador.";
                }
                throw new BeltaroException(msgErro, statusCode: 412);
            }
        }

        /// <summary>
        /// Returns a warning when the client is unknown, and an empty model when the note does not
        /// call for e-mail. Otherwise it returns semicolon-joined addresses from the client's
        /// e-mail records flagged to receive XML. Without such records it falls back to the work
        /// address, then the home address.
        /// </summary>
        public EmailsNfClienteModel RetornaEmailsNfCliente(EmailsNfClienteRequest request)
        {
            FatClienteDadosContatoModel clienteDadosContato = new FatClienteModulo().ObterDadosContatoCliente(request.Cliente);
            if (clienteDadosContato == null)
            {
                return new EmailsNfClienteModel
                {
                    MensagemAviso = "Cliente não encontrado."
                };
            }

            var ret = new EmailsNfClienteModel();

            // Goes on only when TipoNf is 'E' or NfeSituacao is 'A' or 'C'. Null values default to
            // 'N', so a request with both null returns an empty model without a warning.
            if (!request.TipoNf.GetValueOrDefault('N').Equals('E') &&
                !"AC".Contains(request.NfeSituacao.GetValueOrDefault('N')))
            {
                return ret;
            }

            var clienteEmails = new FatClienteEmailModulo().RetornaListaFatClienteEmailPeloCliente(new FatClienteEmailRequest
            {
                Cliente = request.Cliente,
                RecebeNfeXml = 'S'
            });

            if (clienteEmails.IsAny())
            {
                // Two flagged records give "first;second", in the order the e-mail module returns
                // them.
                ret.Emails = string.Join(';', clienteEmails.Select(em => em.EMail).ToArray());
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(clienteDadosContato.EMailTrabalho))
                {
                    ret.Emails = clienteDadosContato.EMailTrabalho;
                }
                else if (!string.IsNullOrWhiteSpace(clienteDadosContato.EMailCasa))
                {
                    ret.Emails = clienteDadosContato.EMailCasa;
                }
            }

            // The warning names the client number and name; an empty string marks success.
            ret.MensagemAviso = string.IsNullOrWhiteSpace(ret.Emails)
                ? $"Cliente [{request.Cliente} - {clienteDadosContato.Nome}] com problemas no E-mail."
                : "";

            return ret;
        }

        /// <summary>
        /// An unknown branch returns a default model. Missing workshop parameters are replaced by
        /// an empty model, so the workshop flag falls back to 'N'.
        /// </summary>
        public InicializaTelaModel InicializaTela(InicializaTelaRequest request, IOfiParametroModulo ofiParametroModulo)
        {
            var lGerRevenda = new GerRevendaModulo().ObterGerRevenda(request.Empresa, request.Revenda);
            if (lGerRevenda == null)
            {
                return new InicializaTelaModel();
            }
            var parametrosOficina = ofiParametroModulo.ObterRegistroOfiParametro(new OfiParametroBaseModel { 
                Empresa = request.Empresa,
                Revenda = request.Revenda
            }) ?? new OfiParametroCompletoModel();
            var ret = new InicializaTelaModel
            {
                FichaIndivVeiculoVisivel = lGerRevenda.ModeloFichaIndividual.GetValueOrDefault(-1) > -1,
                NfPrestServVisivel = parametrosOficina.ImpNfprestserv.GetValueOrDefault('N').Equals('S') ||
                    lGerRevenda.ImpnfPecservFormSeparado.GetValueOrDefault('N').Equals('S'),
                NfPrestServTexto = parametrosOficina.ImpNfprestserv.GetValueOrDefault('N').Equals('S')
                    ? "Imprimir a nota no Formulário de Prestação de Serviços?"
                    : "Imprimir a Nota de Serviços no Formulário Especial para Serviços?"
            };

            return ret;
        }
    }
}
