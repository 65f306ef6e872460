/*
 * Pushes vehicle sales proposals from the dealer database to an external retail-order API in two
 * stages, each a multipart POST per proposal. BuscaInformacoesRetailOrder loads candidate
 * proposals for today's date. SendRetailOrderDetailsData posts each one with its printed proposal
 * PDF, then stores the returned retail order number on VEI_PROPOSTA. SendRetailOrderDeliveryData
 * reloads the same set and keeps only proposals with situation 9 that already have that number and
 * no integration mark. It posts their delivery data with the DANFE from GeraArquivoPdfDanfe, then
 * marks each row with 'S', so the detail send must succeed for a proposal before its delivery send
 * can pick it up. Both send methods reuse one ResponseModel across the loop, so its fields
 * describe the last item handled or the one that stopped the run.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using System.Dynamic;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{

    public class RetailOrderModulo : BaseModulo
    {
        /// <summary>
        /// Endpoint for the detail post, read once by key from ApiUrlModulo in the constructor.
        /// </summary>
        private readonly string APIURL_OrdDtail; 
        /// <summary>
        /// Endpoint for the delivery post, read the same way.
        /// </summary>
        private readonly string APIURL_OrdDlry;
        /// <summary>
        /// Company code from the EMPRESA config parameter; it filters the load query and scopes
        /// both UPDATE statements, so all work of one instance stays within a single company.
        /// </summary>
        public readonly int EmpresaParam;

        /// <summary>
        /// Sent as the Language header on every request from both send methods.
        /// </summary>
        private readonly string language = "pt-BR";

        /// <summary>
        /// Reads both URLs and the company parameter up front; nothing here catches, so an
        /// exception from these lookups propagates out of construction.
        /// </summary>
        public RetailOrderModulo()
        {
            ApiUrlModulo apiUrlModulo = new ApiUrlModulo();
            APIURL_OrdDtail = apiUrlModulo.GetUrl("ORD_DTAIL");
            APIURL_OrdDlry = apiUrlModulo.GetUrl("ORD_DLRY");
            var config = new Config.ReadConfigDat();
            EmpresaParam = config.GetParameter<int>("EMPRESA");
        }

        /// <summary>
        /// Maps the proposal situation code, as text, to the status code sent in the detail
        /// payload: 0, 1, 2, 5 and 7 give "1", 8 gives "3", 9 gives "2". Any other value, including
        /// null, matches no case and yields the empty string, e.g. "3" gives "". The load query
        /// lets through every situation below 8, so codes such as 3, 4 or 6 reach this method and
        /// go out as an empty status.
        /// </summary>
        public string RetornaStatusProposta(string situacao)
        {
            string status = "";

            switch (situacao)
            {
                case "0":
                case "1":
                case "2":
                case "5":
                case "7":
                    status = "1";
                    break;
                case "8":
                    status = "3";
                    break;
                case "9":
                    status = "2";
                    break;
            }
            return status;
        }

        /// <summary>
        /// Builds the proposal PDF through ImprimirPropostaModulo and wraps its bytes under a name
        /// like proposta_1234.pdf for proposal 1234. Any exception, including one from a null
        /// response, yields an object whose three fields are null, and the caller reads a null
        /// NomeArquivo as failure.
        /// </summary>
        public InfoPdfPriralor GeraArquivoPdfProposta(ImprimirPropostaRequestModel imprimirPropostaRequestModel)
        {
            try
            {
                ImprimirPropostaModulo modulo = new ImprimirPropostaModulo();
                var response = modulo.GeraArqProposta(imprimirPropostaRequestModel);

                var infoPdfPriralor = new InfoPdfPriralor();

                infoPdfPriralor.NomeArquivo = $"proposta_{imprimirPropostaRequestModel.Proposta}.pdf";
                // There is no text form for this PDF; the detail send decides on attaching the
                // file by ByteArquivo.
                infoPdfPriralor.ClobArquivo = null;
                infoPdfPriralor.ByteArquivo = response.Arquivo;

                return infoPdfPriralor;
            }
            catch
            {
                var infoPdfPriralor = new InfoPdfPriralor();

                infoPdfPriralor.NomeArquivo = null;
                infoPdfPriralor.ClobArquivo = null;
                infoPdfPriralor.ByteArquivo = null;

                return infoPdfPriralor;
            }
        }

        /// <summary>
        /// Reads the DANFE stored as text for the proposal and returns it both as that text and as
        /// bytes. A value found fills all three fields, a null or empty value returns the object as
        /// constructed, and an exception sets all three fields to null.
        /// </summary>
        public async Task<InfoPdfPriralor> GeraArquivoPdfDanfe(BuscaDanfeModel request)
        {
            var infoPdfPriralor = new InfoPdfPriralor();

            try
            {
                // Joins the NFE row to a movement header on the full six-column note key,
                // requiring status 'F', the given company and dealer, and the contact recorded on
                // the proposal; the proposal links to the note only through that contact.
                var query = @"
                    select 
                    fmn.NFCE_DANFE 
                    from FAT_MOVIMENTO_CAPA fmc
                    INNER JOIN FAT_MOVIMENTO_NFE fmn ON (fmn.empresa=fmc.empresa AND fmn.revenda=fmc.revenda AND fmn.NUMERO_NOTA_FISCAL=fmc.NUMERO_NOTA_FISCAL AND fmn.SERIE_NOTA_FISCAL=fmc.SERIE_NOTA_FISCAL AND fmn.TIPO_TRANSACAO=fmc.TIPO_TRANSACAO AND fmn.CONTADOR=fmc.CONTADOR)
                    where 
                    fmc.status = 'F' AND 
                    fmc.EMPRESA = :empresa AND 
                    fmc.REVENDA = :revenda AND 
                    fmc.CONTATO IN
                     (SELECT CONTATO FROM VEI_PROPOSTA vp
                      WHERE 
                      vp.EMPRESA = fmc.EMPRESA AND 
                      vp.REVENDA = fmc.REVENDA AND 
                      vp.PROPOSTA = :proposta)";

                // The three bind names must match the :empresa, :revenda and :proposta
                // placeholders in the query.
                var danfe = await this.DbContext.ExecuteScalarAsync<string>(query, new { empresa = request.Empresa, revenda = request.Revenda, proposta = request.Proposta });

                if (!string.IsNullOrEmpty(danfe))
                {
                    byte[] byteArray;
                    // Content stored as Base64 is decoded to its bytes; text that is not valid
                    // Base64, such as a value containing '%', throws FormatException and is sent
                    // as its UTF-8 bytes instead.
                    try
                    {
                        byteArray = Convert.FromBase64String(danfe);
                    }
                    catch (FormatException)
                    {
                        byteArray = Encoding.UTF8.GetBytes(danfe);
                    }

                    infoPdfPriralor.NomeArquivo = $"danfe_{request.Proposta}.pdf";
                    // The raw text is kept as well, because the delivery send tests ClobArquivo,
                    // not ByteArquivo, to decide whether to attach the file.
                    infoPdfPriralor.ClobArquivo = danfe;
                    infoPdfPriralor.ByteArquivo = byteArray;

                    return infoPdfPriralor;
                }
            }
            catch
            {
                infoPdfPriralor.NomeArquivo = null;
                infoPdfPriralor.ClobArquivo = null;
                infoPdfPriralor.ByteArquivo = null;

                return infoPdfPriralor;
            }

            // Reached when the stored value is null or empty, with the object left untouched.
            return infoPdfPriralor;
        }

        /// <summary>
        /// Loads, for the configured company, every proposal the two send methods may post, using
        /// date text in dd-MM-yyyy form from the callers. On success DataInformation holds the
        /// rows; on failure it is not assigned and Message carries the full exception text with
        /// code 500.
        /// </summary>
        public async Task<ResponseModel<List<RetailOrderDmsModel>>> BuscaInformacoesRetailOrder(string dataAtualParam)
        {
            var responseModel = new ResponseModel<List<RetailOrderDmsModel>>();

            try
            {
                // Three SELECTs with identical column lists joined by UNION, so a row repeated
                // across branches appears once. Branch one takes every situation below 8
                // regardless of date, branch two takes situation 8 whose contact is closed with
                // 'F' and result 'R' on the given date, and branch three takes situation 9 whose
                // vehicle sale date equals the given date. Inner joins drop proposals lacking a
                // final negotiation, seller, contact, vehicle, client, dealer parameters or a
                // follow-up sheet for the chassis; delivery schedule, state and city codes may be
                // null.
                var query = @"
                    SELECT 
                        VP.EMPRESA AS Empresa,
                        VP.REVENDA AS Revenda,
                        VP.PROPOSTA AS Proposta,
                        VP.DTA_EMISSAO AS DtaEmissao,
                        VP.VENDEDOR AS Vendedor,
                        FV.NOME AS NomeVendedor,
                        CC.CONTATO AS Contato,
                        CC.PRIRALOR_LEAD_CODE AS PriralorLeadCode,
                        VV.CHASSI AS Chassi,
                        VV.VEICULO AS Veiculo,
                        VV.MODELO AS Modelo,
                        VN.VAL_VEICULO AS ValVeiculo,
                        FC.CLIENTE AS Cliente,
                        FC.NOME AS NomeCliente,
                        FC.DDD_CELULAR AS DddCelular,
                        FC.CELULAR AS Celular,
                        FC.DDD_TELEFONE AS DddTelefone,
                        FC.TELEFONE AS Telefone,
                        FC.E_MAIL_CASA AS EMailCasa,
                        FC.E_MAIL_TRABALHO AS EMailTrabalho,
                        fc.LOGRADOURO_ENTREGA AS LogradouroEntrega,
                        BGA.STATE_CODE AS StateCode,
                        BFA.CITY_CODE AS CityCode,
                        VP.SITUACAO AS SituacaoVeiProposta,
                        VV.NUMERO_NOTA_NFSAIDA AS NumeroNotaNfsaida,
                        VV.DTA_VENDA AS DtaVenda,
                        VAE.DTA_ENTREGA_PREVISTA AS DtaEntregaPrevista,
                        VAE.DTA_ENTREGA_REAL AS DtaEntregaReal,
                        OFS.PLACA AS Placa,
                        OFS.RENAVAM AS Renavam,
                        OFS.DTA_EMPLACAMENTO AS DtaEmplacamento,
                        BPD.ORG_CODE AS OrgCode,
                        CC.SITUACAO AS SituacaoCacContato,
                        CC.RESULTADO AS Resultado,
                        CC.DTA_FECHAMENTO AS DtaFechamento,
                        VP.PRIRALOR_RETAIL_ORDER_NO AS PriralorRetailOrderNo,
                        VP.PRIRALOR_STATUS_INTEGRACAO AS PriralorStatusIntegracao
                        FROM VEI_PROPOSTA vp 
                        INNER JOIN VEI_NEGOCIACAO vn ON (VN.EMPRESA=VP.EMPRESA AND VN.REVENDA=VP.REVENDA AND VN.PROPOSTA=VP.PROPOSTA AND VN.NEGOCIACAO=VP.NEGOCIACAO_FINAL)
                        INNER JOIN FAT_VENDEDOR fv ON (FV.EMPRESA=VP.EMPRESA AND FV.REVENDA=VP.REVENDA AND FV.VENDEDOR=VP.VENDEDOR)
                        INNER JOIN CAC_CONTATO cc  ON (CC.EMPRESA=VP.EMPRESA AND CC.REVENDA=VP.REVENDA AND CC.CONTATO=VP.CONTATO)
                        INNER JOIN VEI_VEICULO vv ON (VV.EMPRESA=VP.EMPRESA AND VV.REVENDA_ORIGEM=VP.REVENDA AND VV.VEICULO=VP.VEICULO)
                        INNER JOIN FAT_CLIENTE fc ON (FC.CLIENTE=CC.CLIENTE)
                        INNER JOIN PRIRALOR_PARAMETROS_DEALER bpd ON (BPD.EMPRESA=VP.EMPRESA AND BPD.REVENDA=VP.REVENDA)
                        INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ( OFS.CHASSI=VV.CHASSI)
                        LEFT JOIN VEI_AGENDA_ENTREGA vae ON (VAE.EMPRESA=VP.EMPRESA AND VAE.REVENDA=VP.REVENDA AND VAE.PROPOSTA=VP.PROPOSTA)
                        LEFT JOIN PRIRALOR_GEREST_ADDSTA bga ON (BGA.UF=FC.UF_ENTREGA)
                        LEFT JOIN PRIRALOR_FATCODMUN_ADDCTY bfa ON (BFA.MUNICIPIO=FC.MUNICIPIO_ENTREGA)
                        WHERE 
                        VP.EMPRESA=:empresa AND 
                        VP.SITUACAO < 8
                        UNION
                        SELECT 
                        VP.EMPRESA AS Empresa,
                        VP.REVENDA AS Revenda,
                        VP.PROPOSTA AS Proposta,
                        VP.DTA_EMISSAO AS DtaEmissao,
                        VP.VENDEDOR AS Vendedor,
                        FV.NOME AS NomeVendedor,
                        CC.CONTATO AS Contato,
                        CC.PRIRALOR_LEAD_CODE AS PriralorLeadCode,
                        VV.CHASSI AS Chassi,
                        VV.VEICULO AS Veiculo,
                        VV.MODELO AS Modelo,
                        VN.VAL_VEICULO AS ValVeiculo,
                        FC.CLIENTE AS Cliente,
                        FC.NOME AS NomeCliente,
                        FC.DDD_CELULAR AS DddCelular,
                        FC.CELULAR AS Celular,
                        FC.DDD_TELEFONE AS DddTelefone,
                        FC.TELEFONE AS Telefone,
                        FC.E_MAIL_CASA AS EMailCasa,
                        FC.E_MAIL_TRABALHO AS EMailTrabalho,
                        fc.LOGRADOURO_ENTREGA AS LogradouroEntrega,
                        BGA.STATE_CODE AS StateCode,
                        BFA.CITY_CODE AS CityCode,
                        VP.SITUACAO AS SituacaoVeiProposta,
                        VV.NUMERO_NOTA_NFSAIDA AS NumeroNotaNfsaida,
                        VV.DTA_VENDA AS DtaVenda,
                        VAE.DTA_ENTREGA_PREVISTA AS DtaEntregaPrevista,
                        VAE.DTA_ENTREGA_REAL AS DtaEntregaReal,
                        OFS.PLACA AS Placa,
                        OFS.RENAVAM AS Renavam,
                        OFS.DTA_EMPLACAMENTO AS DtaEmplacamento,
                        BPD.ORG_CODE AS OrgCode,
                        CC.SITUACAO AS SituacaoCacContato,
                        CC.RESULTADO AS Resultado,
                        CC.DTA_FECHAMENTO AS DtaFechamento,
                        VP.PRIRALOR_RETAIL_ORDER_NO AS PriralorRetailOrderNo,
                        VP.PRIRALOR_STATUS_INTEGRACAO AS PriralorStatusIntegracao
                        FROM VEI_PROPOSTA vp 
                        INNER JOIN VEI_NEGOCIACAO vn ON (VN.EMPRESA=VP.EMPRESA AND VN.REVENDA=VP.REVENDA AND VN.PROPOSTA=VP.PROPOSTA AND VN.NEGOCIACAO=VP.NEGOCIACAO_FINAL)
                        INNER JOIN FAT_VENDEDOR fv ON (FV.EMPRESA=VP.EMPRESA AND FV.REVENDA=VP.REVENDA AND FV.VENDEDOR=VP.VENDEDOR)
                        INNER JOIN CAC_CONTATO cc  ON (CC.EMPRESA=VP.EMPRESA AND CC.REVENDA=VP.REVENDA AND CC.CONTATO=VP.CONTATO)
                        INNER JOIN VEI_VEICULO vv ON (VV.EMPRESA=VP.EMPRESA AND VV.REVENDA_ORIGEM=VP.REVENDA AND VV.VEICULO=VP.VEICULO)
                        INNER JOIN FAT_CLIENTE fc ON (FC.CLIENTE=CC.CLIENTE)
                        INNER JOIN PRIRALOR_PARAMETROS_DEALER bpd ON (BPD.EMPRESA=VP.EMPRESA AND BPD.REVENDA=VP.REVENDA)
                        INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ( OFS.CHASSI=VV.CHASSI)
                        LEFT JOIN VEI_AGENDA_ENTREGA vae ON (VAE.EMPRESA=VP.EMPRESA AND VAE.REVENDA=VP.REVENDA AND VAE.PROPOSTA=VP.PROPOSTA)
                        LEFT JOIN PRIRALOR_GEREST_ADDSTA bga ON (BGA.UF=FC.UF_ENTREGA)
                        LEFT JOIN PRIRALOR_FATCODMUN_ADDCTY bfa ON (BFA.MUNICIPIO=FC.MUNICIPIO_ENTREGA)
                        WHERE 
                        VP.EMPRESA=:empresa AND
                        VP.SITUACAO=8 AND 
                        CC.SITUACAO = 'F' AND 
                        CC.RESULTADO = 'R' AND
                        CC.DTA_FECHAMENTO = TO_DATE(:dataAtual, 'dd-mm-yyyy HH24:MI:SS')
                        UNION
                        SELECT 
                        VP.EMPRESA AS Empresa,
                        VP.REVENDA AS Revenda,
                        VP.PROPOSTA AS Proposta,
                        VP.DTA_EMISSAO AS DtaEmissao,
                        VP.VENDEDOR AS Vendedor,
                        FV.NOME AS NomeVendedor,
                        CC.CONTATO AS Contato,
                        CC.PRIRALOR_LEAD_CODE AS PriralorLeadCode,
                        VV.CHASSI AS Chassi,
                        VV.VEICULO AS Veiculo,
                        VV.MODELO AS Modelo,
                        VN.VAL_VEICULO AS ValVeiculo,
                        FC.CLIENTE AS Cliente,
                        FC.NOME AS NomeCliente,
                        FC.DDD_CELULAR AS DddCelular,
                        FC.CELULAR AS Celular,
                        FC.DDD_TELEFONE AS DddTelefone,
                        FC.TELEFONE AS Telefone,
                        FC.E_MAIL_CASA AS EMailCasa,
                        FC.E_MAIL_TRABALHO AS EMailTrabalho,
                        fc.LOGRADOURO_ENTREGA AS LogradouroEntrega,
                        BGA.STATE_CODE AS StateCode,
                        BFA.CITY_CODE AS CityCode,
                        VP.SITUACAO AS SituacaoVeiProposta,
                        VV.NUMERO_NOTA_NFSAIDA AS NumeroNotaNfsaida,
                        VV.DTA_VENDA AS DtaVenda,
                        VAE.DTA_ENTREGA_PREVISTA AS DtaEntregaPrevista,
                        VAE.DTA_ENTREGA_REAL AS DtaEntregaReal,
                        OFS.PLACA AS Placa,
                        OFS.RENAVAM AS Renavam,
                        OFS.DTA_EMPLACAMENTO AS DtaEmplacamento,
                        BPD.ORG_CODE AS OrgCode,
                        CC.SITUACAO AS SituacaoCacContato,
                        CC.RESULTADO AS Resultado,
                        CC.DTA_FECHAMENTO AS DtaFechamento,
                        VP.PRIRALOR_RETAIL_ORDER_NO AS PriralorRetailOrderNo,
                        VP.PRIRALOR_STATUS_INTEGRACAO AS PriralorStatusIntegracao
                        FROM VEI_PROPOSTA vp 
                        INNER JOIN VEI_NEGOCIACAO vn ON (VN.EMPRESA=VP.EMPRESA AND VN.REVENDA=VP.REVENDA AND VN.PROPOSTA=VP.PROPOSTA AND VN.NEGOCIACAO=VP.NEGOCIACAO_FINAL)
                        INNER JOIN FAT_VENDEDOR fv ON (FV.EMPRESA=VP.EMPRESA AND FV.REVENDA=VP.REVENDA AND FV.VENDEDOR=VP.VENDEDOR)
                        INNER JOIN CAC_CONTATO cc  ON (CC.EMPRESA=VP.EMPRESA AND CC.REVENDA=VP.REVENDA AND CC.CONTATO=VP.CONTATO)
                        INNER JOIN VEI_VEICULO vv ON (VV.EMPRESA=VP.EMPRESA AND VV.REVENDA_ORIGEM=VP.REVENDA AND VV.VEICULO=VP.VEICULO)
                        INNER JOIN FAT_CLIENTE fc ON (FC.CLIENTE=CC.CLIENTE)
                        INNER JOIN PRIRALOR_PARAMETROS_DEALER bpd ON (BPD.EMPRESA=VP.EMPRESA AND BPD.REVENDA=VP.REVENDA)
                        INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ( OFS.CHASSI=VV.CHASSI)
                        LEFT JOIN VEI_AGENDA_ENTREGA vae ON (VAE.EMPRESA=VP.EMPRESA AND VAE.REVENDA=VP.REVENDA AND VAE.PROPOSTA=VP.PROPOSTA)
                        LEFT JOIN PRIRALOR_GEREST_ADDSTA bga ON (BGA.UF=FC.UF_ENTREGA)
                        LEFT JOIN PRIRALOR_FATCODMUN_ADDCTY bfa ON (BFA.MUNICIPIO=FC.MUNICIPIO_ENTREGA)
                        WHERE 
                        VP.EMPRESA=:empresa AND
                        VP.SITUACAO = 9 
                        AND VV.DTA_VENDA = TO_DATE(:dataAtual, 'dd-mm-yyyy HH24:MI:SS')
                            ";

                // Only the company is bound and the dealer is not filtered, so rows from every
                // dealer of that company come back.
                var result = await DbContext.ObterListaAsync<RetailOrderDmsModel>(
                    query, 
                    new
                    {
                        empresa = EmpresaParam,
                        dataAtual = dataAtualParam
                    }
                );

                responseModel.DataInformation = result;
                responseModel.Message = "Retail Order encontrada.";
                responseModel.Code = System.Net.HttpStatusCode.OK;
                responseModel.Success = true;

            } catch(Exception ex)
            {
                responseModel.Message = $"Erro - {ex}";
                responseModel.Code = System.Net.HttpStatusCode.InternalServerError;
                responseModel.Success = false;
            }

            return responseModel;
        }

        public async Task<ResponseModel<ReturnOrderRetailApi>> SendRetailOrderDetailsData()
        {
            ResponseModel<ReturnOrderRetailApi> responseModel = new ResponseModel<ReturnOrderRetailApi>();

            // One client per call carries the auth and language headers for every post made in the
            // loop.
            HttpClient client = new HttpClient();
            // The token is read once without waiting, unlike the delivery send, and goes into
            // Authorization as is, with no scheme prefix added here.
            client.DefaultRequestHeaders.Add("Authorization", AccessTokenModel.GetAccessToken().Token);
            client.DefaultRequestHeaders.Add("Language", language);

            // Date only, with no time part, in the day-month-year order that the query's TO_DATE
            // pattern begins with.
            var dataAtual = DateTime.Now.ToString("dd-MM-yyyy");

            ResponseModel<List<RetailOrderDmsModel>> data = await BuscaInformacoesRetailOrder(dataAtual);

            // DataInformation is assigned only when the query succeeds. A non-null empty list
            // skips this branch, the loop runs zero times, and responseModel is returned without
            // Message, Success or Code set.
            if(data.DataInformation == null)
            {
                responseModel.Message = "Nenhuma proposta para atualizar";
                responseModel.Success = true;
                responseModel.Code = System.Net.HttpStatusCode.OK;
                responseModel.ResponseError = null;

                return responseModel;
            }

            ParametrosDefaultModulo parametrosDefaultModulo = new ParametrosDefaultModulo();

            foreach (var item in data.DataInformation)
            {
                // The dealer used for the PDF and for the UPDATE is derived from the row's
                // OrgCode, not taken from its Revenda column.
                var revenda = parametrosDefaultModulo.GetRevendaPriralorOrgCode(item.OrgCode);

                List<CarInfoModelApi> carInfos = new List<CarInfoModelApi>();

                // One car per order, so VehicleVolume is fixed at "1"; the price is the final
                // negotiation's vehicle value as text.
                var carinfo = new CarInfoModelApi
                {
                    ConfigureCode = item.Modelo,
                    InvoiceUnitPrice = item.ValVeiculo.ToString(),
                    VehicleVolume = "1"
                };

                carInfos.Add(carinfo);

                AddressModulo modulo = new AddressModulo();

                // Missing codes become empty strings; the city code is lowercased before its
                // lookup, while the state code is passed as it is.
                var cityCode = item.CityCode == null ? "" : modulo.GetReferenciaMunicipio(item.CityCode.ToLower());
                var stateCode = item.StateCode == null ? "" : modulo.GetReferenciaEstado(item.StateCode);

                // Dates equal to DateTime.MinValue mean missing and are sent as empty text.
                // ContractDate uses dd-MM-yyyy while ExpectedDeliveryDate uses yyyy-MM-dd. Phone
                // is area code and number joined, e.g. "11" and "987654321" give "11987654321",
                // and a null part adds nothing. Fields with no DMS source go out as empty strings.
                var retailOrderContent = new OrderDetailModelApi
                {
                    OrgCode = item.OrgCode,
                    OrderNo = item.Proposta.ToString(),
                    ContractDate = item.DtaEmissao != DateTime.MinValue ? item.DtaEmissao.ToString("dd-MM-yyyy") : "",
                    SalesPerson = item.NomeVendedor ?? "",
                    Currency = "2",
                    ExpectedDeliveryDate = item.DtaEntregaPrevista != DateTime.MinValue ? item.DtaEntregaPrevista.ToString("yyyy-MM-dd") : "",
                    LeadId = item.PriralorLeadCode ?? "",
                    CustomerType = "1",
                    CustomerName = item.NomeCliente ?? "",
                    CustomerTaxId = item.Cliente.ToString(),
                    Phone = item.DddCelular + item.Celular,
                    Email = item.EMailCasa ?? "",
                    CountryCode = "BR",
                    StateCode = stateCode,
                    CityCode = cityCode,
                    Status = RetornaStatusProposta(item.SituacaoVeiProposta),
                    AddressCode = item.LogradouroEntrega ?? "",
                    CarInfos = carInfos,
                    SaleType = "",
                    ContractNo = "",
                    DepositAmount = "",
                    DepositRatio = "",
                    PaymentMethod = "",
                    PaymentTerms = "",
                    Remark = "",
                    ShipmentRemark = "",
                };

                // Serialized with default System.Text.Json options, so property names follow the
                // model's own names or attributes.
                string bodyJson = System.Text.Json.JsonSerializer.Serialize(retailOrderContent);

                MultipartFormDataContent multipartContent = new MultipartFormDataContent();

                // The JSON travels as a form part named retailOrder with an application/json type,
                // not as the request body.
                ByteArrayContent retailContent = new ByteArrayContent(Encoding.UTF8.GetBytes(bodyJson));
                retailContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                multipartContent.Add(retailContent, "retailOrder");

                // Company comes from configuration and dealer from the OrgCode lookup; Proposta is
                // cast to int for this model.
                var moduloProposta = new ImprimirPropostaRequestModel
                {
                    AguardaImpressao = true,
                    Cliente = item.Cliente,
                    Empresa = EmpresaParam,
                    Revenda = revenda,
                    Pedido = null,
                    Proposta = (int)item.Proposta,
                    Veiculo = item.Veiculo
                };

                InfoPdfPriralor pdfModel = GeraArquivoPdfProposta(moduloProposta);

                // A failed PDF ends the whole run here without setting Success or Code, so
                // proposals after this one are not sent.
                if (pdfModel.NomeArquivo == null)
                {
                    responseModel.Message = $"Erro ao gerar PDF.";
                    return responseModel;
                }

                // With a name but no bytes the order still goes out, only without the
                // contractInfos part.
                if (pdfModel.ByteArquivo != null)
                {
                    ByteArrayContent desktopPdfContent = new ByteArrayContent(pdfModel.ByteArquivo);
                    desktopPdfContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    // The name given here becomes the filename of the contractInfos part.
                    multipartContent.Add(desktopPdfContent, "contractInfos", pdfModel.NomeArquivo);
                }

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, $"{APIURL_OrdDtail} ")
                {
                    Content = multipartContent
                };

                var response = await client.SendAsync(request);

                var retApi = await response.Content.ReadAsStringAsync();

                // A non-success status stops the loop and returns; proposals already posted keep
                // their saved numbers.
                if (!response.IsSuccessStatusCode)
                {
                    responseModel.Message = $"Error in API response. Request: {request}";
                    responseModel.Success = false;
                    responseModel.Code = response.StatusCode;
                    responseModel.ResponseError = RespostaErroApi.TentaLerExpando(retApi);
                    return responseModel;
                }

                try
                {
                    var responseAPI = JsonSerializer.Deserialize<ResponseModelApi<ReturnOrderRetailApi>>(retApi);

                    // A reply without DataInformation means no database write and no change to
                    // responseModel for this proposal.
                    if (responseAPI?.DataInformation != null)
                    {
                        // The UPDATE runs in its own transaction per proposal, so a failure rolls
                        // back only this row.
                        var dbTransaction = DbContext.BeginTrasaction();

                        try
                        {
                            if (responseAPI?.DataInformation != null)
                            {
                                // Scoped by proposal, company and dealer; the number stored here
                                // is what later lets the delivery send select the proposal.
                                var query = @"UPDATE VEI_PROPOSTA SET PRIRALOR_RETAIL_ORDER_NO = :retailOrderNo WHERE PROPOSTA = :proposta AND EMPRESA = :empresa AND REVENDA = :revenda";

                                DbContext.Execute(query, new { retailOrderNo = responseAPI.DataInformation.RetailOrderNo, proposta = item.Proposta, empresa = EmpresaParam, revenda = revenda }, transaction: dbTransaction);
                                DbContext.CommitTransaction(dbTransaction);

                                responseModel.Message = "Integração feita" + " - " + "Valor atualizado na base de dados";
                            }
                        }
                        catch
                        {
                            // A failed write is not treated as a failed integration: the API call
                            // already succeeded, so Success is still set to true below with a
                            // message saying the value was not saved.
                            DbContext.RollbackTransaction(dbTransaction);

                            responseModel.Message = "Integração feita" + " - " + "Valor não atualizado na base de dados";
                        }

                        responseModel.Success = true;
                        responseModel.Code = response.StatusCode;
                        responseModel.ResponseError = null;
                    }
                }
                catch (Exception ex)
                {
                    responseModel.Message = $"Erro - {ex.Message} " + $"Content: {retApi} Request: {request}";
                    responseModel.Success = false;
                    responseModel.Code = response.StatusCode;
                    responseModel.ResponseError = RespostaErroApi.TentaLerExpando(retApi);
                }
            }

            return responseModel;
        }

        /// <summary>
        /// Posts delivery data for proposals that passed the detail stage and marks each with 'S'
        /// afterwards. It waits for the token first and reads it with a null check. A PDF failure,
        /// a non-success status or a failure reading the reply returns at once, while proposals
        /// that fail the filter only set a message. Success and OK are set only after the loop
        /// finishes without returning.
        /// </summary>
        public async Task<ResponseModel<string>> SendRetailOrderDeliveryData()
        {
            ResponseModel<string> responseModel = new ResponseModel<string>();

            HttpClient client = new HttpClient();

            await AccessTokenModel.WaitForToken();

            var tokenResponse = AccessTokenModel.GetAccessToken();

            var authToken = tokenResponse?.Token;

            client.DefaultRequestHeaders.Add("Authorization", authToken);
            client.DefaultRequestHeaders.Add("Language", language);

            // Same date-only text as the detail send, so both sends on one day use the same date
            // filter.
            var dataAtual = DateTime.Now.ToString("dd-MM-yyyy");

            var buscaInformacoesRetailOrder = await BuscaInformacoesRetailOrder(dataAtual);

            // Same guard as the detail send; an empty list falls through to the loop and ends with
            // Success set.
            if (buscaInformacoesRetailOrder.DataInformation == null)
            {
                responseModel.Message = "Nenhuma proposta para atualizar";
                responseModel.Success = true;
                responseModel.Code = System.Net.HttpStatusCode.OK;
                responseModel.ResponseError = null;

                return responseModel;
            }

            // Everything after the load sits in one try, so an exception anywhere in the loop,
            // including the error-body parsing below, ends with code 500 and the exception
            // message.
            try
            {
                ParametrosDefaultModulo parametrosDefaultModulo = new ParametrosDefaultModulo();

                foreach (var item in buscaInformacoesRetailOrder.DataInformation)
                {
                    var revenda = parametrosDefaultModulo.GetRevendaPriralorOrgCode(item.OrgCode);

                    // All three checks must hold. PriralorRetailOrderNo is filled only by the
                    // detail send. PriralorStatusIntegracao is set to 'S' below after a successful
                    // post, which keeps the same proposal from being delivered twice.
                    if (item.SituacaoVeiProposta == "9" && item.PriralorStatusIntegracao == null && item.PriralorRetailOrderNo != null)
                    {
                        List<CarInfoDeliveryModelApi> carInfosDelivery = new List<CarInfoDeliveryModelApi>();

                        // Registration data come from the follow-up sheet joined on the chassis;
                        // missing dates are sent as empty text, others in yyyy-MM-dd form.
                        var carInfoDelivery = new CarInfoDeliveryModelApi
                        {
                            ConfigureCode = item.Modelo,
                            Vin = item.Chassi,
                            RegistrationNo = item.Renavam,
                            RegistrationDate = item.DtaEmplacamento != DateTime.MinValue ? item.DtaEmplacamento.ToString("yyyy-MM-dd") : "",
                            SoldDate = item.DtaVenda != DateTime.MinValue ? item.DtaVenda.ToString("yyyy-MM-dd") : ""
                        };

                        carInfosDelivery.Add(carInfoDelivery);

                        // InvoiceDate is taken from the contact's closing date, not from the
                        // vehicle sale date; InvoiceNo falls back to a fixed value when the
                        // vehicle has no output note number.
                        var retailOrderContent = new OrderDeliveryModelApi
                        {
                            RetailOrderNo = item.PriralorRetailOrderNo,
                            DeliveryDate = item.DtaEntregaReal != DateTime.MinValue ? item.DtaEntregaReal.ToString("yyyy-MM-dd") : "",
                            InvoiceDate = item.DtaFechamento != DateTime.MinValue ? item.DtaFechamento.ToString("yyyy-MM-dd") : "",
                            InvoiceNo = item.NumeroNotaNfsaida != null ? item.NumeroNotaNfsaida : "1111",
                            CarInfoDelivery = carInfosDelivery
                        };

                        string bodyJson = System.Text.Json.JsonSerializer.Serialize(retailOrderContent);

                        MultipartFormDataContent multipartContent = new MultipartFormDataContent();

                        ByteArrayContent retailContent = new ByteArrayContent(Encoding.UTF8.GetBytes(bodyJson));
                        retailContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                        multipartContent.Add(retailContent, "retailOrder");

                        // Dealer again comes from the OrgCode lookup rather than the row's
                        // Revenda.
                        var modelDanfe = new BuscaDanfeModel
                        {
                            Empresa = EmpresaParam,
                            Revenda = revenda,
                            Proposta = item.Proposta
                        };

                        InfoPdfPriralor pdfDanfe = await GeraArquivoPdfDanfe(modelDanfe);

                        // An exception in the DANFE read nulls NomeArquivo and ends the run here
                        // without setting Success or Code.
                        if(pdfDanfe.NomeArquivo == null)
                        {
                            responseModel.Message = $"Erro ao gerar PDF.";
                            return responseModel;
                        }

                        // Attaching depends on the text being present, which, given the outcomes
                        // of GeraArquivoPdfDanfe, coincides with ByteArquivo being set.
                        if (pdfDanfe.ClobArquivo != null)
                        {
                            ByteArrayContent desktopPdfContent = new ByteArrayContent(pdfDanfe.ByteArquivo);
                            desktopPdfContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                            multipartContent.Add(desktopPdfContent, "contractInfos", pdfDanfe.NomeArquivo);
                        } 

                        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, $"{APIURL_OrdDlry} ")
                        {
                            Content = multipartContent
                        };

                        var response = await client.SendAsync(request);

                        var retApi = await response .Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                        {
                            responseModel.Message = $"Error in API response. Request: {request}";
                            responseModel.Success = false;
                            responseModel.Code = response.StatusCode;
                            // Parsing the error body as JSON can itself throw when the body is not
                            // JSON; the outer handler then reports it as a 500.
                            responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(retApi);
                            return responseModel;
                        }

                        try
                        {
                            // The reply is read only for its Message; the mark is written whether
                            // or not it carries data.
                            var responseAPI = JsonSerializer.Deserialize<ResponseModelApi<ReturnOrderRetailApi>>(retApi);

                            var dbTransaction = DbContext.BeginTrasaction();

                            try
                            {
                                // SITUACAO = '9' keeps the mark off proposals whose situation
                                // changed since the load; once 'S' is stored, the filter above
                                // skips the proposal on later runs.
                                var query = @"UPDATE VEI_PROPOSTA SET PRIRALOR_STATUS_INTEGRACAO = 'S' WHERE PROPOSTA = :proposta AND SITUACAO = '9' AND EMPRESA = :empresa AND REVENDA = :revenda";

                                DbContext.Execute(query, new { proposta = item.Proposta, empresa = EmpresaParam, revenda = revenda }, transaction: dbTransaction);
                                DbContext.CommitTransaction(dbTransaction);

                                responseModel.Message = $"Integração feita - Resposta: {responseAPI?.Message}. {request}" + " - " + "Valor atualizado na base de dados";
                            }
                            catch
                            {
                                // As in the detail send, a failed write still counts as a
                                // completed integration, and Success is set after the loop.
                                DbContext.RollbackTransaction(dbTransaction);
                                responseModel.Message = $"Integração feita - Resposta: {responseAPI?.Message}. {request}" + " - " + "Valor não atualizado na base de dados";
                            }
                        } catch(Exception ex)
                        {
                            // This catch returns and stops the remaining proposals, unlike the
                            // detail send, which carries on.
                            responseModel.Message = $"Erro - {ex.Message} " + $"Content: {retApi} Request: {request}";
                            responseModel.Success = false;
                            responseModel.Code = response.StatusCode;
                            responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(retApi);
                            return responseModel;
                        }
                    } else
                    {
                        // A skipped proposal only overwrites Message; the loop continues and the
                        // run can still end as success.
                        responseModel.Message = "Critérios de condição não atingidos.";
                    }
                }

                // Reached only when no item returned early; Message keeps whatever the last item
                // wrote.
                responseModel.Success = true;
                responseModel.Code = System.Net.HttpStatusCode.OK;
                responseModel.ResponseError = null;

            }
            catch (Exception ex)
            {
                responseModel.Message = $"Erro - " + ex.Message;
                responseModel.Success = false;
                responseModel.Code = System.Net.HttpStatusCode.InternalServerError;
                responseModel.ResponseError = null;
            }

            return responseModel;
        }
    }
}
