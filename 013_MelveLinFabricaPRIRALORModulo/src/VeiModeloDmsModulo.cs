/*
 * Keeps the dealer system's vehicle model table in step with the maker's retail price and product
 * tables. The constructor reads the company code once through ReadConfigDat, and every later
 * staging insert and VEI_MODELO lookup uses that code. LimparDadosTabelaVeiModeloTemporaryPRIRALOR
 * empties the staging table. CreateVeiModeloList pairs product rows with retail price rows by
 * configure code and stages them. IntegrationWithVeiModeloDMS saves each staged row through
 * VeiModeloModulo. Each method reports its result in a ResponseModel with a message, a success
 * flag and an HTTP status code, so errors raised inside its try blocks are not thrown to the
 * caller.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Moves maker data into the dealer system in two steps: CreateVeiModeloList fills the staging
    /// table PRIRALOR_TEMPORARY_VEIMODELO, then IntegrationWithVeiModeloDMS copies each staged row into
    /// VEI_MODELO.
    /// </summary>
    public class VeiModeloDmsModulo : BaseModulo
    {
        /// <summary>
        /// Set once in the constructor. It becomes the EMPRESA value of every staged row and the
        /// company filter of every VEI_MODELO lookup.
        /// </summary>
        public readonly int EmpresaParam;
        /// <summary>
        /// These table names are joined straight into the SQL text, so changing one changes every
        /// query that uses that table.
        /// </summary>
        private readonly string _tabelaRetail = "PRIRALOR_RETAIL_PRICE";
        private readonly string _tabelaProductTemporary = "PRIRALOR_TEMPORARY_PRODUCT_MODELO";
        private readonly string _tabelaTemporaryVeiModelo_PRIRALOR = "PRIRALOR_TEMPORARY_VEIMODELO";
        private readonly string _tabelaVeiModelo_DMS = "VEI_MODELO";

        /// <summary>
        /// Each new instance queries GER_REVENDA. Any failure in that query is thrown from the
        /// constructor itself, because nothing here catches it.
        /// </summary>
        public VeiModeloDmsModulo()
        {
            var _configDat = new MelveLin.Fabrica.PRIRALOR.Modulo.Config.ReadConfigDat();

            EmpresaParam = _configDat.GetParameter<int>("EMPRESA");
        }

        /// <summary>
        /// Cria uma lista de modelos de veículos (VeiModelo) na tabela temporária.
        /// Estes dados são utilizados na tabela de veículos no DMS para serem integrados/cadastrados nos movimentos do DMS.
        /// </summary>
        /// <returns></returns>
        public async Task<DTO.Models.Fabrica.PRIRALOR.Responses.ResponseModel<List<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>>> CreateVeiModeloList()
        {
            var response = new DTO.Models.Fabrica.PRIRALOR.Responses.ResponseModel<List<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>>();

            // Definindo parametro padrão
            var defaultParams = new ParametrosDefaultModulo();
            // Takes the third item of the first default PRIRALOR parameter, and every row staged
            // in this call gets that same formula. This line runs before the try block, so an
            // error here is thrown to the caller instead of going into the response.
            var formulaDef = defaultParams.GetPriralorParams()[0].Item3;

            try
            {
                var sql_query_retailPriceList = @"
                    SELECT
                        SERIES_CODE AS SeriesCode,
                        MODEL_CODE AS ModelCode,
                        VERSION_CODE AS VersionCode,
                        CONFIGURE_CODE AS ConfigureCode,
                        CURRENCY AS Currency,
                        EXTERIOR_COLOR AS ExteriorColor,
                        INTERIOR_COLOR AS InteriorColor,
                        PRICE AS Price,
                        STATUS AS Status,
                        START_TIME AS StartTime,
                        END_TIME AS EndTime
                    FROM " + _tabelaRetail;

                // Every retail price row is loaded, with no filter on Status, StartTime or
                // EndTime.
                var retailPriceList = await DbContext.ObterListaAsync<DTO.Models.Fabrica.PRIRALOR.Price.RetailPriceModel>(sql_query_retailPriceList);

                var sql_query_productTemporaryList = @"
                    SELECT
                        CONFIGURE_CODE AS ConfigureCode,
                        MODELO_SERVICO AS ModeloServico,
                        FAMILIA AS Familia,
                        DES_MODELO AS DesModelo
                    FROM " + _tabelaProductTemporary;

                var productTemporaryList = await DbContext.ObterListaAsync<DTO.Models.Fabrica.PRIRALOR.Product.ProductModel>(sql_query_productTemporaryList);

                // When the product list is null, no transaction is opened. The response then goes
                // back with its default fields, and Success is never set.
                if (productTemporaryList != null)
                {
                    // All inserts from this call share one transaction, so a failing insert undoes
                    // the rows already staged in the same call.
                    var transactionNow = DbContext.BeginTrasaction();

                    try
                    {
                        // Insere os dados na tabela temporária
                        foreach (var productTemporary in productTemporaryList)
                        {
                            // This nested loop joins the two lists on ConfigureCode. One row is
                            // staged for each matching product and price pair. For example, a
                            // product with three price rows for its code (say three colour
                            // combinations) stages three rows with the same MODELO. A product with
                            // no matching price stages nothing.
                            foreach (var retail in retailPriceList)
                            {
                                if (productTemporary.ConfigureCode == retail.ConfigureCode)
                                {
                                    // CotaAtribuicao and PercentualLucro are always staged as 0.
                                    // PrecoPublico comes from the retail Price, and
                                    // DtaVigenciaPrecos comes from the price's EndTime, not its
                                    // StartTime.
                                    var sql_insert_veiModelo = @"
                                        INSERT INTO " + _tabelaTemporaryVeiModelo_PRIRALOR + @" (EMPRESA, MODELO, MODELO_SERVICO, FAMILIA, FORMULA, DES_MODELO, COTA_ATRIBUICAO, PERCENTUAL_LUCRO, PRECO_PUBLICO, DTA_VIGENCIA_PRECOS)
                                        VALUES (:empresa, :modelo, :modeloservico, :familia, :formula, :DesModelo, :CotaAtribuicao, :PercentualLucro, :PrecoPublico, :DtaVigenciaPrecos)";

                                    // Rows already in the staging table are never removed here, so
                                    // a second run adds duplicates unless
                                    // LimparDadosTabelaVeiModeloTemporaryPRIRALOR runs first.
                                    DbContext.Execute(sql_insert_veiModelo,
                                    new
                                    {
                                        empresa = EmpresaParam,
                                        modelo = productTemporary.ConfigureCode,
                                        modeloservico = productTemporary.ModeloServico,
                                        familia = productTemporary.Familia,
                                        formula = formulaDef,
                                        DesModelo = productTemporary.DesModelo,
                                        CotaAtribuicao = 0,
                                        PercentualLucro = 0,
                                        PrecoPublico = retail.Price,
                                        DtaVigenciaPrecos = retail.EndTime,
                                    },
                                    transaction: transactionNow);
                                }
                            }
                        }

                        // The commit comes before the read-back, so the SELECT below sees the rows
                        // just inserted.
                        DbContext.CommitTransaction(transactionNow);

                        var sql_query_veiModeloTemporaryList = @"
                            SELECT
                                EMPRESA AS Empresa,
                                MODELO AS Modelo,
                                MODELO_SERVICO AS ModeloServico,
                                FAMILIA AS Familia,
                                FORMULA AS Formula,
                                DES_MODELO AS DesModelo,
                                COTA_ATRIBUICAO AS CotaAtribuicao,
                                PERCENTUAL_LUCRO AS PercentualLucro,
                                PRECO_PUBLICO AS PrecoPublico,
                                DTA_VIGENCIA_PRECOS AS DtaVigenciaPrecos
                            FROM " + _tabelaTemporaryVeiModelo_PRIRALOR;

                        // This reads the whole staging table, so the returned data also holds any
                        // rows left over from earlier runs, not only this call's inserts.
                        var responseVeiModelo = await DbContext.ObterListaAsync<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>(sql_query_veiModeloTemporaryList);

                        response.DataInformation = responseVeiModelo;
                        response.Message = "VEI MODELO PRIRALOR criado e salvo na base de dados.";
                        response.Success = true;
                        response.Code = System.Net.HttpStatusCode.OK;
                    }
                    catch (Exception ex)
                    {
                        // An exception from an insert or from the read-back lands here. The
                        // message carries only ex.Message.
                        DbContext.RollbackTransaction(transactionNow);

                        response.Message = "Erro: " + ex.Message;
                        response.Success = false;
                        response.Code = System.Net.HttpStatusCode.InternalServerError;
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch covers the two source reads and opening the transaction. It
                // puts the full exception text, stack trace included, into the message.
                response.Message = $"Erro ao tentar criar PRIRALOR TEMPORARY VEI MODELO - {ex}";
                response.Success = false;
                response.Code = System.Net.HttpStatusCode.InternalServerError;
            }

            return response;
        }

        /// <summary>
        /// Upserts each staged row into VEI_MODELO for EmpresaParam and returns the stored rows as
        /// they read after saving. Success and failure notes are gathered in two lists and merged
        /// into one message at the end.
        /// </summary>
        public async Task<DTO.Models.Fabrica.PRIRALOR.Responses.ResponseModel<List<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloDmsModel>>> IntegrationWithVeiModeloDMS()
        {
            var response = new DTO.Models.Fabrica.PRIRALOR.Responses.ResponseModel<List<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloDmsModel>>();

            List<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloDmsModel> VeiModeloList_DMS = new();
            List<string> MessageListSuccess = new();
            List<string> MessageListFailed = new();

            try
            {
                var sql_query_veiModeloTemporaryList = @"
                    SELECT
                        EMPRESA AS Empresa,
                        MODELO AS Modelo,
                        MODELO_SERVICO AS ModeloServico,
                        FAMILIA AS Familia,
                        FORMULA AS Formula,
                        DES_MODELO AS DesModelo,
                        COTA_ATRIBUICAO AS CotaAtribuicao,
                        PERCENTUAL_LUCRO AS PercentualLucro,
                        PRECO_PUBLICO AS PrecoPublico,
                        DTA_VIGENCIA_PRECOS AS DtaVigenciaPrecos
                    FROM " + _tabelaTemporaryVeiModelo_PRIRALOR;

                var VeiModeloTemporaryList_PRIRALOR = await DbContext.ObterListaAsync<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>(sql_query_veiModeloTemporaryList);

                // An empty staging table counts as a failure, so the response ends with Success
                // false and status 500.
                if (VeiModeloTemporaryList_PRIRALOR.Count > 0)
                {
                    foreach (var item in VeiModeloTemporaryList_PRIRALOR)
                    {
                        // Consultar e sincronizar os dados do DMS com base na temporária
                        // Se existir, faz update. Se não, insere um registro na tabela.
                        var sql_query_dmsVeiModelo = @"
                            SELECT
                                EMPRESA AS Empresa,
                                MODELO AS Modelo,
                                MODELO_SERVICO AS ModeloServico,
                                FAMILIA AS Familia,
                                FORMULA AS Formula,
                                DES_MODELO AS DesModelo,
                                COTA_ATRIBUICAO AS CotaAtribuicao,
                                PERCENTUAL_LUCRO AS PercentualLucro,
                                PRECO_PUBLICO AS PrecoPublico,
                                DTA_VIGENCIA_PRECOS AS DtaVigenciaPrecos
                            FROM " + _tabelaVeiModelo_DMS + " WHERE MODELO = :veiModeloPRIRALOR AND EMPRESA = :empresa";

                        // A null result is treated as "model not in the DMS for this company". The
                        // lookup filters on EmpresaParam, while the insert branch below writes
                        // item.Empresa.
                        var veiModeloDmsItem = await DbContext.QueryFirstAsync<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloDmsModel>(sql_query_dmsVeiModelo, new { veiModeloPRIRALOR = item.Modelo, empresa = EmpresaParam });

                        // Interface de comunicação com a tabela de VEI_MODELO no DMS
                        var serviceVeiModelo = new Veiculo.Modulo.VeiModeloModulo();

                        // Insere o modelo na tabela do DMS caso não exista
                        if (veiModeloDmsItem == null)
                        {
                            // Variavel com os dados a serem inseridos na tabela do DMS.
                            var veiModeloInserir = new DTO.Models.Veiculo.SalvarVeiModeloRequestModel
                            {
                                Empresa = item.Empresa,
                                Modelo = item.Modelo,
                                ModeloServico = item.ModeloServico,
                                Familia = item.Familia,
                                Formula = item.Formula,
                                DesModelo = item.DesModelo,
                                CotaAtribuicao = item.CotaAtribuicao,
                                PercentualLucro = item.PercentualLucro,
                                PrecoPublico = item.PrecoPublico,
                                DtaVigenciaPrecos = item.DtaVigenciaPrecos,
                            };

                            // A new model copies every field from the staging row, including the
                            // zero quota and zero profit percentage set during staging.
                            var veiModeloCreateResponse = serviceVeiModelo.SalvarVeiModelo(veiModeloInserir);

                            // The note is recorded as a success whatever SalvarVeiModelo returned;
                            // its response is only embedded as text. veiModeloDmsItem is null in
                            // this branch, so it adds nothing to the text.
                            MessageListSuccess.Add($"Modelo {item.Modelo} adicionado no DMS {veiModeloDmsItem}. Response vei modelo: {veiModeloCreateResponse}");
                        }
                        else // Modelo encontrado na tabela do DMS. Atualizar dados
                        {
                            // Variavel com os dados a serem atualizados na tabela do DMS.
                            var veiModeloAtualizar = new DTO.Models.Veiculo.SalvarVeiModeloRequestModel
                            {
                                Empresa = veiModeloDmsItem.Empresa,
                                Modelo = veiModeloDmsItem.Modelo,
                                ModeloServico = veiModeloDmsItem.ModeloServico,
                                Familia = veiModeloDmsItem.Familia,
                                Formula = veiModeloDmsItem.Formula,
                                DesModelo = item.DesModelo,
                                CotaAtribuicao = veiModeloDmsItem.CotaAtribuicao,
                                PercentualLucro = veiModeloDmsItem.PercentualLucro,
                                PrecoPublico = item.PrecoPublico,
                                DtaVigenciaPrecos = item.DtaVigenciaPrecos,
                            };

                            // An update keeps the DMS values of ModeloServico, Familia, Formula,
                            // CotaAtribuicao and PercentualLucro. Only DesModelo, PrecoPublico and
                            // DtaVigenciaPrecos are taken from the staging row.
                            var veiModeloUpdateResponse = serviceVeiModelo.SalvarVeiModelo(veiModeloAtualizar);

                            MessageListSuccess.Add($"Modelo {veiModeloDmsItem.Modelo} atualizado no DMS. Response vei modelo: {veiModeloUpdateResponse}");
                        }

                        // The same lookup runs again so the list holds the row as stored after
                        // saving. When several staged rows share a MODELO, the same DMS row is
                        // saved and listed once for each of them.
                        var queryResultItem = await DbContext.QueryFirstAsync<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloDmsModel>(sql_query_dmsVeiModelo, new { veiModeloPRIRALOR = item.Modelo, empresa = EmpresaParam });

                        VeiModeloList_DMS.Add(queryResultItem);
                    }

                    response.DataInformation = VeiModeloList_DMS;
                }
                else
                {
                    // A staging row with no DMS match is not a failure. This message is used only
                    // when there are no staged rows at all.
                    MessageListFailed.Add("Modelo não encontrado na tabela de VEI_MODELO Temporária da PRIRALOR");
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop at that row. Rows saved before it stay saved,
                // because no transaction wraps these calls. DataInformation is then left unset.
                MessageListFailed.Add($"ERROR: {ex}");
            }

            // Both prefixes always appear, and each entry is followed by ", ". For example, one
            // update and no failures gives "Operações realizadas com sucesso: Modelo X atualizado
            // ..., Operações com falha: ".
            var messageListSuccess = new System.Text.StringBuilder("Operações realizadas com sucesso: ");

            foreach (var success in MessageListSuccess)
            {
                messageListSuccess.Append(success).Append(", ");
            }

            var messageListFailed = new System.Text.StringBuilder("Operações com falha: ");

            foreach (var failed in MessageListFailed)
            {
                messageListFailed.Append(failed).Append(", ");
            }

            var messageMerge = messageListSuccess.ToString() + messageListFailed.ToString();

            response.Message = messageMerge;
            // A single failure entry, whether from an exception or an empty staging table, makes
            // the whole call fail with status 500, even if some rows were saved.
            response.Success = MessageListFailed.Count == 0;
            response.Code = response.Success ? System.Net.HttpStatusCode.OK : System.Net.HttpStatusCode.InternalServerError;

            // An empty result adds a note to the message.
            if (VeiModeloList_DMS.Count == 0){
                // The note is appended when no row was added to the list. This happens with an
                // empty staging table or an exception on the first row, for example.
                response.Message = messageMerge + "Nenhum modelo encontrado no Dms.";
            }

            return response;
        }

        /// <summary>
        /// Deleta todos os dados contidos na tabela PRIRALOR_TEMPORARY_VEIMODELO
        /// </summary>
        /// <returns></returns>
        public async Task<DTO.Models.Fabrica.PRIRALOR.Responses.ResponseModel<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>> LimparDadosTabelaVeiModeloTemporaryPRIRALOR()
        {
            var response = new DTO.Models.Fabrica.PRIRALOR.Responses.ResponseModel<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>();

            try
            {
                // Rows are read first and then deleted one MODELO at a time. When several staged
                // rows share a MODELO, the first DELETE removes them all and the later DELETEs
                // affect no rows.
                var sql_query_veiModeloTemporaryList = @"
                    SELECT
                        EMPRESA AS Empresa,
                        MODELO AS Modelo,
                        MODELO_SERVICO AS ModeloServico,
                        FAMILIA AS Familia,
                        FORMULA AS Formula,
                        DES_MODELO AS DesModelo,
                        COTA_ATRIBUICAO AS CotaAtribuicao,
                        PERCENTUAL_LUCRO AS PercentualLucro,
                        PRECO_PUBLICO AS PrecoPublico,
                        DTA_VIGENCIA_PRECOS AS DtaVigenciaPrecos
                    FROM " + _tabelaTemporaryVeiModelo_PRIRALOR;

                var VeiModeloTemporaryList_PRIRALOR = await DbContext.ObterListaAsync<DTO.Models.Fabrica.PRIRALOR.IntegrationWithDMS.VeiModeloTemporaryModel>(sql_query_veiModeloTemporaryList);

                if (VeiModeloTemporaryList_PRIRALOR.Count > 0)
                {
                    foreach (var item in VeiModeloTemporaryList_PRIRALOR)
                    {
                        // The DELETE does not filter on EMPRESA, so it removes that MODELO for
                        // every company in the staging table.
                        var sql_delete_veiModelo = "DELETE FROM " + _tabelaTemporaryVeiModelo_PRIRALOR + " WHERE MODELO = :priralor_modelo";

                        // These deletes run outside a transaction. If one fails, the rows already
                        // deleted stay deleted and the catch reports the error.
                        DbContext.Execute(sql_delete_veiModelo, new { priralor_modelo = item.Modelo });
                    }
                }

                // An empty table also takes this path and is reported as cleaned.
                response.Message = "PRIRALOR TEMPORARY VEIMODELO - Tabela limpa.";
            }
            catch (Exception ex)
            {
                response.Message = $"ERROR: {ex}";
                response.Success = false;
                response.Code = System.Net.HttpStatusCode.InternalServerError;
                // The early return keeps the Success = true line below from overwriting the
                // failure.
                return response;
            }

            // On success only Message and Success are set. Code keeps its default value.
            response.Success = true;

            return response;
        }
    }
}
