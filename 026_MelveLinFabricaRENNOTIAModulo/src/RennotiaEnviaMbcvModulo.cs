/*
 * Authenticates with user and password at UrlApiAutenticacao for each dealer that has the survey
 * send active. It then posts one customer, vehicle and service record per closed order to
 * UrlApiMercedezMBCV, using the returned bearer token. Orders are read in closing order, after the
 * later of DTA_ULTIMO_ENVIO_MBCV and the survey start date. Each accepted post moves
 * DTA_ULTIMO_ENVIO_MBCV forward, both in the table and in the parameters object, so the next run
 * starts after it. Every request, authentication included, goes to the system log.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Envio da pesquisa MBCV (Mercedes-Benz Cars e Vans) da RENNOTIA: autentica o usuário MBCV na
    /// URL de autenticação dos parâmetros (RENNOTIA_PARAMETRO) e envia, na URL da API MBCV, os dados
    /// de cliente, veículo e serviço de cada OS encerrada desde o último envio; a data do último
    /// envio fica em DTA_ULTIMO_ENVIO_MBCV.
    /// </summary>
    public class RennotiaEnviaMbcvModulo : BaseModulo
    {
        public RennotiaEnviaMbcvModulo() { }

        public RennotiaEnviaMbcvModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Parâmetros do envio MBCV das revendas com o envio ativo
        /// </summary>
        public List<RennotiaParametrosMbcvModel> ObterParametrosMbcvRennotia()
        {
            // A missing interval defaults to 2, and only rows with ENVIO_PESQUISA_MBCV_ATIVA = 'S'
            // are read. The dealer CNPJ and brand come from GER_REVENDA through a LEFT JOIN, so
            // they are null when the dealer row is missing.
            const string sql = @"SELECT P.URL_API_AUTENTICACAO_MBCV UrlApiAutenticacao,
                                        P.URL_API_MERCEDEZ_MBCV UrlApiMercedezMBCV,
                                        COALESCE(P.INTERVALO_ENVIO_PESQUISA_MBCV, 2) IntervaloApi,
                                        P.ENVIO_PESQUISA_MBCV_ATIVA EnvioMbcvAtivo,
                                        P.USUARIO_MBCV Usuario_MBCV,
                                        P.SENHA_MBCV Senha_MBCV,
                                        P.CATEGORIA_CLIENTE_MBCV CategoriaCliente,
                                        P.EMPRESA Empresa,
                                        P.REVENDA Revenda,
                                        GR.CNPJ CnpjRevenda,
                                        GR.MARCA Marca,
                                        GR.TIPO_MARCA TipoMarca,
                                        P.USUARIOS_CORREIO_INTERNO UsuariosCorreioInterno,
                                        P.DTA_INICIO_PESQUISA_MBCV DataInicioPesquisaMBCV,
                                        P.DTA_ULTIMO_ENVIO_MBCV DataUltimoEnvioMBCV_Realizado
                                   FROM RENNOTIA_PARAMETRO P
                                   LEFT JOIN GER_REVENDA GR ON GR.EMPRESA = P.EMPRESA AND GR.REVENDA = P.REVENDA
                                  WHERE P.ENVIO_PESQUISA_MBCV_ATIVA = :Ativa";

            return DbContext.ObterLista<RennotiaParametrosMbcvModel>(sql, new { Ativa = "S" });
        }

        /// <summary>
        /// Autentica e envia as OS encerradas da revenda desde o último envio (ou desde o início da
        /// pesquisa); a data do último envio avança até a última OS aceita.
        /// </summary>
        public List<RennotiaMonitorLogMbcvModel> TrasmitirPesquisaMbcvRennotia(RennotiaParametrosMbcvModel parametros)
        {
            // Both URLs are required before any request is made, and the error names empresa and
            // revenda to point at the parameter row.
            if (parametros == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Parâmetros do envio MBCV não informados.");
            }
            if (string.IsNullOrWhiteSpace(parametros.UrlApiAutenticacao) || string.IsNullOrWhiteSpace(parametros.UrlApiMercedezMBCV))
            {
                throw new BeltaroParametrosRequestInvalidos($"URLs da API MBCV não informadas nos parâmetros da RENNOTIA (empresa {parametros.Empresa} / revenda {parametros.Revenda}).");
            }

            // Authentication happens once per call, and the same token is reused for every order
            // sent below.
            var token = Autenticar(parametros);
            // TokenValidado is written before the check, so the caller's parameters object shows
            // 'N' even when the exception below is thrown.
            parametros.TokenValidado = token.Autenticou ? "S" : "N";
            if (!token.Autenticou || string.IsNullOrWhiteSpace(token.TokenAcesso))
            {
                var erros = token.Erros == null ? string.Empty : string.Join("; ", token.Erros.Select(e => e.ErroMensagem));
                // Fails the whole call with status 412, carrying the HTTP status, the message and
                // the joined error messages. Trim removes the trailing space when there are no
                // errors.
                throw new BeltaroException($"Usuário MBCV não autenticado (status {(int)token.StatusCode}). {token.Mensagem} {erros}".Trim(), null, 412);
            }

            // The cutoff is the later of the last send and the survey start. Example: with the
            // start on day 1 and the last send on day 10, only orders closed after day 10 are
            // read.
            var desde = parametros.DataUltimoEnvioMBCV_Realizado > parametros.DataInicioPesquisaMBCV
                ? parametros.DataUltimoEnvioMBCV_Realizado
                : parametros.DataInicioPesquisaMBCV;

            var retorno = new List<RennotiaMonitorLogMbcvModel>();
            foreach (var os in ObterOsEncerradas(parametros, desde))
            {
                var log = EnviarServico(parametros, token.TokenAcesso, os);
                retorno.Add(log);

                // Only a 2xx status advances the date. The in-memory copy is updated too, so the
                // caller's object holds the new value. Because orders arrive sorted by closing
                // time, the saved date never moves backwards within a run.
                if (log.StatusCode >= 200 && log.StatusCode < 300)
                {
                    AtualizaDataUltimoEnvio(parametros, os.DataHoraEncerramento);
                    parametros.DataUltimoEnvioMBCV_Realizado = os.DataHoraEncerramento;
                }
            }
            return retorno;
        }

        /// <summary>
        /// Posts the credentials as JSON and always returns a token object. That is the parsed body
        /// when it is valid JSON, otherwise a new object whose Mensagem holds the transport error
        /// or status description.
        /// </summary>
        private TokenMbcvModel Autenticar(RennotiaParametrosMbcvModel parametros)
        {
            var corpo = JsonConvert.SerializeObject(new RennotiaAutenticacaoMbcvModel
            {
                Usuario = parametros.Usuario_MBCV,
                Senha = parametros.Senha_MBCV
            });

            var client = new RestClient(parametros.UrlApiAutenticacao);
            var request = new RestRequest(Method.POST);
            request.AddParameter("application/json", corpo, ParameterType.RequestBody);
            var response = client.Execute(request);

            // The log receives null as request body, so the user and password are not written to
            // it; the response is logged as received.
            SisLogSingleton.GravarLogRequisicao(new SisLogBaseModel
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                Processo = EnumListaProcessos.EnvioMbcvRennotia,
                Operacao = (int)EnumListaOperacoesEnvioMbcvRennotia.AutenticaMbcvRennotia,
                Descricao = "Autenticação do usuário MBCV"
            }, Method.POST, (int)response.StatusCode, parametros.UrlApiAutenticacao, null, response.Content);

            TokenMbcvModel token = null;
            // Empty or non-JSON content leaves token null and falls through to the fallback below
            // instead of throwing.
            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                try
                {
                    token = JsonConvert.DeserializeObject<TokenMbcvModel>(response.Content);
                }
                catch (JsonException)
                {
                    token = null;
                }
            }
            token ??= new TokenMbcvModel { Mensagem = response.ErrorMessage ?? response.StatusDescription };
            // StatusCode is set from the HTTP response in every case, overwriting any value parsed
            // from the body.
            token.StatusCode = response.StatusCode;
            return token;
        }

        /// <summary>
        /// OS encerradas da revenda após a data, dos clientes da categoria dos parâmetros (quando
        /// informada), na ordem do encerramento
        /// </summary>
        private List<RennotiaDadosOsMbcvModel> ObterOsEncerradas(RennotiaParametrosMbcvModel parametros, DateTime desde)
        {
            // Only orders whose closing moment (DTA_HORA_ENCERRAMENTO, else DTA_ENCERRAMENTO) is
            // strictly after the cutoff are read. The strict comparison keeps the order that set
            // the saved date from being sent again. The customer join is INNER, so orders without
            // a customer are skipped.
            var sql = @"SELECT OOS.NRO_OS NumeroOS,
                               OOS.CONTATO Contato,
                               ATD.VENDEDOR Vendedor,
                               FV.NOME NomeVendedor,
                               FC.CLIENTE CodigoCliente,
                               FC.NOME NomeCliente,
                               FC.FISJUR TipoCliente,
                               FC.CATEGORIA CategoriaCliente,
                               FC.CGCCPF CpfCliente,
                               FC.LOGRADOURO_ENTREGA LogradouroEntrega,
                               FC.NUMERO_ENTREGA NumeroEntrega,
                               FC.COMPLEMENTO_ENTREGA ComplementoEntrega,
                               FC.BAIRRO_ENTREGA BairroEntrega,
                               FC.CEP_ENTREGA CepEntrega,
                               FC.MUNICIPIO_ENTREGA CidadeEntrega,
                               FC.UF_ENTREGA UfEntrega,
                               FC.E_MAIL_CASA EmailCasa,
                               FC.E_MAIL_TRABALHO EmailTrabalho,
                               FC.ACEITA_SMS AceitaSms,
                               FC.DDD_TELEFONE DDDTelefone,
                               FC.TELEFONE Telefone,
                               FC.DDD_CELULAR DDDCelular,
                               FC.CELULAR Celular,
                               ATD.CHASSI Chassi,
                               ATD.PLACA Placa,
                               OFS.MODELO Modelo,
                               OOS.DTA_ENCERRAMENTO DataEncerramento,
                               COALESCE(OOS.DTA_HORA_ENCERRAMENTO, OOS.DTA_ENCERRAMENTO) DataHoraEncerramento
                          FROM OFI_ORDEM_SERVICO OOS
                         INNER JOIN CAC_CONTATO CC ON CC.EMPRESA = OOS.EMPRESA AND CC.REVENDA = OOS.REVENDA AND CC.CONTATO = OOS.CONTATO
                         INNER JOIN FAT_CLIENTE FC ON FC.CLIENTE = CC.CLIENTE
                          LEFT JOIN OFI_ATENDIMENTO ATD ON ATD.EMPRESA = OOS.EMPRESA AND ATD.REVENDA = OOS.REVENDA AND ATD.CONTATO = OOS.CONTATO
                          LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON OFS.CHASSI = ATD.CHASSI
                          LEFT JOIN FAT_VENDEDOR FV ON FV.EMPRESA = ATD.EMPRESA AND FV.REVENDA = ATD.REVENDA AND FV.VENDEDOR = ATD.VENDEDOR
                         WHERE OOS.EMPRESA = :Empresa
                           AND OOS.REVENDA = :Revenda
                           AND OOS.DTA_ENCERRAMENTO IS NOT NULL
                           AND COALESCE(OOS.DTA_HORA_ENCERRAMENTO, OOS.DTA_ENCERRAMENTO) > :Desde";

            // CategoriaCliente may list several categories separated by commas or semicolons. For
            // example "A; B,,C" gives A, B and C. An empty or null value adds no category filter.
            var categorias = (parametros.CategoriaCliente ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Trim())
                .Where(c => c.Length > 0)
                .ToList();
            if (categorias.Count > 0)
            {
                sql += " AND FC.CATEGORIA IN :Categorias";
            }
            // Sorts on the same expression as the cutoff, ascending, with the order number
            // breaking ties, so the saved date advances in step with the loop.
            sql += " ORDER BY COALESCE(OOS.DTA_HORA_ENCERRAMENTO, OOS.DTA_ENCERRAMENTO), OOS.NRO_OS";

            return DbContext.ObterLista<RennotiaDadosOsMbcvModel>(sql, new { parametros.Empresa, parametros.Revenda, Desde = desde, Categorias = categorias })
                   ?? new List<RennotiaDadosOsMbcvModel>();
        }

        /// <summary>
        /// Contato do cliente marcado para a pesquisa da oficina (CONTATO_OFICINA_MBCV), o primeiro
        /// na ordem do cadastro; null quando não há
        /// </summary>
        private ClienteContatoMbcvModel ObterContatoOficina(int cliente)
        {
            // Reads only contacts flagged CONTATO_OFICINA_MBCV = 'S'; the one with the lowest
            // ORDEM is used.
            const string sql = @"SELECT NRO_CONTATO NroContato,
                                        DDD_TELEFONE DddTelefoneContatoCliente,
                                        TELEFONE TelefoneContatoCliente,
                                        PAIS_CELULAR PaisCelularContatoCliente,
                                        DDD_CELULAR DddCelularContatoCliente,
                                        CELULAR CelularContatoCliente,
                                        E_MAIL EmailContatoCliente
                                   FROM FAT_CLIENTE_CONTATO
                                  WHERE CLIENTE = :Cliente
                                    AND CONTATO_OFICINA_MBCV = 'S'
                                  ORDER BY ORDEM";
            // FirstOrDefault gives null when no contact is flagged, and the null-conditional also
            // covers a null list.
            return DbContext.ObterLista<ClienteContatoMbcvModel>(sql, new { Cliente = cliente })?.FirstOrDefault();
        }

        /// <summary>
        /// Builds one survey record from the order and the flagged contact, posts it with the
        /// bearer token and returns a monitor entry. Failures are recorded, not thrown.
        /// </summary>
        private RennotiaMonitorLogMbcvModel EnviarServico(RennotiaParametrosMbcvModel parametros, string tokenAcesso, RennotiaDadosOsMbcvModel os)
        {
            var contato = ObterContatoOficina(os.CodigoCliente);
            var dados = new SendServiceDataModel();

            // The document is sent in digits only, taken from the CPF when present and from the
            // CGC otherwise.
            dados.Cliente.Documento = SomenteDigitos(os.CpfCliente ?? os.CgcCliente);
            dados.Cliente.Nome = os.NomeCliente;
            dados.Cliente.Logradouro = os.LogradouroEntrega;
            dados.Cliente.Numero = os.NumeroEntrega;
            dados.Cliente.Bairro = os.BairroEntrega;
            dados.Cliente.Cep = SomenteDigitos(os.CepEntrega);
            dados.Cliente.Cidade = os.CidadeEntrega;
            dados.Cliente.Uf = os.UfEntrega;
            dados.Cliente.DddTelResidencial = os.DDDTelefone;
            dados.Cliente.NumTelResidencial = os.Telefone;
            // Mobile numbers prefer the flagged contact's data and fall back to the customer's
            // own. DDI, commercial phone and contact e-mail come only from the contact and stay
            // null without one.
            dados.Cliente.DddCelular = contato?.DddCelularContatoCliente ?? os.DDDCelular;
            dados.Cliente.NumCelular = contato?.CelularContatoCliente ?? os.Celular;
            dados.Cliente.DdiCelular = contato?.PaisCelularContatoCliente;
            dados.Cliente.DddTelComercial = contato?.DddTelefoneContatoCliente;
            dados.Cliente.NumTelComercial = contato?.TelefoneContatoCliente;
            dados.Cliente.Email = os.EmailCasa;
            dados.Cliente.EmailComercial = os.EmailTrabalho;
            dados.Cliente.EmailContato = contato?.EmailContatoCliente;
            // Consent flags are true only for the value 'S'. E-mail and phone consent each accept
            // either of their two flags.
            dados.Cliente.PermiteContatoSms = os.AceitaSms == "S";
            dados.Cliente.PermiteContatoEmail = os.AceitaContatoEmailResidencial == "S" || os.AceitaContatoEmailComercial == "S";
            dados.Cliente.PermiteContatoTelefone = os.AceitaContatoTelefone == "S" || os.AceitaContatoCelular == "S";

            dados.Veiculo.GrupoVeiculo = parametros.GrupoVeiculo;
            // A brand that is null or not a whole number is sent as 0.
            dados.Veiculo.Marca = int.TryParse(parametros.Marca, out var marca) ? marca : 0;
            dados.Veiculo.Modelo = os.Modelo;
            dados.Veiculo.Chassi = os.Chassi;
            dados.Veiculo.Placa = os.Placa;

            // TipoServicoRENNOTIA is used when set, otherwise TipoServico.
            dados.Servico.TipoServico = os.TipoServicoRENNOTIA ?? os.TipoServico;
            dados.Servico.CnpjDealer = SomenteDigitos(parametros.CnpjRevenda);
            dados.Servico.NumeroInvoice = os.NumeroOS.ToString();
            dados.Servico.NomeVendedorInformacao = os.NomeVendedor;
            dados.Servico.CodigoVendedorInformacao = os.Vendedor.ToString();
            // The closing moment is sent as yyyy-MM-ddTHH:mm:ss, without fraction of a second or
            // time zone.
            dados.Servico.DataServico = os.DataHoraEncerramento.ToString("yyyy-MM-ddTHH:mm:ss");

            var corpo = JsonConvert.SerializeObject(dados);

            var client = new RestClient(parametros.UrlApiMercedezMBCV);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Authorization", "Bearer " + tokenAcesso);
            request.AddParameter("application/json", corpo, ParameterType.RequestBody);
            var response = client.Execute(request);

            var descricao = $"OS {os.NumeroOS}";
            // The description depends on the response. JSON with isValid true adds the protocol.
            // JSON with isValid false lists each error's name and message. Non-JSON content is
            // marked as not recognized. An empty body on failure gets the transport error or
            // status description. An empty body on success keeps just the order number.
            if (!string.IsNullOrWhiteSpace(response.Content))
            {
                try
                {
                    var resposta = JsonConvert.DeserializeObject<ResponsePesquisaMbcvMovel>(response.Content);
                    if (resposta != null)
                    {
                        descricao += resposta.isValid
                            ? $" enviada, protocolo {resposta.IdProtocolo}"
                            : " recusada: " + string.Join("; ", (resposta.Erros ?? new List<Erro>()).Select(e => $"{e.ErroNome} {e.ErroMensagem}".Trim()));
                    }
                }
                catch (JsonException)
                {
                    descricao += " - resposta não reconhecida";
                }
            }
            else if (!response.IsSuccessful)
            {
                descricao += " não enviada: " + (response.ErrorMessage ?? response.StatusDescription);
            }

            // TipoLog follows IsSuccessful only: 'S' for a successful HTTP status and 'E'
            // otherwise.
            var log = new RennotiaMonitorLogMbcvModel
            {
                Descricao = descricao,
                JsonBody = corpo,
                Content = response.Content,
                StatusCode = (int)response.StatusCode,
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                UrlApiExecutada = parametros.UrlApiMercedezMBCV,
                Operacao = (int)EnumListaOperacoesEnvioMbcvRennotia.EnvioMbcvRennotia,
                TipoLog = response.IsSuccessful ? "S" : "E"
            };

            SisLogSingleton.GravarLogRequisicao(new SisLogBaseModel
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                Processo = EnumListaProcessos.EnvioMbcvRennotia,
                Operacao = log.Operacao,
                Descricao = descricao
            }, Method.POST, log.StatusCode, log.UrlApiExecutada, corpo, response.Content);

            return log;
        }

        /// <summary>
        /// Writes the closing moment of the accepted order to every parameter row of the dealer. It
        /// runs once per accepted order, so a run that stops midway keeps the progress already
        /// made.
        /// </summary>
        private void AtualizaDataUltimoEnvio(RennotiaParametrosMbcvModel parametros, DateTime dataEnvio)
        {
            const string sql = @"UPDATE RENNOTIA_PARAMETRO
                                    SET DTA_ULTIMO_ENVIO_MBCV = :DataEnvio
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";
            DbContext.Execute(sql, new { DataEnvio = dataEnvio, parametros.Empresa, parametros.Revenda });
        }

        private static string SomenteDigitos(string valor)
        {
            // Null stays null; otherwise every non-digit character is dropped, e.g. "12.345-6"
            // gives "123456". char.IsDigit accepts any Unicode decimal digit, not only ASCII.
            return valor == null ? null : new string(valor.Where(char.IsDigit).ToArray());
        }
    }
}
