/*
 * Keeps a table that maps this system's vehicle situation codes to a numeric status, and pushes
 * stock to a remote API one vehicle per request. The constructor resolves the API URL (from the
 * "STOCK" key) and the company number once, and the send path reuses both. SendStockDataToPRIRALOR
 * first asks GetSqlCodigosEstoque for the situation codes mapped to a non-zero status and splices
 * them into a two-part vehicle query. For each returned row it reads the mapped status through
 * GetReferenciaSituacaoVeiculo and posts it with SendStockItem, so the mapping table must be
 * filled through AdicionaReferenciaSituacaoEstoque beforehand.
 */
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Stock;
using MelveLin.Infra.Modulos;
using System.Data.Common;
using MelveLin.DTO.Models.Fabrica.PRIRALOR;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    public class StockModulo : BaseModulo
    {
        /// <summary>
        /// Filled from ApiUrlModulo for the "STOCK" key; SendStockItem posts every item to this
        /// address.
        /// </summary>
        private readonly String APIURL;
        /// <summary>
        /// Company number read from the config "EMPRESA" parameter; bound as :empresa in the
        /// vehicle query so both of its parts are limited to this company.
        /// </summary>
        public readonly int EmpresaParam;
        private AccessTokenModel accessToken = AccessTokenModel.GetAccessToken();
        private readonly string language = "pt-BR";
        /// <summary>
        /// Table holding situation code, mapped status and description; GetSqlCodigosEstoque writes
        /// the same table name literally, so a rename has to change both.
        /// </summary>
        private readonly string _tabelaReferenciaSituacaoVeiculo = "PRIRALOR_REFERENCIA_SITUACAO_VEI";
        
        public StockModulo()
        {
            var apiModule = new ApiUrlModulo();
            APIURL = apiModule.GetUrl("STOCK");

            var config = new Config.ReadConfigDat();
            EmpresaParam = config.GetParameter<int>("EMPRESA");
        }

        /// <summary>
        /// Fixed list of the status numbers the mapping accepts; value 0 ("Nenhum") marks a code as
        /// not stock, and GetSqlCodigosEstoque leaves such codes out.
        /// </summary>
        public List<ReferenciaValorDescricaoModel> ListagemReferenciaSituacaoEstoque()
        {
            return new List<ReferenciaValorDescricaoModel>()
            {
                new ReferenciaValorDescricaoModel { ValorReferencia = 0, DescReferencia = "Nenhum" },
                new ReferenciaValorDescricaoModel { ValorReferencia = 1, DescReferencia = "Em trânsito" },
                new ReferenciaValorDescricaoModel { ValorReferencia = 2, DescReferencia = "Estoque" },
                new ReferenciaValorDescricaoModel { ValorReferencia = 3, DescReferencia = "Vendido" }
            };
        }

        /// <summary>
        /// Upsert keyed on the situation code: an existing row only gets its status replaced, a new
        /// row is inserted with a description derived from the status. Failures are caught, rolled
        /// back and returned as message text, so callers must inspect the string instead of
        /// catching exceptions.
        /// </summary>
        public string AdicionaReferenciaSituacaoEstoque(int priralorSituacao, string referencia)
        {
            var queryList = @$"
                SELECT SITUACAO_VEICULO FROM {this._tabelaReferenciaSituacaoVeiculo} WHERE SITUACAO_VEICULO = :referencia";

            // A null result is taken as "no row for this code" and routes to the insert branch;
            // this lookup runs outside the transactions below.
            var veiculoResult = DbContext.Obter<ReferenciaValorDescricaoModel>(queryList, new { referencia });

            if (veiculoResult != null)
            {
                using (DbTransaction transaction = DbContext.BeginTrasaction())
                {
                    try
                    {
                        var updateQuery = $"UPDATE {this._tabelaReferenciaSituacaoVeiculo} SET STATUS_VEICULO_PRIRALOR = :priralorSituacao WHERE SITUACAO_VEICULO = :referencia";

                        // Only the status column changes here; the description written at insert
                        // time is left as it was.
                        DbContext.Execute(updateQuery, new { priralorSituacao, referencia }, transaction: transaction);
                        DbContext.CommitTransaction(transaction);

                        return $"Referência Adicionada.";
                    }
                    catch (Exception ex)
                    {
                        // Rolls back before returning so a failed update leaves the previous
                        // status in place.
                        DbContext.RollbackTransaction(transaction);
                        return $"Erro ao adicionar referência. {ex.Message}";
                    }
                }
            }
            else
            {
                using (DbTransaction transaction = DbContext.BeginTrasaction())
                {
                    try
                    {
                        // VALUES has no column list, so the table's column order must be situation
                        // code, status, description.
                        var updateQuery = $"INSERT INTO {this._tabelaReferenciaSituacaoVeiculo} " +
                            $"VALUES (:referencia, :priralorSituacao, :descricao)";

                        var descricao = "";
                        // Example: status 2 for an absent code "X" inserts ("X", 2, "Estoque");
                        // status 0 or any value outside 1–3 inserts an empty description.
                        switch (priralorSituacao)
                        {
                            case 1:
                                descricao = "Em trânsito";
                                break;
                            case 2:
                                descricao = "Estoque";
                                break;
                            case 3:
                                descricao = "Vendido";
                                break;
                        }

                        DbContext.Execute(updateQuery, new { referencia, priralorSituacao, descricao }, transaction: transaction);
                        DbContext.CommitTransaction(transaction);

                        return $"Referência Adicionada.";
                    }
                    catch (Exception ex)
                    {
                        DbContext.RollbackTransaction(transaction);
                        return $"Erro ao adicionar referência. {ex.Message}";
                    }
                }
            }
        }

        /// <summary>
        /// Returns the status number stored for one situation code; SendStockDataToPRIRALOR sends
        /// this number as the vehicle's Status.
        /// </summary>
        public async Task<int> GetReferenciaSituacaoVeiculo(string situacao)
        {
            var sqlQuery = @$"SELECT STATUS_VEICULO_PRIRALOR FROM {this._tabelaReferenciaSituacaoVeiculo} WHERE SITUACAO_VEICULO = :situacao";

            var result = await DbContext.ExecuteScalarAsync<int>(sqlQuery, new { situacao });
                
            return result;
        }

        /// <summary>
        /// Builds the literal list placed inside "IN (...)" of the stock part of the vehicle query,
        /// from codes whose mapped status is not 0. Each code is wrapped in single quotes with
        /// inner quotes doubled and a null code becomes '', e.g. codes A and O'X give "'A',
        /// 'O''X'".
        /// </summary>
        public string GetSqlCodigosEstoque()
        {
            var sqlQueryListagemSiglasEstoque = @"SELECT SITUACAO_VEICULO FROM PRIRALOR_REFERENCIA_SITUACAO_VEI WHERE STATUS_VEICULO_PRIRALOR != 0";

            var listSiglaEstoque = DbContext.ObterLista<string>(sqlQueryListagemSiglasEstoque, new { EmpresaParam });

            // Transformar os itens em strings com aspas simples
            var siglaEstoqueColocaAspas = listSiglaEstoque.Select(item => "'" + (item ?? "").Replace("'", "''") + "'");
            // With no mapped codes the result is "NULL", so the query reads "IN (NULL)", stays
            // valid and its stock part matches no rows.
            return siglaEstoqueColocaAspas.Any() ? String.Join(", ", siglaEstoqueColocaAspas) : "NULL";
        }

        /// <summary>
        /// Queries vehicles, then posts them one at a time with a single HttpClient. The first HTTP
        /// error ends the run; parse problems are recorded and the loop goes on, so the returned
        /// response describes the last vehicle processed.
        /// </summary>
        public async Task<ResponseModel<List<MessageReturnStockApiModel>>> SendStockDataToPRIRALOR()
        {
            var response = new ResponseModel<List<MessageReturnStockApiModel>>();
            using var client = new HttpClient();

            // The token is read only after this wait and is placed as-is as the Authorization
            // header value, with no scheme prefix; these default headers ride on every request
            // that SendStockItem sends.
            await AccessTokenModel.WaitForToken();
            var accessToken = AccessTokenModel.GetAccessToken()?.Token;
            client.DefaultRequestHeaders.Add("Authorization", accessToken);
            client.DefaultRequestHeaders
                .Add("Language", this.language);
            client.DefaultRequestHeaders.Accept
                .Add(new MediaTypeWithQualityHeaderValue("application/json"));

            //Quais Siglas são estoque?
            var siglasEstoque = GetSqlCodigosEstoque();
            // Today's date as day-month-year text, bound as :dataAtual and converted to a date by
            // the dialect-specific expression below.
            var dataAtual = DateTime.Now.ToString("dd-MM-yyyy");

            var dataFormatada = "";
            // Oracle parses the text with TO_DATE and a day/month/year mask; otherwise CONVERT
            // style 103 reads it as day/month/year.
            if (DbContext.IsOracle())
            {
                dataFormatada = "TO_DATE(:dataAtual, 'DD/MM/YYYY')";
            }
            else
            {
                dataFormatada = "CONVERT(DATETIME, :dataAtual, 103)";
            }

            var sql_query_obterVeiculos = @$"
                    SELECT 
                        'V' AS Id,
                        FMC.EMPRESA AS Empresa,
                        FMC.REVENDA AS Revenda,
                        BPD.ORG_CODE AS OrgCode,
                        VEI.NOVO_USADO AS NovoUsado,
                        (SELECT GEM.NOME_MARCA 
                         FROM GER_MARCA GEM 
                         WHERE GEM.MARCA = FAM.MARCA) AS NomeMarca,
                        VEI.VEICULO AS Veiculo,
                        VEI.CHASSI AS Chassi,
                        FIC.PLACA AS Placa,
                        FIC.ANO_FABRICACAO AS AnoFabricacao,
                        FIC.ANO_MODELO AS AnoModelo,
                        VEI.MODELO AS Modelo,
                        MOD.DES_MODELO AS DesModelo,
                        FIC.COMBUSTIVEL AS Combustivel,
                        FAM.FAMILIA AS Familia,
                        FAM.DES_FAMILIA AS DesFamilia,
                        VEI.OPCIONAIS AS Opcionais,
                        VEI.PRECO_CONCESSIONARIA AS PrecoConcessionaria,
                        VEI.SITUACAO AS Situacao,
                        CASE 
                            WHEN FIC.TIPO_PINTURA = 'M' THEN COALESCE(MOD.PRECO_PUBLICO, 0) + COALESCE(MOD.VAL_PINTURA_M, 0)
                            WHEN FIC.TIPO_PINTURA = 'P' THEN COALESCE(MOD.PRECO_PUBLICO, 0) + COALESCE(MOD.VAL_PINTURA_P, 0)
                            WHEN FIC.TIPO_PINTURA = 'E' THEN COALESCE(MOD.PRECO_PUBLICO, 0) + COALESCE(MOD.VAL_PINTURA_E, 0)
                            ELSE COALESCE(MOD.PRECO_PUBLICO, 0)
                        END AS PrecoPublico,
                        VEI.COR AS Cor,
                        (SELECT DES_COR FROM VEI_COR 
                         WHERE EMPRESA = VEI.EMPRESA AND COR = VEI.COR) AS DesCor,
                        VEI.QUILOMETRAGEM AS Quilometragem,
                        COALESCE(FIC.RENAVAM, MOD.RENAVAM) AS Renavam,
                        SIT.LOCALIZACAO AS Localizacao,
                        SIT.DISP_VENDA AS DispVenda
                    FROM FAT_MOVIMENTO_CAPA FMC
                    INNER JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                    INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON FMC.EMPRESA = FMV.EMPRESA 
                        AND FMC.REVENDA = FMV.REVENDA 
                        AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL 
                        AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL 
                        AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO 
                        AND FMC.CONTADOR = FMV.CONTADOR
                    INNER JOIN VEI_VEICULO VEI ON VEI.VEICULO = FMV.VEICULO
                    INNER JOIN OFI_FICHA_SEGUIMENTO FIC ON FIC.CHASSI = VEI.CHASSI
                    INNER JOIN VEI_MODELO MOD ON VEI.EMPRESA = MOD.EMPRESA 
                        AND VEI.MODELO = MOD.MODELO
                    INNER JOIN VEI_FAMILIA FAM ON MOD.EMPRESA = FAM.EMPRESA 
                        AND MOD.FAMILIA = FAM.FAMILIA
                    INNER JOIN VEI_SITUACAO SIT ON SIT.EMPRESA = VEI.EMPRESA 
                        AND SIT.SITUACAO = VEI.SITUACAO
                    INNER JOIN PRIRALOR_PARAMETROS_DEALER BPD ON BPD.EMPRESA = VEI.EMPRESA 
                        AND BPD.REVENDA = VEI.REVENDA_ORIGEM
                    WHERE 
                        FTT.TIPO = 'S' 
                        AND FTT.SUBTIPO_TRANSACAO IN ('N', 'I') 
                        AND VEI.NOVO_USADO = 'N' 
                        AND FMC.STATUS = 'F' 
                        AND FMC.EMPRESA = :empresa 
                        AND FMC.DTA_ENTRADA_SAIDA >= {dataFormatada}
                    UNION
                    SELECT 
                    'E' AS Id,
                    VEI.EMPRESA AS Empresa,
                    VEI.REVENDA_ORIGEM AS Revenda,
                    BPD.ORG_CODE AS OrgCode,
                    VEI.NOVO_USADO AS NovoUsado,
                    (SELECT GEM.NOME_MARCA 
                     FROM GER_MARCA GEM 
                     WHERE GEM.MARCA = FAM.MARCA) AS NomeMarca,
                    VEI.VEICULO AS Veiculo,
                    VEI.CHASSI AS Chassi,
                    FIC.PLACA AS Placa,
                    FIC.ANO_FABRICACAO AS AnoFabricacao,
                    FIC.ANO_MODELO AS AnoModelo,
                    VEI.MODELO AS Modelo,
                    MOD.DES_MODELO AS DesModelo,
                    FIC.COMBUSTIVEL AS Combustivel,
                    FAM.FAMILIA AS Familia,
                    FAM.DES_FAMILIA AS DesFamilia,
                    VEI.OPCIONAIS AS Opcionais,
                    VEI.PRECO_CONCESSIONARIA AS PrecoConcessionaria,
                    VEI.SITUACAO AS Situacao,
                    CASE 
                        WHEN FIC.TIPO_PINTURA = 'M' THEN COALESCE(MOD.PRECO_PUBLICO, 0) + COALESCE(MOD.VAL_PINTURA_M, 0)
                        WHEN FIC.TIPO_PINTURA = 'P' THEN COALESCE(MOD.PRECO_PUBLICO, 0) + COALESCE(MOD.VAL_PINTURA_P, 0)
                        WHEN FIC.TIPO_PINTURA = 'E' THEN COALESCE(MOD.PRECO_PUBLICO, 0) + COALESCE(MOD.VAL_PINTURA_E, 0)
                        ELSE COALESCE(MOD.PRECO_PUBLICO, 0)
                    END AS PrecoPublico,
                    VEI.COR AS Cor,
                    (SELECT DES_COR FROM VEI_COR 
                     WHERE EMPRESA = VEI.EMPRESA AND COR = VEI.COR) AS DesCor,
                    VEI.QUILOMETRAGEM AS Quilometragem,
                    COALESCE(FIC.RENAVAM, MOD.RENAVAM) AS Renavam,
                    SIT.LOCALIZACAO AS Localizacao,
                    SIT.DISP_VENDA AS DispVenda
                    FROM VEI_VEICULO VEI
                    INNER JOIN OFI_FICHA_SEGUIMENTO FIC ON FIC.CHASSI = VEI.CHASSI
                    INNER JOIN VEI_MODELO MOD ON VEI.EMPRESA = MOD.EMPRESA 
                        AND VEI.MODELO = MOD.MODELO
                    INNER JOIN VEI_FAMILIA FAM ON MOD.EMPRESA = FAM.EMPRESA 
                        AND MOD.FAMILIA = FAM.FAMILIA
                    INNER JOIN VEI_SITUACAO SIT ON SIT.EMPRESA = VEI.EMPRESA 
                        AND SIT.SITUACAO = VEI.SITUACAO
                    INNER JOIN PRIRALOR_PARAMETROS_DEALER BPD ON BPD.EMPRESA = VEI.EMPRESA 
                        AND BPD.REVENDA = VEI.REVENDA_ORIGEM
                    WHERE 
                        VEI.SITUACAO IN ({siglasEstoque}) 
                        AND VEI.NOVO_USADO = 'N' 
                        AND VEI.EMPRESA = :empresa
                    ";

            // siglasEstoque reaches the SQL only through the interpolated text; the dealer OrgCode
            // of each row later becomes the request's OrgCode.
            var requestList = await DbContext.ObterListaAsync<ListagemEstoqueDmsModel>(sql_query_obterVeiculos, new { empresa = EmpresaParam, siglasEstoque, dataAtual });

            // No rows is reported as Success false with status OK, and the message carries the
            // code list and full SQL text for diagnosis.
            if(requestList.Count == 0)
            {
                response.Message = "Nenhuma informação de estoque para enviar. " +
                    $"siglas: {siglasEstoque} sqlquery: {sql_query_obterVeiculos}";
                response.Success = false;
                response.Code = System.Net.HttpStatusCode.OK;
                response.ResponseError = null;
                return response;
            }
            
            foreach (var item in requestList)
            {
                // One lookup per row by its situation code, so 'V' rows also get whatever status
                // is mapped for their own situation.
                var referenciaStatusVeiculo = await this.GetReferenciaSituacaoVeiculo(item.Situacao);

                // Each request carries one vehicle; WarehouseCode appends "-12" to the dealer
                // code, e.g. OrgCode "ABC" gives "ABC-12".
                var stockModelApi = new StockModelApi()
                {
                    OrgCode = item.OrgCode,
                    WarehouseCode = item.OrgCode + "-12",
                    CarInfos = new List<CarInfoStockModelApi>()
                    {
                        new CarInfoStockModelApi()
                        {
                            Vin = item.Chassi,
                            Status = referenciaStatusVeiculo.ToString()
                        }
                    }
                };

                var result = await SendStockItem(client, stockModelApi);

                // Stops at the first non-success status; vehicles posted earlier in the loop are
                // not undone, and the error body is parsed by RespostaErroApi.TentaLerExpando.
                if (!result.IsSuccessStatusCode)
                {
                    response.Message = $"Error in API response. Request: {result.RequestMessage}";
                    response.Success = false;
                    response.Code = result.StatusCode;
                    response.ResponseError = RespostaErroApi.TentaLerExpando(await result.Content.ReadAsStringAsync());
                    return response;
                }

                try
                {
                    var responseModelJson = JsonSerializer.Deserialize<ResponseModelApi<List<MessageReturnStockApiModel>>>(await result.Content.ReadAsStringAsync());

                    // A body without DataInformation only changes the message and moves on;
                    // Success and Code keep whatever an earlier iteration set.
                    if(responseModelJson?.DataInformation == null)
                    {
                        response.Message = "Erro ao integrar estoque.";
                        continue;
                    }

                    // Overwritten on every successful item, so only the last successful vehicle's
                    // returned messages reach the caller.
                    response.DataInformation = responseModelJson.DataInformation;
                    response.Message = "Estoque integrado com sucesso.";
                    response.Success = true;
                    response.Code = System.Net.HttpStatusCode.OK;
                    response.ResponseError = null;
                } catch (Exception ex)
                {
                    // A body that fails to deserialize is recorded with request and raw response,
                    // but the loop continues and a later success replaces this message.
                    response.Message = $"Falha ao integrar Estoque. {ex.Message} - REQUEST: {result.RequestMessage} RESPONSE: {await result.Content.ReadAsStringAsync()}";
                    response.Success = false;
                    response.Code = System.Net.HttpStatusCode.InternalServerError;
                    response.ResponseError = null;
                }
            }

            return response;
        }

        /// <summary>
        /// Serializes the payload with default JsonSerializer settings, so property names go out as
        /// declared in StockModelApi. It posts to APIURL, falling back to an empty address when
        /// that is null, and relies on the caller's client for the authorization, language and
        /// accept headers.
        /// </summary>
        private async Task<HttpResponseMessage> SendStockItem(HttpClient client, StockModelApi stockDms)
        {
            var json = JsonSerializer.Serialize(stockDms);

            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage(HttpMethod.Post, this.APIURL ?? "")
            {
                Content = content
            };

            return await client.SendAsync(request);
        }
    }
}
