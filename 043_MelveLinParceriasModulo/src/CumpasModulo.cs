/*
 * Serves the partner calls of a dealer in the Cumpas exchange: the customer's delivery address,
 * stock and catalogue lookups, order intake, order status, invoices and back orders, plus three
 * screen queries over the same tables. Orders enter through SubmitOrder, which only stages the
 * serialized request in CUM_CUMPAS_ORDER_TEMP under an id from ObterProximoIdPedido.
 * InserirPedidosDefinitivamente later turns each staged order into an order row and back-order
 * lines, so GetOrderStatus, GetInvoiceInfo and BackOrderReport see an order only after that run.
 * SendOrder pushes a status to Cumpas with a token fetched by ObterToken. Every query runs through
 * the inherited DbContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Dealer side of the Cumpas parts exchange. An order submitted by Cumpas is staged in
    /// CUM_CUMPAS_ORDER_TEMP and recorded by the hosted service (InserirPedidosDefinitivamente) in
    /// CUM_CUMPAS_ORDER, one line per part in CUM_CUMPAS_PEDIDO_ITENS (PEDIDO holds the ERP order
    /// id). Lines start on back order (SITUACAO_ITEM 'B') and carry the outgoing invoice
    /// (NUMERO_NOTA_SAIDA...) and packing list (ROMANEIO) once sold.
    /// </summary>
    public class CumpasModulo : BaseModulo
    {
        /// <summary>
        /// Reported as the ERPSystem of SubmitOrder's order details and of every GetOrderStatus
        /// line, so both answers name the same system.
        /// </summary>
        private const string ERPSystem = "Apollo";

        private readonly IBeltaroPromoMotorAlteraOpcaoModulo BeltaroPromoMotorAlteraOpcaoModulo;

        public CumpasModulo() : this(null, null) { }

        /// <summary>
        /// The optional dbContext goes straight to BaseModulo, which supplies the DbContext that
        /// every query and insert in this class uses.
        /// </summary>
        public CumpasModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo, IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            BeltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
        }

        #region Shipment info

        /// <summary>
        /// Billing and delivery addresses of the customer linked to the dealer code, or null when
        /// the dealer code has no customer.
        /// </summary>
        public ShipmentInfoModel consultaShipmentInfo(string dealerCode)
        {
            // Both joins are inner, so a dealer code with no row in CUM_CUMPAS_REVENDA_CLIENTE, or
            // whose customer number has no FAT_CLIENTE row, gives no row at all. The column
            // aliases are the ShipmentInfoModel property names, which lets the result map by name.
            const string sql = @"SELECT FC.CLIENTE Cliente,
                                        FC.NOME NomeCliente,
                                        CCRC.DEALER_CODE DealerCode,
                                        FC.UF_COBRANCA UFCobranca,
                                        FC.MUNICIPIO_COBRANCA MunicipioCobranca,
                                        FC.BAIRRO_COBRANCA BairroCobranca,
                                        FC.LOGRADOURO_COBRANCA LogradouroCobranca,
                                        FC.NUMERO_COBRANCA NumeroCobranca,
                                        FC.COMPLEMENTO_COBRANCA ComplementoCobranca,
                                        FC.CEP_COBRANCA PostalCodeCobranca,
                                        FC.UF_ENTREGA UFEntrega,
                                        FC.MUNICIPIO_ENTREGA MunicipioEntrega,
                                        FC.BAIRRO_ENTREGA BairroEntrega,
                                        FC.LOGRADOURO_ENTREGA LogradouroEntrega,
                                        FC.NUMERO_ENTREGA NumeroEntrega,
                                        FC.COMPLEMENTO_ENTREGA ComplementoEntrega,
                                        FC.CEP_ENTREGA PostalCodeEntrega,
                                        FC.NOME_PAIS Country
                                   FROM CUM_CUMPAS_REVENDA_CLIENTE CCRC
                                        INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CCRC.CLIENTE)
                                  WHERE CCRC.DEALER_CODE = :dealerCode";

            // The anonymous object's property name supplies :dealerCode. obtemShipmentInfo relies
            // on a null result to mark the dealer invalid.
            return DbContext.Obter<ShipmentInfoModel>(sql, new { dealerCode });
        }

        /// <summary>
        /// The delivery address of the dealer's customer; the list is empty when the dealer code
        /// has no customer.
        /// </summary>
        public ShipmentInfoModelResponse obtemShipmentInfo(ShipmentInfoRequestDataArea dataArea)
        {
            // Starts empty so an unknown dealer still gets a well-formed answer with no addresses
            // instead of a null list.
            var enderecos = new List<ShippingAddress>();
            var shipmentInfo = consultaShipmentInfo(dataArea.DealerCode);

            if (shipmentInfo != null)
            {
                // Joins street and number with a comma only when a number exists: street "Rua A"
                // with number "100" gives "Rua A, 100", and a null number gives "Rua A" with no
                // trailing comma.
                var lineOne = shipmentInfo.NumeroEntrega == null
                    ? shipmentInfo.LogradouroEntrega
                    : shipmentInfo.LogradouroEntrega + ", " + shipmentInfo.NumeroEntrega;

                // A null complement becomes an empty string. The customer number is passed as text
                // in the fifth position, and only the delivery fields are used, never the billing
                // ones.
                enderecos.Add(new ShippingAddress(lineOne, shipmentInfo.ComplementoEntrega ?? "", shipmentInfo.MunicipioEntrega,
                    shipmentInfo.UFEntrega, shipmentInfo.Cliente.ToString(), shipmentInfo.PostalCodeEntrega));
            }

            var retorno = new ShipmentInfoModelResponse(dataArea.DealerCode, dataArea.DistributorCode, enderecos, dataArea.IntegrationId);
            // The dealer status depends only on whether the customer lookup found a row. The
            // dealer, distributor and integration codes are echoed from the request either way.
            retorno.DealerStatus = shipmentInfo != null ? "Valid Dealer" : "Invalid Dealer";

            return retorno;
        }

        #endregion

        #region Inventory / part search

        /// <summary>
        /// Stock of the requested parts at the dealer's stores; parts not found come back with
        /// "NOT FOUND" and are listed in ReturnCodeDescription. When the request names locations,
        /// only those (EMPRESA.REVENDA) are returned.
        /// </summary>
        public GetInventoryModelResponse GetInventory(GetInventoryModelRequest request)
        {
            // A missing part list counts as empty. partNumbers keeps the request's order and any
            // duplicates, because it drives both the sort of the answer and the not-found check
            // below.
            var partes = request.DataArea.PartNumbers?.Part ?? new List<Part>();
            var partNumbers = partes.Select(x => x.PartNumber).ToArray();
            // Blank locations are dropped, so a request whose locations are all empty behaves as
            // one with no location filter.
            var locais = (request.DataArea.InventoryInfo ?? new List<InventoryInfoRequest>())
                .Where(x => !string.IsNullOrEmpty(x.Location)).Select(x => x.Location).ToList();

            // Skips the stock query when no part was asked. Otherwise
            // CumpasPartValidateModulo.ConsultaInventario returns one row per part and location
            // for the distributor and dealer.
            var inventario = partNumbers.Length == 0
                ? new List<PartValidateInventoryModel>()
                : new CumpasPartValidateModulo().ConsultaInventario(partNumbers, request.DataArea.DistributorCode, request.DataArea.DealerCode);

            if (locais.Count > 0)
            {
                // The location filter runs in memory after the query, with exact text matching on
                // LocationCode; rows of other locations are dropped before the not-found check.
                inventario = inventario.Where(x => locais.Contains(x.LocationCode)).ToList();
            }

            var inventoryInfo = new List<InventoryInfoResponse>();
            // Orders rows by where their part sits in the request. Array.IndexOf gives the first
            // position for a repeated part and -1 for a part not in the request, which sorts
            // first. OrderBy is stable, so several locations of one part keep the query's order.
            foreach (var item in inventario.OrderBy(d => Array.IndexOf(partNumbers, d.ItemNumber)))
            {
                // Uses the first request entry with the same part number. A missing entry or a
                // non-numeric RequestedQuantity leaves quantidadePedida at 0.
                int.TryParse(partes.Find(x => x.PartNumber == item.ItemNumber)?.RequestedQuantity, out var quantidadePedida);
                // A ProductCode that is not an integer becomes 0 in the answer rather than failing
                // the call.
                int.TryParse(item.ProductCode, out var productCode);

                string status;
                // Zero or negative stock is Not Available whatever was asked. With 3 available and
                // 5 requested the line is Partially Available; with 5 and 5, or with any positive
                // stock when the requested quantity parsed to 0, it is Available.
                if (item.QuantityAvailable <= 0)
                    status = "Not Available";
                else if (item.QuantityAvailable < quantidadePedida)
                    status = "Partially Available";
                else
                    status = "Available";

                inventoryInfo.Add(new InventoryInfoResponse
                {
                    InventoryStatus = status,
                    ItemNumber = item.ItemNumber,
                    ProductCode = productCode,
                    InventoryPartNumber = item.ItemNumber,
                    LocationCode = item.LocationCode,
                    QuantityAvailable = item.QuantityAvailable,
                    LocationName = item.LocationName,
                    ErrorMessage = ""
                });
            }

            // Counts as found only parts that still have a row after the location filter, so a
            // part stocked only outside the requested locations is reported as NOT FOUND.
            var encontrados = inventario.Select(x => x.ItemNumber).ToList();
            // Distinct keeps a part requested twice from producing two not-found rows; the order
            // still follows the request.
            var naoEncontrados = partNumbers.Where(x => !encontrados.Contains(x)).Distinct().ToList();
            foreach (var part in naoEncontrados)
            {
                // Not-found rows carry no location, product code or quantity, so those fields keep
                // their defaults.
                inventoryInfo.Add(new InventoryInfoResponse
                {
                    InventoryStatus = "Not Available",
                    ItemNumber = part,
                    InventoryPartNumber = part,
                    ErrorMessage = "NOT FOUND"
                });
            }

            // Status stays SUCCESS even when no part was found; the missing ones are only listed,
            // e.g. parts A and B give "PART NOT FOUND: A, B". DealerStatus is always "Valid
            // Dealer" here, with no lookup of the dealer.
            return new GetInventoryModelResponse
            {
                Header = new HeaderResponse
                {
                    Status = "SUCCESS",
                    ReturnCodeDescription = naoEncontrados.Count == 0 ? "" : "PART NOT FOUND: " + string.Join(", ", naoEncontrados)
                },
                DataArea = new DataAreaResponse
                {
                    DistributorCode = request.DataArea.DistributorCode,
                    DealerCode = request.DataArea.DealerCode,
                    DealerStatus = "Valid Dealer",
                    InventoryInfo = inventoryInfo
                }
            };
        }

        /// <summary>
        /// Catalogue data (price, description, package, replacement) of the one part number asked,
        /// in the companies of the distributor. Items with status E are left out.
        /// </summary>
        public PartSearchResponseModel getPartSearch(PartSearchAreaRequestModel dataArea)
        {
            // Any missing level of the request path yields null, which later skips the query and
            // produces the not-found message.
            var partNumber = dataArea.PartNumbers?.Part?.PartNumber;

            // The companies searched are those with a CUM_PARAMETRO row for the distributor. The
            // left join keeps items with no replacement, leaving ItemSubstituto null. Items in
            // status E never appear, and the part number must match ITEM_ESTOQUE_PUB exactly.
            const string sql = @"SELECT CP.EMPRESA Empresa,
                                        CP.REVENDA Revenda,
                                        CP.CUMPAS_DISTRIBUIDOR Distribuidor,
                                        PIE.CATEGORIA Categoria,
                                        PIE.ITEM_ESTOQUE ItemEstoque,
                                        PIE.ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto,
                                        PIES.ITEM_ESTOQUE_PUB ItemSubstituto,
                                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico,
                                        PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                        PIE.DES_ITEM_ESTOQUE DescricaoItemEstoque,
                                        PIE.QTD_EMBALAGEM Quantidade
                                   FROM PEC_ITEM_ESTOQUE PIE
                                        INNER JOIN CUM_PARAMETRO CP ON (CP.EMPRESA = PIE.EMPRESA)
                                        LEFT JOIN PEC_ITEM_ESTOQUE PIES ON (PIES.EMPRESA = PIE.EMPRESA AND PIES.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE_SUBSTITUTO)
                                  WHERE PIE.SITUACAO <> 'E'
                                    AND CP.CUMPAS_DISTRIBUIDOR = :distribuidor
                                    AND PIE.ITEM_ESTOQUE_PUB = :partNumber";

            // A null or empty part number never reaches the database and ends in the not-found
            // message.
            var itens = string.IsNullOrEmpty(partNumber)
                ? new List<PartSearchModel>()
                : DbContext.ObterLista<PartSearchModel>(sql, new { distribuidor = dataArea.DistributorCode, partNumber });

            var partes = new List<PartResponseModel>();
            // Line numbers start at 1 and are sent as text.
            var linha = 0;
            // One line per published item; a company parameter listed for several stores gives the
            // same item more than once.
            foreach (var item in itens.GroupBy(x => x.ItemEstoquePublico).Select(g => g.First()))
            {
                linha++;
                // A null replacement number is sent as an empty string. Price, description,
                // category and package quantity come from the item's own row, not from the
                // replacement.
                partes.Add(new PartResponseModel(item.ItemSubstituto ?? "", item.PrecoPublicoAtual, item.DescricaoItemEstoque,
                    item.ItemEstoquePublico, linha.ToString(), item.Categoria, item.Quantidade));
            }

            // The header comes from its parameterless constructor and is changed below only to add
            // the not-found description.
            var retorno = new PartSearchResponseModel
            {
                Header = new PartSearchHeaderResModel(),
                DataArea = new PartSearchAreaResponseModel
                {
                    ComponentList = new ComponentListModel
                    {
                        RegionCode = "",
                        DistributorCode = dataArea.DistributorCode,
                        Parts = new PartModel { Part = partes }
                    }
                }
            };

            if (partes.Count == 0)
            {
                // With part "ABC" the text is "PART NOT FOUND: ABC"; with no part number it ends
                // right after the colon and space.
                retorno.Header.ReturnCodeDescription = "PART NOT FOUND: " + partNumber;
            }

            return retorno;
        }

        #endregion

        #region Orders

        /// <summary>
        /// Stages the order for the hosted service, which records it within minutes; the answer
        /// carries the ERP order id the order will have.
        /// </summary>
        public SubmitOrderModelResponse SubmitOrder(SubmitOrderModelRequest request)
        {
            // The request must carry DataArea and OrderHeader; both are dereferenced here and in
            // the response below without null checks.
            var header = request.DataArea.OrderHeader;
            // The answer is built as a success up front and only switched to FAIL when the dealer
            // lookup fails.
            var retorno = new SubmitOrderModelResponse
            {
                Header = new SubmitOrderResponseHeader { Status = "SUCCESS", ReturnCodeDescription = "" },
                DataArea = new SubmitOrderResponseDataArea
                {
                    DealerCode = header.DealerCode,
                    DistributorCode = header.DistributorCode,
                    DealerStatus = "Valid Dealer"
                }
            };

            // The dealer must be mapped in CUM_CUMPAS_REVENDA_CLIENTE to a company and store that
            // has a CUM_PARAMETRO row for the distributor; that company and store own the staged
            // order.
            var empresaRevenda = ObterEmpresaRevenda(header.DistributorCode, header.DealerCode);
            if (empresaRevenda == null)
            {
                // On failure nothing is written and OrderDetails stays unset, so the caller gets
                // no ERP order id.
                retorno.Header.Status = "FAIL";
                retorno.Header.ReturnCodeDescription = "Dealer not registered for the distributor";
                return retorno;
            }

            // The id is taken before the insert and reused everywhere: staged ID, the ERPOrderId
            // and ConfirmationNumber returned, and later the PEDIDO of the recorded order and its
            // lines.
            var id = ObterProximoIdPedido();

            // The whole request is stored as JSON so InserirPedidosDefinitivamente can rebuild it
            // later. This insert runs without a transaction, and both ERP dates get the same
            // current time.
            DbContext.Execute(@"INSERT INTO CUM_CUMPAS_ORDER_TEMP
                                       (ID, EMPRESA, REVENDA, DISTRIBUITOR_CODE, ORDER_ID, JSON_ORDER, DTA_CRIACAO_ERP, DTA_ATUALIZACAO_ERP)
                                VALUES (:Id, :Empresa, :Revenda, :DistributorCode, :OrderId, :JsonOrder, :dataCriacaoERP, :dataAtualizacaoERP)",
                new CumpasOrderTemp
                {
                    Id = id.ToString(),
                    Empresa = empresaRevenda.Empresa,
                    Revenda = empresaRevenda.Revenda,
                    DistributorCode = header.DistributorCode,
                    OrderId = header.OrderId,
                    JsonOrder = JsonConvert.SerializeObject(request),
                    dataCriacaoERP = DateTime.Now,
                    dataAtualizacaoERP = DateTime.Now
                });

            // ERPOrderId and ConfirmationNumber carry the same text; id 42 yields "42" in both,
            // and later that same value becomes PEDIDO.
            retorno.DataArea.OrderDetails = new SubmitOrderResponseOrderDetails
            {
                IntegrationId = header.IntegrationId,
                OrderId = header.OrderId,
                ERPOrderId = id.ToString(),
                ConfirmationNumber = id.ToString(),
                ERPSystem = ERPSystem
            };

            return retorno;
        }

        /// <summary>
        /// Records every staged order: the order row, one back-order line per known part, then
        /// removes it from the stage. Each order goes in its own transaction.
        /// </summary>
        public void InserirPedidosDefinitivamente()
        {
            // Reading in ID order records orders in the order their ids were given. The aliases
            // match CumpasOrderTemp properties so the staged rows map by name.
            var pendentes = DbContext.ObterLista<CumpasOrderTemp>(@"SELECT ID Id,
                                                                          EMPRESA Empresa,
                                                                          REVENDA Revenda,
                                                                          DISTRIBUITOR_CODE DistributorCode,
                                                                          ORDER_ID OrderId,
                                                                          JSON_ORDER JsonOrder,
                                                                          DTA_CRIACAO_ERP dataCriacaoERP,
                                                                          DTA_ATUALIZACAO_ERP dataAtualizacaoERP
                                                                     FROM CUM_CUMPAS_ORDER_TEMP
                                                                    ORDER BY ID");

            foreach (var pendente in pendentes)
            {
                // Rebuilds the exact request SubmitOrder serialized, so fields such as
                // CreationDate, OrderType and the part lines come from the original call.
                var pedido = JsonConvert.DeserializeObject<SubmitOrderModelRequest>(pendente.JsonOrder);
                var header = pedido.DataArea.OrderHeader;

                // One transaction per staged order: a failure rolls back only that order's rows,
                // and orders committed before it stay recorded.
                var transaction = DbContext.IniciaTransacao();
                try
                {
                    // An ORDER_ID that is not a number is recorded as 0 instead of stopping the
                    // order.
                    decimal.TryParse(pendente.OrderId, NumberStyles.Any, CultureInfo.InvariantCulture, out var orderId);
                    // CreationDate is read with invariant culture; when it cannot be parsed the
                    // staging time is used, and the current time when that is also null.
                    if (!DateTime.TryParse(header.CreationDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dataCriacaoCumpas))
                    {
                        dataCriacaoCumpas = pendente.dataCriacaoERP ?? DateTime.Now;
                    }

                    // ID needs a numeric staged id; decimal.Parse throws otherwise, which lands in
                    // the catch and rolls back. PEDIDO gets the same id as text, and the line rows
                    // and all later readers join on it.
                    DbContext.Execute(@"INSERT INTO CUM_CUMPAS_ORDER
                                               (ID, PEDIDO, EMPRESA, REVENDA, DISTRIBUITOR_CODE, DEALER_CODE, ORDER_ID,
                                                DTA_CRIACAO_CUMPAS, DTA_CRIACAO_ERP, DTA_ATUALIZACAO_ERP, JSON_REQUEST)
                                        VALUES (:ID, :Pedido, :EMPRESA, :REVENDA, :DISTRIBUITOR_CODE, :DEALER_CODE, :ORDER_ID,
                                                :DTA_CRIACAO_CUMPAS, :DTA_CRIACAO_ERP, :DTA_ATUALIZACAO_ERP, :JSON_REQUEST)",
                        new
                        {
                            ID = decimal.Parse(pendente.Id, CultureInfo.InvariantCulture),
                            Pedido = pendente.Id,
                            EMPRESA = pendente.Empresa,
                            REVENDA = pendente.Revenda,
                            DISTRIBUITOR_CODE = pendente.DistributorCode,
                            DEALER_CODE = header.DealerCode,
                            ORDER_ID = orderId,
                            DTA_CRIACAO_CUMPAS = dataCriacaoCumpas,
                            DTA_CRIACAO_ERP = pendente.dataCriacaoERP ?? DateTime.Now,
                            DTA_ATUALIZACAO_ERP = DateTime.Now,
                            JSON_REQUEST = pendente.JsonOrder
                        }, transaction);

                    // Counts only lines actually inserted, so skipped parts leave no gaps: parts
                    // A, an unknown X and B become sequences 1 and 2.
                    var sequencia = 0;
                    // A missing OrderLine or part list records the order row with no lines.
                    foreach (var parte in pedido.DataArea.OrderLine?.PartNumbers?.Part ?? new List<SubmitOrderRequestPart>())
                    {
                        // Looks the published number up only in the company the order was staged
                        // for, inside the transaction; no row gives null.
                        var itemEstoque = DbContext.ObterScalar<int?>(@"SELECT ITEM_ESTOQUE
                                                                          FROM PEC_ITEM_ESTOQUE
                                                                         WHERE EMPRESA = :Empresa
                                                                           AND ITEM_ESTOQUE_PUB = :PartNumber",
                            new { pendente.Empresa, parte.PartNumber }, transaction);

                        // A part the store does not know cannot be sold; it was already reported
                        // as not found by PartValidate/getInventory.
                        if (itemEstoque == null)
                            continue;

                        // An unparsable quantity becomes 0 and the line is still recorded. LineNo
                        // is parsed with the current culture and falls back to 0.
                        int.TryParse(parte.PartQuantity, NumberStyles.Any, CultureInfo.InvariantCulture, out var quantidade);
                        int.TryParse(parte.LineNo, out var linhaFabrica);
                        sequencia++;

                        // A new line owes everything: QUANTIDADE_BO starts equal to the ordered
                        // quantity, served and selected start at 0, status B and SELECIONADO N. A
                        // quantity of "5" gives 5 ordered and 5 on back order, which is what
                        // BackOrderReport selects.
                        DbContext.Execute(@"INSERT INTO CUM_CUMPAS_PEDIDO_ITENS
                                                   (EMPRESA, REVENDA, PEDIDO, SEQUENCIA, ITEM_ESTOQUE_CUMMINS, TIPO_PEDIDO, LINHA_FABRICA,
                                                    QUANTIDADE_PEDIDA, QUANTIDADE_BO, QTD_ATENDIDA, QTD_SELECAO, SITUACAO_ITEM, SELECIONADO)
                                            VALUES (:Empresa, :Revenda, :Pedido, :Sequencia, :ItemEstoque, :TipoPedido, :LinhaFabrica,
                                                    :Quantidade, :Quantidade, 0, 0, 'B', 'N')",
                            new
                            {
                                pendente.Empresa,
                                pendente.Revenda,
                                Pedido = pendente.Id,
                                Sequencia = sequencia,
                                ItemEstoque = itemEstoque.Value,
                                TipoPedido = header.OrderType,
                                LinhaFabrica = linhaFabrica,
                                Quantidade = quantidade
                            }, transaction);
                    }

                    // Removing the staged row in the same transaction means a committed order is
                    // never staged twice, and a rolled-back one stays staged for the next run.
                    DbContext.Execute("DELETE FROM CUM_CUMPAS_ORDER_TEMP WHERE ID = :Id", new { pendente.Id }, transaction);

                    DbContext.FazCommit(transaction);
                }
                catch
                {
                    // Rethrowing ends the loop, so staged orders after the failing one wait for
                    // the next call, and the failing one is tried again first unless removed.
                    DbContext.FazRollback(transaction);
                    throw;
                }
            }
        }

        /// <summary>
        /// Status of each line of the order (found by ERP order id or Cumpas order number) and the
        /// shipments made by its invoices.
        /// </summary>
        public OrderStatusResponse GetOrderStatus(OrderStatusRequest request)
        {
            var dataArea = request.DataArea;
            var retorno = new OrderStatusResponse
            {
                Header = new OrderHeader
                {
                    DealerCode = dataArea.DealerCode,
                    DistributorCode = dataArea.DistributorCode,
                    ERPOrderId = dataArea.ERPOrderId,
                    OrderId = dataArea.CUMPASOrderNumber,
                    Status = "SUCCESS",
                    ReturnCodeDescription = ""
                },
                DataArea = new DataAreaOrderStatus
                {
                    OrderStatus = new List<LineStatusOrderStatus>(),
                    Shipments = new List<Shipment>()
                }
            };

            // An empty or non-numeric Cumpas order number becomes null, which leaves its filter
            // out of the SQL.
            decimal? orderId = decimal.TryParse(dataArea.CUMPASOrderNumber, NumberStyles.Any, CultureInfo.InvariantCulture, out var numero) ? numero : (decimal?)null;

            // Inner joins need both the order row and its lines, and the PEC_ITEM_ESTOQUE join
            // drops a line whose stock item is missing. Distributor and dealer must match the
            // recorded order, so another dealer's order number finds nothing.
            var sql = new StringBuilder(@"SELECT CCO.ORDER_ID OrderId,
                                                 CCPI.EMPRESA Empresa,
                                                 CCPI.REVENDA Revenda,
                                                 CCPI.PEDIDO Pedido,
                                                 CCPI.SEQUENCIA Sequencia,
                                                 CCPI.SITUACAO_ITEM SituacaoItem,
                                                 CCPI.NUMERO_NOTA_SAIDA Numero_nota_saida,
                                                 CCPI.SERIE_NOTA_SAIDA SerieNotaSaida,
                                                 CCPI.ROMANEIO Romaneio,
                                                 CCPI.ITEM_ESTOQUE_CUMMINS ItemEstoqueTorlalor,
                                                 PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                                 CCPI.QUANTIDADE_PEDIDA QtdePedida,
                                                 COALESCE(CCPI.QUANTIDADE_BO, 0) QtdeBO,
                                                 COALESCE(CCPI.QTD_ATENDIDA, 0) QtdeAtendida,
                                                 COALESCE(CCPI.QTD_SELECAO, 0) QtdeSelecao,
                                                 CCPI.TIPO_PEDIDO TipoPedido,
                                                 CCPI.LINHA_FABRICA LinhaFabrica,
                                                 CCO.DEALER_CODE DealerCode,
                                                 PIE.DES_ITEM_ESTOQUE DescricaoItem,
                                                 PIE.QTD_EMBALAGEM QuantidadeEmbalagem,
                                                 PIE.PRECO_PUBLICO_ATUAL PrecoPublico,
                                                 PIE.CATEGORIA Categoria
                                            FROM CUM_CUMPAS_ORDER CCO
                                                 INNER JOIN CUM_CUMPAS_PEDIDO_ITENS CCPI ON (CCPI.EMPRESA = CCO.EMPRESA AND CCPI.REVENDA = CCO.REVENDA AND CCPI.PEDIDO = CCO.PEDIDO)
                                                 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCPI.EMPRESA AND PIE.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                           WHERE CCO.DISTRIBUITOR_CODE = :DistributorCode
                                             AND CCO.DEALER_CODE = :DealerCode");
            // When both identifiers are given, the order must match both.
            if (!string.IsNullOrEmpty(dataArea.ERPOrderId))
                sql.Append(" AND CCO.PEDIDO = :ERPOrderId");
            if (orderId != null)
                sql.Append(" AND CCO.ORDER_ID = :OrderId");
            sql.Append(" ORDER BY CCPI.SEQUENCIA");

            // At least one identifier is required; with neither no query runs and the answer is
            // ORDER NOT FOUND, never a list of every order of the dealer.
            var linhas = string.IsNullOrEmpty(dataArea.ERPOrderId) && orderId == null
                ? new List<CumpasLinhaPedido>()
                : DbContext.ObterLista<CumpasLinhaPedido>(sql.ToString(), new
                {
                    dataArea.DistributorCode,
                    dataArea.DealerCode,
                    dataArea.ERPOrderId,
                    OrderId = orderId
                });

            // Any miss, including a mismatched dealer or distributor, gives FAIL with ORDER NOT
            // FOUND and empty lists.
            if (linhas.Count == 0)
            {
                retorno.Header.Status = "FAIL";
                retorno.Header.ReturnCodeDescription = "ORDER NOT FOUND";
                return retorno;
            }

            // The header now shows the recorded PEDIDO and ORDER_ID of the first line, formatted
            // invariantly; an ORDER_ID of 1234 becomes "1234".
            retorno.Header.ERPOrderId = linhas[0].Pedido;
            retorno.Header.OrderId = linhas[0].OrderId.ToString(CultureInfo.InvariantCulture);

            foreach (var linha in linhas)
            {
                // The public price is the item's current price, converted from decimal to double
                // for the response.
                var precoUnitario = (double)linha.PrecoPublico;
                // A PEDIDO that is not an integer makes IntegrationId and ConfirmationNumber 0.
                int.TryParse(linha.Pedido, out var erpOrderId);

                // OrderId is cast to int, dropping any fraction. TotalPrice uses the requested
                // quantity, not the shipped one: unit price 12.5 with 4 requested gives 50.
                // ListPrice equals UnitPrice.
                retorno.DataArea.OrderStatus.Add(new LineStatusOrderStatus
                {
                    IntegrationId = erpOrderId,
                    OrderId = (int)linha.OrderId,
                    OrderStatus = SituacaoLinha(linha),
                    DistributorCode = dataArea.DistributorCode,
                    DealerCode = linha.DealerCode,
                    ERPOrderId = linha.Pedido,
                    LineItem = linha.ItemEstoquePub,
                    Comment = "",
                    DistComment = "",
                    Attribute1 = "",
                    ProductCode = linha.Categoria,
                    PartDescription = linha.DescricaoItem,
                    RequestedQuantity = linha.QtdePedida,
                    LineNumber = linha.LinhaFabrica,
                    LineId = linha.Sequencia.ToString(),
                    UnitPrice = precoUnitario,
                    TotalPrice = precoUnitario * linha.QtdePedida,
                    PackageQuantity = (int)linha.QuantidadeEmbalagem,
                    ShippedQuantity = linha.QtdeAtendida.ToString(),
                    BackOrderedQuantity = linha.QtdeBO.ToString(),
                    ReturningCore = false,
                    CoreDescription = "",
                    ListPrice = precoUnitario,
                    ConfirmationNumber = erpOrderId,
                    ConfirmedDeliveryDate = "",
                    ERPSystem = ERPSystem
                });
            }

            // Lines with no invoice are left out. One shipment per invoice number and series: two
            // lines on the same invoice form one shipment with two ShipmentLines. Origin company,
            // store and packing list come from the first line of the group.
            foreach (var nota in linhas.Where(x => x.Numero_nota_saida != null).GroupBy(x => new { x.Numero_nota_saida, x.SerieNotaSaida }))
            {
                retorno.DataArea.Shipments.Add(new Shipment
                {
                    OrderId = retorno.Header.OrderId,
                    ShipNum = nota.Key.Numero_nota_saida.ToString(),
                    ShipDate = "",
                    ShipFrom = nota.First().Empresa + "." + nota.First().Revenda,
                    PackListNum = nota.First().Romaneio?.ToString() ?? "",
                    SubID = nota.Key.SerieNotaSaida ?? "",
                    ShipVia = "",
                    TrackingNum = "",
                    InvoiceNum = nota.Key.Numero_nota_saida,
                    ShipmentLines = nota.Select(x => new ShipmentLine(x.QtdeAtendida.ToString(), x.ItemEstoquePub)).ToList()
                });
            }

            return retorno;
        }

        /// <summary>
        /// Sends the order status to Cumpas (CUM_PARAMETRO of the distributor holds the login and
        /// the address) and returns its answer.
        /// </summary>
        public async Task<SendOrderStatusResponse> SendOrder(RequestSendStatusOrder request)
        {
            // The distributor's CUM_PARAMETRO row holds the token address and login as well as the
            // status address; the aliases map onto CumpasParametroAcesso.
            var acesso = DbContext.Obter<CumpasParametroAcesso>(@"SELECT URL_ACESSO UrlAcesso,
                                                                        USUARIO_ACESSO Usuario,
                                                                        SENHA_ACESSO Senha,
                                                                        URL_STATUS_PEDIDO UrlStatusPedido
                                                                   FROM CUM_PARAMETRO
                                                                  WHERE CUMPAS_DISTRIBUIDOR = :DistributorCode",
                new { request.Header.DistributorCode });

            // Fails before any network call when the distributor has no parameter row or no token
            // address.
            if (acesso == null || string.IsNullOrEmpty(acesso.UrlAcesso))
            {
                throw new BeltaroException($"Parâmetros de acesso ao Cumpas não cadastrados para o distribuidor {request.Header.DistributorCode}.");
            }

            // ObterToken is synchronous, so it runs on a pool thread; its exceptions surface
            // through the await.
            var token = await Task.Run(() => ObterToken(acesso));

            var client = new RestClient(acesso.UrlStatusPedido);
            var restRequest = new RestRequest(Method.POST);
            // A token without token_type is sent as Bearer, e.g. "Bearer abc".
            restRequest.AddHeader("Authorization", $"{token.token_type ?? "Bearer"} {token.access_token}");
            restRequest.AddHeader("Content-Type", "application/json");
            // The whole status request, header included, is the JSON body.
            restRequest.AddParameter("application/json", JsonConvert.SerializeObject(request), ParameterType.RequestBody);

            var response = await Task.Run(() => client.Execute(restRequest));

            // An empty body gives null and is treated as a failure below; a body that is not valid
            // JSON for the type makes Newtonsoft throw here.
            var retorno = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<SendOrderStatusResponse>(response.Content);
            // Needs both a successful HTTP status and a parsed body. The message uses RestSharp's
            // ErrorMessage and falls back to the raw body.
            if (!response.IsSuccessful || retorno == null)
            {
                throw new BeltaroException($"Falha ao enviar o status do pedido {request.Header.OrderId} ao Cumpas: {response.ErrorMessage ?? response.Content}");
            }

            return retorno;
        }

        #endregion

        #region Invoices / back order

        /// <summary>
        /// The invoices (FAT_MOVIMENTO_CAPA, status F) that sold the lines of the dealer's order,
        /// one header per invoice with its lines.
        /// </summary>
        public InvoiceInfoResponse GetInvoiceInfo(InvoiceRequest request)
        {
            var dataArea = request.DataArea;
            // The code relies on the new response already holding Header, DataArea and its
            // InvoiceHeader list, since it writes to them directly.
            var retorno = new InvoiceInfoResponse();
            retorno.DataArea.DealerCode = dataArea.DealerCode;
            retorno.DataArea.ERPOrderId = dataArea.ERPOrderId ?? "";
            retorno.DataArea.IntegrationId = dataArea.IntegrationId ?? "";

            // Each line reaches its invoice through the four outgoing-invoice keys stored on it,
            // then the invoice item of the same stock item. Lines not yet invoiced, and invoices
            // whose STATUS is not F, drop out. Only the dealer code filters the orders, not the
            // distributor.
            var sql = new StringBuilder(@"SELECT CCO.DISTRIBUITOR_CODE,
                                                 CCO.DEALER_CODE,
                                                 CCO.ORDER_ID,
                                                 CCO.ID,
                                                 CCO.DTA_CRIACAO_CUMPAS,
                                                 CCPI.PEDIDO,
                                                 CCPI.LINHA_FABRICA,
                                                 CCPI.QUANTIDADE_BO,
                                                 CCPI.QUANTIDADE_PEDIDA,
                                                 CCPI.QTD_SELECAO,
                                                 CCPI.QTD_ATENDIDA,
                                                 CCPI.SITUACAO_ITEM,
                                                 CCPI.ITEM_ESTOQUE_CUMMINS ITEM_ESTOQUE,
                                                 PIE.ITEM_ESTOQUE_PUB,
                                                 PIE.DES_ITEM_ESTOQUE,
                                                 FMC.NUMERO_NOTA_FISCAL,
                                                 FMC.DTA_DOCUMENTO,
                                                 FMC.DTA_PROCESSAMENTO,
                                                 FMC.TOT_NOTA_FISCAL,
                                                 FC.NOME,
                                                 FMI.QUANTIDADE,
                                                 FMI.VAL_DESCONTO,
                                                 FMI.VAL_TOTAL_NOTA_ITEM
                                            FROM CUM_CUMPAS_ORDER CCO
                                                 INNER JOIN CUM_CUMPAS_PEDIDO_ITENS CCPI ON (CCPI.EMPRESA = CCO.EMPRESA AND CCPI.REVENDA = CCO.REVENDA AND CCPI.PEDIDO = CCO.PEDIDO)
                                                 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCPI.EMPRESA AND PIE.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                                 INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = CCPI.EMPRESA
                                                                                   AND FMC.REVENDA = CCPI.REVENDA
                                                                                   AND FMC.NUMERO_NOTA_FISCAL = CCPI.NUMERO_NOTA_SAIDA
                                                                                   AND FMC.SERIE_NOTA_FISCAL = CCPI.SERIE_NOTA_SAIDA
                                                                                   AND FMC.TIPO_TRANSACAO = CCPI.TIPO_TRANSACAO_SAIDA
                                                                                   AND FMC.CONTADOR = CCPI.CONTADOR_SAIDA)
                                                 INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA
                                                                                   AND FMI.REVENDA = FMC.REVENDA
                                                                                   AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                                   AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                                   AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                                   AND FMI.CONTADOR = FMC.CONTADOR
                                                                                   AND FMI.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                                 INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
                                           WHERE CCO.DEALER_CODE = :DealerCode
                                             AND FMC.STATUS = 'F'");
            // Without ERPOrderId every invoiced line of every order of the dealer comes back.
            if (!string.IsNullOrEmpty(dataArea.ERPOrderId))
                sql.Append(" AND CCO.PEDIDO = :ERPOrderId");
            sql.Append(" ORDER BY FMC.NUMERO_NOTA_FISCAL, CCPI.SEQUENCIA");

            // ERPOrderId is always passed, but the SQL references it only when its filter was
            // appended.
            var itens = DbContext.ObterLista<InvoiceInfo>(sql.ToString(), new { dataArea.DealerCode, dataArea.ERPOrderId });

            if (itens.Count == 0)
            {
                retorno.Header.Status = "FAIL";
                retorno.Header.ReturnCodeDescription = "INVOICE NOT FOUND";
                return retorno;
            }

            // DistributorCode and the order number come from the first row, so when several orders
            // match only the first one's values are shown.
            retorno.DataArea.DistributorCode = itens[0].DISTRIBUITOR_CODE;
            retorno.DataArea.SalesForceOrderId = itens[0].ORDER_ID.ToString();

            // Grouping by invoice number alone; the ORDER BY keeps each invoice's rows together
            // and in line sequence.
            foreach (var nota in itens.GroupBy(x => x.NUMERO_NOTA_FISCAL))
            {
                var capa = nota.First();
                // The header takes order, number, date and total from the invoice's first row,
                // dated as year-month-day. Unit price is line total over invoiced quantity, e.g.
                // 30 for 3 gives 10, and 0 when nothing was invoiced. A line still owing any back
                // order shows Partially Shipped.
                retorno.DataArea.InvoiceHeader.Add(new InvoiceResponseHeader
                {
                    PONumber = capa.PEDIDO,
                    CurrencyCodeHeader = "BRL",
                    PaymentType = capa.DES_CONDICAO ?? "",
                    Attribute1 = "",
                    Attribute2 = "",
                    InvoiceNumber = capa.NUMERO_NOTA_FISCAL.ToString(),
                    InvoiceDate = capa.DTA_DOCUMENTO.ToString("yyyy-MM-dd"),
                    InvoiceAmount = capa.TOT_NOTA_FISCAL,
                    DueDate = "",
                    InvoiceLines = nota.Select(x => new InvoiceLine
                    {
                        UnitPrice = x.QUANTIDADE == 0 ? 0 : x.VAL_TOTAL_NOTA_ITEM / x.QUANTIDADE,
                        PartNumber = x.ITEM_ESTOQUE_PUB,
                        CurrencyCodeLine = "BRL",
                        QuantityBackOrdered = x.QUANTIDADE_BO,
                        LineTotal = x.VAL_TOTAL_NOTA_ITEM,
                        QuantityRequested = x.QUANTIDADE_PEDIDA,
                        PartDescription = x.DES_ITEM_ESTOQUE,
                        LineNumber = x.LINHA_FABRICA,
                        LineStatus = x.QUANTIDADE_BO > 0 ? "Partially Shipped" : "Shipped",
                        Attribute3 = "",
                        Attribute4 = "",
                        Attribute5 = ""
                    }).ToList()
                });
            }

            // Set explicitly so the success path never depends on what the response's constructor
            // left in these fields.
            retorno.Header.Status = "SUCCESS";
            retorno.Header.ReturnCodeDescription = "";

            return retorno;
        }

        /// <summary>
        /// Lines of the dealer's orders still on back order, newest first, one page of PageSize
        /// lines (PageNumber from 1).
        /// </summary>
        public BackOrderReportResponse BackOrderReport(BackOrderReportRequest request)
        {
            var dataArea = request.DataArea;

            // Only lines in status B with a positive back order. Newest Cumpas orders come first,
            // then order and line sequence, so a page is stable between calls. The line total is
            // the current public price times the ordered quantity, not an invoiced value.
            const string sql = @"SELECT CCO.ID,
                                        PIE.DES_ITEM_ESTOQUE,
                                        PIE.ITEM_ESTOQUE_PUB,
                                        CCO.DTA_CRIACAO_CUMPAS,
                                        CCPI.QUANTIDADE_BO,
                                        COALESCE(CCPI.QTD_ATENDIDA, 0) QTD_ATENDIDA,
                                        CCPI.QUANTIDADE_PEDIDA,
                                        PIE.PRECO_PUBLICO_ATUAL * CCPI.QUANTIDADE_PEDIDA VAL_TOTAL_NOTA_ITEM,
                                        CCPI.PEDIDO,
                                        CCPI.LINHA_FABRICA,
                                        PIE.PRECO_PUBLICO_ATUAL
                                   FROM CUM_CUMPAS_ORDER CCO
                                        INNER JOIN CUM_CUMPAS_PEDIDO_ITENS CCPI ON (CCPI.EMPRESA = CCO.EMPRESA AND CCPI.REVENDA = CCO.REVENDA AND CCPI.PEDIDO = CCO.PEDIDO)
                                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCPI.EMPRESA AND PIE.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                  WHERE CCO.DISTRIBUITOR_CODE = :DistributorCode
                                    AND CCO.DEALER_CODE = :DealerCode
                                    AND CCPI.SITUACAO_ITEM = 'B'
                                    AND CCPI.QUANTIDADE_BO > 0
                                  ORDER BY CCO.DTA_CRIACAO_CUMPAS DESC, CCPI.PEDIDO, CCPI.SEQUENCIA";

            var itens = DbContext.ObterLista<BackOrderReport>(sql, new { dataArea.DistributorCode, dataArea.DealerCode });

            // A PageSize of zero or less returns every line in one answer.
            IEnumerable<BackOrderReport> pagina = itens;
            if (dataArea.PageSize > 0)
            {
                // PageNumber 3 with PageSize 20 skips 40 lines and takes 20. A PageNumber of 0 or
                // below is treated as 1; a page past the end is empty.
                pagina = itens.Skip(Math.Max(dataArea.PageNumber - 1, 0) * dataArea.PageSize).Take(dataArea.PageSize);
            }

            var retorno = new BackOrderReportResponse();
            retorno.Header.Status = "SUCCESS";
            retorno.Header.ReturnCodeDescription = "";
            // The total counts all matching lines before paging, so the caller can work out how
            // many pages there are.
            retorno.DataArea.TotalRecordCount = itens.Count.ToString();
            retorno.DataArea.DealerCode = dataArea.DealerCode;
            retorno.DataArea.DistributorCode = dataArea.DistributorCode;
            // The server's local clock fills both fields: date in Attribute5, time in Attribute4.
            retorno.DataArea.Attribute5 = DateTime.Now.ToString("yyyy-MM-dd");
            retorno.DataArea.Attribute4 = DateTime.Now.ToString("HH:mm:ss");

            foreach (var item in pagina)
            {
                // PONumber and ERPOrderId both carry the recorded PEDIDO.
                retorno.DataArea.Pricing.PriceList.Add(new BORRPriceList
                {
                    PONumber = item.PEDIDO,
                    Description = item.DES_ITEM_ESTOQUE,
                    PartNumber = item.ITEM_ESTOQUE_PUB,
                    SubmitDate = item.DTA_CRIACAO_CUMPAS,
                    ShippedDate = "",
                    BackorderQty = item.QUANTIDADE_BO.ToString(),
                    ShippedQty = item.QTD_ATENDIDA.ToString(),
                    RequestedQty = item.QUANTIDADE_PEDIDA.ToString(),
                    UnitPrice = item.PRECO_PUBLICO_ATUAL,
                    ItemNumber = item.ITEM_ESTOQUE_PUB,
                    LineTotal = item.VAL_TOTAL_NOTA_ITEM,
                    ERPOrderId = item.PEDIDO,
                    LineNo = item.LINHA_FABRICA.ToString(CultureInfo.InvariantCulture)
                });
            }

            return retorno;
        }

        #endregion

        #region Consultas (tela)

        /// <summary>
        /// Invoiced Cumpas order lines of the company, with the filters given (null leaves a
        /// filter out).
        /// </summary>
        public List<ReturnPedidoNotalFiscal> ConsultaPedidoNotalFiscal(PedidoNotaFiscalRequest request)
        {
            // Inner joins to the invoice tables keep only invoiced lines, and the customer shown
            // is the one on the invoice, not the dealer's mapped customer. The company filter is
            // always applied.
            var sql = new StringBuilder(@"SELECT CCPI.TIPO_PEDIDO Prioridade,
                                                 CCPI.PEDIDO Pedido,
                                                 CCO.ORDER_ID PedidoDn,
                                                 CCO.DTA_CRIACAO_CUMPAS DtaPedido,
                                                 CCPI.QUANTIDADE_PEDIDA QtdPedida,
                                                 FMC.NUMERO_NOTA_FISCAL NrNota,
                                                 FMC.DTA_DOCUMENTO DtaNf,
                                                 FC.CGCCPF Cnpj,
                                                 FC.CLIENTE CodCliente,
                                                 FC.NOME NomeCliente,
                                                 PIE.ITEM_ESTOQUE_PUB Item,
                                                 PIE.DES_ITEM_ESTOQUE DesItem,
                                                 PIE.PRECO_PUBLICO_ATUAL PrecoItem,
                                                 FC.LOGRADOURO_ENTREGA Endereco,
                                                 FC.COMPLEMENTO_ENTREGA Complemento,
                                                 FC.MUNICIPIO_ENTREGA Cidade,
                                                 FC.UF_ENTREGA UF,
                                                 FMI.VAL_TOTAL_NOTA_ITEM ValTotal,
                                                 FMI.VAL_DESCONTO ValDesconto,
                                                 CONCAT(CONCAT(CCPI.EMPRESA, '.'), CCPI.REVENDA) EmpresaRevenda
                                            FROM CUM_CUMPAS_PEDIDO_ITENS CCPI
                                                 INNER JOIN CUM_CUMPAS_ORDER CCO ON (CCO.EMPRESA = CCPI.EMPRESA AND CCO.REVENDA = CCPI.REVENDA AND CCO.PEDIDO = CCPI.PEDIDO)
                                                 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCPI.EMPRESA AND PIE.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                                 INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMC.EMPRESA = CCPI.EMPRESA
                                                                                   AND FMC.REVENDA = CCPI.REVENDA
                                                                                   AND FMC.NUMERO_NOTA_FISCAL = CCPI.NUMERO_NOTA_SAIDA
                                                                                   AND FMC.SERIE_NOTA_FISCAL = CCPI.SERIE_NOTA_SAIDA
                                                                                   AND FMC.TIPO_TRANSACAO = CCPI.TIPO_TRANSACAO_SAIDA
                                                                                   AND FMC.CONTADOR = CCPI.CONTADOR_SAIDA)
                                                 INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA
                                                                                   AND FMI.REVENDA = FMC.REVENDA
                                                                                   AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                                   AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                                   AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                                   AND FMI.CONTADOR = FMC.CONTADOR
                                                                                   AND FMI.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                                 INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
                                           WHERE CCPI.EMPRESA = :Empresa");
            // Every value goes to the query object, but the SQL references only those whose filter
            // was appended here.
            if (request.Revenda != null) sql.Append(" AND CCPI.REVENDA = :Revenda");
            if (!string.IsNullOrEmpty(request.Cnpj)) sql.Append(" AND FC.CGCCPF = :Cnpj");
            if (!string.IsNullOrEmpty(request.Pedido)) sql.Append(" AND CCPI.PEDIDO = :Pedido");
            if (!string.IsNullOrEmpty(request.PedidoDn)) sql.Append(" AND CCO.ORDER_ID = :PedidoDn");
            if (request.CodCliente != null) sql.Append(" AND FC.CLIENTE = :CodCliente");
            // Prioridade is compared with TIPO_PEDIDO as text, e.g. 2 becomes '2'.
            if (request.Prioridade != null) sql.Append(" AND CCPI.TIPO_PEDIDO = :Prioridade");
            // Item matches the internal stock code in ITEM_ESTOQUE_CUMMINS, not the published part
            // number.
            if (request.Item != null) sql.Append(" AND CCPI.ITEM_ESTOQUE_CUMMINS = :Item");
            if (request.NrNota != null) sql.Append(" AND FMC.NUMERO_NOTA_FISCAL = :NrNota");
            // Both bounds are inclusive and apply to the invoice date, not the order date.
            if (request.DataInicio != null) sql.Append(" AND FMC.DTA_DOCUMENTO >= :DataInicio");
            if (request.DataFinal != null) sql.Append(" AND FMC.DTA_DOCUMENTO <= :DataFinal");
            sql.Append(" ORDER BY CCPI.PEDIDO, CCPI.SEQUENCIA");

            return DbContext.ObterLista<ReturnPedidoNotalFiscal>(sql.ToString(), new
            {
                request.Empresa,
                request.Revenda,
                request.Cnpj,
                request.Pedido,
                request.PedidoDn,
                request.CodCliente,
                Prioridade = request.Prioridade?.ToString(),
                request.Item,
                request.NrNota,
                request.DataInicio,
                request.DataFinal
            });
        }

        /// <summary>
        /// Cumpas order lines of the company not invoiced yet. Status: 0 processed, 3 with back
        /// order, 4 cancelled (SITUACAO_ITEM L).
        /// </summary>
        public List<OpenOrdersResponse> ConsultaOpenOrders(OpenOrdersRequest request)
        {
            // The CASE checks in order, so a cancelled line is '4' even if it still shows back
            // order: status L with 3 on back order gives '4', any other line owing more than 0
            // gives '3'. The same text feeds the SELECT and the Status filter, so the filter
            // matches what is shown.
            const string status = @"CASE WHEN CCPI.SITUACAO_ITEM = 'L' THEN '4'
                                         WHEN COALESCE(CCPI.QUANTIDADE_BO, 0) > 0 THEN '3'
                                         ELSE '0' END";

            // Open means the line has no outgoing invoice. The customer comes through the dealer
            // mapping of the order's company and store, so an order whose dealer code is not
            // mapped there drops out. ValTotal is current price times ordered quantity; Disponivel
            // and ValDesconto are fixed.
            var sql = new StringBuilder($@"SELECT {status} Status,
                                                  CCPI.PEDIDO Pedido,
                                                  CCO.ORDER_ID PedidoDn,
                                                  CCO.DTA_CRIACAO_CUMPAS DtaPedido,
                                                  COALESCE(CCPI.ROMANEIO, 0) Romaneio,
                                                  CCPI.QUANTIDADE_PEDIDA QtdPedida,
                                                  CCPI.TIPO_PEDIDO Prioridade,
                                                  COALESCE(CCPI.QTD_ATENDIDA, 0) QtdAtendida,
                                                  COALESCE(CCPI.QUANTIDADE_BO, 0) QtdBO,
                                                  CCPI.SEQUENCIA Sequencia,
                                                  FC.CGCCPF Cnpj,
                                                  FC.CLIENTE Cliente,
                                                  FC.NOME Nome,
                                                  FC.LOGRADOURO_ENTREGA Endereco,
                                                  FC.COMPLEMENTO_ENTREGA Complemento,
                                                  PIE.ITEM_ESTOQUE_PUB CodPublicoItem,
                                                  PIE.DES_ITEM_ESTOQUE DesItem,
                                                  PIE.PRECO_PUBLICO_ATUAL PrecoPublico,
                                                  '' Disponivel,
                                                  FC.UF_ENTREGA UF,
                                                  FC.MUNICIPIO_ENTREGA Cidade,
                                                  PIE.PRECO_PUBLICO_ATUAL * CCPI.QUANTIDADE_PEDIDA ValTotal,
                                                  0 ValDesconto,
                                                  CONCAT(CONCAT(CCPI.EMPRESA, '.'), CCPI.REVENDA) EmpresaRevenda
                                             FROM CUM_CUMPAS_PEDIDO_ITENS CCPI
                                                  INNER JOIN CUM_CUMPAS_ORDER CCO ON (CCO.EMPRESA = CCPI.EMPRESA AND CCO.REVENDA = CCPI.REVENDA AND CCO.PEDIDO = CCPI.PEDIDO)
                                                  INNER JOIN CUM_CUMPAS_REVENDA_CLIENTE CCRC ON (CCRC.EMPRESA = CCO.EMPRESA AND CCRC.REVENDA = CCO.REVENDA AND CCRC.DEALER_CODE = CCO.DEALER_CODE)
                                                  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CCRC.CLIENTE)
                                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCPI.EMPRESA AND PIE.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                            WHERE CCPI.EMPRESA = :Empresa
                                              AND CCPI.NUMERO_NOTA_SAIDA IS NULL");
            if (request.Revenda != null) sql.Append(" AND CCPI.REVENDA = :Revenda");
            if (!string.IsNullOrEmpty(request.pedido)) sql.Append(" AND CCPI.PEDIDO = :pedido");
            if (!string.IsNullOrEmpty(request.cnpj)) sql.Append(" AND FC.CGCCPF = :cnpj");
            if (request.cliente != null) sql.Append(" AND FC.CLIENTE = :cliente");
            // Name search is a case-insensitive contains: "silva" is sent as "%SILVA%".
            if (!string.IsNullOrEmpty(request.nome)) sql.Append(" AND UPPER(FC.NOME) LIKE :nome");
            // Status is compared with the CASE result as text, so 3 matches '3'.
            if (request.Status != null) sql.Append($" AND {status} = :Status");
            if (request.Prioridade != null) sql.Append(" AND CCPI.TIPO_PEDIDO = :Prioridade");
            // The date range is inclusive and uses the Cumpas creation date of the order.
            if (request.dataInicio != null) sql.Append(" AND CCO.DTA_CRIACAO_CUMPAS >= :dataInicio");
            if (request.dataFinal != null) sql.Append(" AND CCO.DTA_CRIACAO_CUMPAS <= :dataFinal");
            sql.Append(" ORDER BY CCPI.PEDIDO, CCPI.SEQUENCIA");

            return DbContext.ObterLista<OpenOrdersResponse>(sql.ToString(), new
            {
                request.Empresa,
                request.Revenda,
                request.pedido,
                request.cnpj,
                request.cliente,
                nome = string.IsNullOrEmpty(request.nome) ? null : "%" + request.nome.ToUpper() + "%",
                Status = request.Status?.ToString(),
                Prioridade = request.Prioridade?.ToString(),
                request.dataInicio,
                request.dataFinal
            });
        }

        /// <summary>
        /// Packing lists (PEC_ROMANEIO) issued for the lines of the company's Cumpas orders.
        /// </summary>
        public List<RomaneiosEmitidosResponse> ConsultaRomaneiosEmitidos(RomaneiosEmitidosRequest request)
        {
            // A line appears only when a PEC_ROMANEIO row matches its packing list number and
            // stock item, so lines without a packing list drop out; the customer comes from the
            // dealer mapping.
            var sql = new StringBuilder(@"SELECT CCPI.PEDIDO pedido,
                                                 CCO.ORDER_ID pedidoDn,
                                                 CCO.DTA_CRIACAO_CUMPAS dataPedido,
                                                 PR.ROMANEIO romaneio,
                                                 CCPI.QUANTIDADE_PEDIDA qtdePedida,
                                                 FC.CGCCPF cnpj,
                                                 FC.CLIENTE cliente,
                                                 FC.NOME nome,
                                                 PR.DTA_REQUISICAO dataRequisicao,
                                                 PR.QUANTIDADE quantidade,
                                                 PIE.ITEM_ESTOQUE_PUB codigoPublicoItem,
                                                 PIE.DES_ITEM_ESTOQUE descricaoItem,
                                                 CCPI.TIPO_PEDIDO Prioridade,
                                                 CCPI.SEQUENCIA Sequencia,
                                                 PR.TIPO TipoRomaneio,
                                                 CONCAT(CONCAT(CCPI.EMPRESA, '.'), CCPI.REVENDA) EmpresaRevenda
                                            FROM CUM_CUMPAS_PEDIDO_ITENS CCPI
                                                 INNER JOIN CUM_CUMPAS_ORDER CCO ON (CCO.EMPRESA = CCPI.EMPRESA AND CCO.REVENDA = CCPI.REVENDA AND CCO.PEDIDO = CCPI.PEDIDO)
                                                 INNER JOIN CUM_CUMPAS_REVENDA_CLIENTE CCRC ON (CCRC.EMPRESA = CCO.EMPRESA AND CCRC.REVENDA = CCO.REVENDA AND CCRC.DEALER_CODE = CCO.DEALER_CODE)
                                                 INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CCRC.CLIENTE)
                                                 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = CCPI.EMPRESA AND PIE.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                                 INNER JOIN PEC_ROMANEIO PR ON (PR.EMPRESA = CCPI.EMPRESA AND PR.REVENDA = CCPI.REVENDA
                                                                            AND PR.ROMANEIO = CCPI.ROMANEIO AND PR.ITEM_ESTOQUE = CCPI.ITEM_ESTOQUE_CUMMINS)
                                           WHERE CCPI.EMPRESA = :Empresa");
            if (request.Revenda != null) sql.Append(" AND CCPI.REVENDA = :Revenda");
            if (!string.IsNullOrEmpty(request.pedido)) sql.Append(" AND CCPI.PEDIDO = :pedido");
            if (!string.IsNullOrEmpty(request.cnpj)) sql.Append(" AND FC.CGCCPF = :cnpj");
            if (request.cliente != null) sql.Append(" AND FC.CLIENTE = :cliente");
            // Same case-insensitive contains search as in ConsultaOpenOrders.
            if (!string.IsNullOrEmpty(request.nome)) sql.Append(" AND UPPER(FC.NOME) LIKE :nome");
            if (request.romaneio != null) sql.Append(" AND PR.ROMANEIO = :romaneio");
            // Both bounds are inclusive and apply to the packing list's requisition date.
            if (request.dataInicio != null) sql.Append(" AND PR.DTA_REQUISICAO >= :dataInicio");
            if (request.dataFinal != null) sql.Append(" AND PR.DTA_REQUISICAO <= :dataFinal");
            sql.Append(" ORDER BY CCPI.PEDIDO, CCPI.SEQUENCIA");

            return DbContext.ObterLista<RomaneiosEmitidosResponse>(sql.ToString(), new
            {
                request.Empresa,
                request.Revenda,
                request.pedido,
                request.cnpj,
                request.cliente,
                nome = string.IsNullOrEmpty(request.nome) ? null : "%" + request.nome.ToUpper() + "%",
                request.romaneio,
                request.dataInicio,
                request.dataFinal
            });
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// Company and store of the distributor's parameter where the dealer code is registered.
        /// </summary>
        private SubmitOrderInfoEmpresaRevenda ObterEmpresaRevenda(string distribuidor, string dealerCode)
        {
            // The dealer must be mapped to the same company and store as a parameter row of the
            // distributor; no match returns null, which SubmitOrder turns into FAIL.
            return DbContext.Obter<SubmitOrderInfoEmpresaRevenda>(@"SELECT CP.EMPRESA Empresa,
                                                                          CP.REVENDA Revenda
                                                                     FROM CUM_PARAMETRO CP
                                                                          INNER JOIN CUM_CUMPAS_REVENDA_CLIENTE CCRC ON (CCRC.EMPRESA = CP.EMPRESA AND CCRC.REVENDA = CP.REVENDA)
                                                                    WHERE CP.CUMPAS_DISTRIBUIDOR = :distribuidor
                                                                      AND CCRC.DEALER_CODE = :dealerCode",
                new { distribuidor, dealerCode });
        }

        /// <summary>
        /// Next ERP order id, above both the recorded and the staged orders.
        /// </summary>
        private decimal ObterProximoIdPedido()
        {
            // MAX over an empty table is null and counts as 0, so the very first id is 1.
            // Including the staging table keeps a staged but unrecorded id from being handed out
            // twice: last recorded 10 and last staged 12 give 13.
            var ultimoGravado = DbContext.ObterScalar<decimal?>("SELECT MAX(ID) FROM CUM_CUMPAS_ORDER") ?? 0;
            var ultimoPendente = DbContext.ObterScalar<decimal?>("SELECT MAX(ID) FROM CUM_CUMPAS_ORDER_TEMP") ?? 0;

            return Math.Max(ultimoGravado, ultimoPendente) + 1;
        }

        /// <summary>
        /// Token of the Cumpas login (client credentials: Usuario and Senha).
        /// </summary>
        private CumpasAcessoResposta ObterToken(CumpasAcesso acesso)
        {
            // Posts the OAuth client-credentials form to the distributor's token address, with
            // Usuario as client_id and Senha as client_secret.
            var client = new RestClient(acesso.UrlAcesso);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("client_id", acesso.Usuario);
            request.AddParameter("client_secret", acesso.Senha);

            var response = client.Execute(request);
            // The body is read only on a successful status; otherwise the token stays null and the
            // call fails below.
            var token = response.IsSuccessful ? JsonConvert.DeserializeObject<CumpasAcessoResposta>(response.Content) : null;

            // A missing access token fails as well, so callers always get a usable token or an
            // exception.
            if (token == null || string.IsNullOrEmpty(token.access_token))
            {
                throw new BeltaroException($"Falha na autenticação do Cumpas: {response.ErrorMessage ?? response.Content}");
            }

            return token;
        }

        /// <summary>
        /// Status text of an order line for Cumpas.
        /// </summary>
        private static string SituacaoLinha(CumpasLinhaPedido linha)
        {
            // Checks run in order. Status L is Cancelled; an invoiced line with nothing left on
            // back order is Shipped; any served or selected quantity gives Partially Shipped, e.g.
            // invoiced with 3 served and 2 still on back order; anything else is Backordered.
            if (linha.SituacaoItem == "L")
                return "Cancelled";
            if (linha.Numero_nota_saida != null && linha.QtdeBO == 0)
                return "Shipped";
            if (linha.QtdeAtendida > 0 || linha.QtdeSelecao > 0)
                return "Partially Shipped";
            return "Backordered";
        }

        /// <summary>
        /// Order line read for the order status: the line with its order number, invoice series,
        /// packing list and category.
        /// </summary>
        private class CumpasLinhaPedido : CumpasPedidoItem
        {
            /// <summary>
            /// ORDER_ID arrives as a decimal and is cast to int or formatted invariantly by
            /// GetOrderStatus. Romaneio is nullable because lines without a packing list have none.
            /// </summary>
            public decimal OrderId { get; set; }
            public string SerieNotaSaida { get; set; }
            public decimal? Romaneio { get; set; }
            public string Categoria { get; set; }
        }

        /// <summary>
        /// Login of the distributor with the address that takes the order status.
        /// </summary>
        private class CumpasParametroAcesso : CumpasAcesso
        {
            /// <summary>
            /// Target of SendOrder's POST, distinct from UrlAcesso, which ObterToken uses for the
            /// token.
            /// </summary>
            public string UrlStatusPedido { get; set; }
        }

        #endregion
    }
}
