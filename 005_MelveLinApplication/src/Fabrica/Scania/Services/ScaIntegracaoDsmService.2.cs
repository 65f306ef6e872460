/*
 * Builds one message for the remote data-collection service from database rows and sends it, in
 * two mirrored variants: one typed against the homologation service reference and one against the
 * production reference. ExecutaEnvioDsmGlobal picks the variant from the active-environment flag
 * that CarregaParametroDsm loaded. Each variant resets the shared id counter, the data flag and
 * the pending order and delivery, then runs the section builders in a fixed order. Each builder
 * queries its rows, gives every row the next id and appends a Transaction. A closing step adds a
 * combined order-and-delivery transaction, and the update method wraps the list in a header and
 * calls Update, turning an error code into an exception.
 */
using DsmGlobalHomoServiceReference;
using DsmGlobalProdServiceReference;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Modulos;
using Renci.SshNet;
using System.ServiceModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaIntegracaoDsmService : BaseModulo
    {
        // The transactions of the message being built, one per row: a Transaction holds a single item.
        private List<DsmGlobalHomoServiceReference.Transaction> transacoesH;
        /// <summary>
        /// Production counterpart of transacoesH. EnvioDsmGlobalProducao replaces it with a new
        /// list on each run, so transactions built by an earlier run are never part of the next
        /// message.
        /// </summary>
        private List<DsmGlobalProdServiceReference.Transaction> transacoesP;

        #region ENVIO DSM HOMOLOGAÇÃO
        /// <summary>
        /// Chooses the variant from DsmAbienteAtivo's value on scaParametroModel, which
        /// CarregaParametroDsm fills; ExecutaIntegracaoDsm reaches this method only after that load
        /// returned true. 'H' builds and sends through the homologation reference and 'P' through
        /// the production one. Both variants share idTransacion, existeDados and the section lists,
        /// so only one should run at a time on an instance.
        /// </summary>
        public string ExecutaEnvioDsmGlobal(ScaIntegracaoDsmRequest filtro)
        {
            if (scaParametroModel.DsmAmbienteAtivo == 'H')
            {
                return EnvioDsmGlobalHomologacao(filtro);
            }
            else if (scaParametroModel.DsmAmbienteAtivo == 'P')
            {
                return EnvioDsmGlobalProducao(filtro);
            }
            // Reached for any flag other than upper-case 'H' or 'P'. The comparison is
            // case-sensitive, so 'h' or 'p' also land here, and nothing is queried or sent.
            return "Nenhum ambiente selecionado.";
        }

        /// <summary>
        /// Builds the homologation message, section by section, with one Transaction per row kept
        /// in transacoesH, then sends them all.
        /// </summary>
        public string EnvioDsmGlobalHomologacao(ScaIntegracaoDsmRequest filtro)
        {
            try
            {
                // Restarting the counter makes the ids in this message run from 1 upward.
                // idTransacion is also used by the XML file writer, so without this reset the ids
                // would continue from whatever that path or an earlier send left behind.
                // existeDados is cleared so that only this run's builders can enable the final
                // send.
                idTransacion = 0;
                existeDados = false;

                // Cleared so GeraPartOrderAndDeliveryHomo adds its combined transaction only when
                // this run built an order or a delivery. Inicializa sets both to empty objects,
                // which would otherwise count as non-null and produce a combined transaction even
                // with no rows.
                PartOrderH = null;
                PartDeliveryH = null;
                // A fresh list for each run; every builder below only appends to it, and
                // ExecutaUpdateHomo turns it into the message array.
                transacoesH = new();

                // The call order fixes the ids. For example, 2 for-sale rows, 3 stock
                // introductions, no corrections and 1 reception give the ids 1–2, 3–5 and 6, and
                // the next section continues at 7.
                GeraPartForSaleIntroductionHomo(filtro);
                GeraPartIntStockIntroductionHomo(filtro);
                // GeraPartIntStockIntroductionHomo has just refilled this shared list, so
                // corrections are queried and built only when this run found at least one stock
                // introduction. Moving this check before that call would read the list left by a
                // previous run or by the XML path.
                if (scaDsmPartIntStockIntroductionResult.Count > 0)
                {
                    GeraPartCorrectionHomo(filtro);
                }
                GeraPartReceptionHomo(filtro);
                GeraPartOrderHomo(filtro);
                GeraPartDeliveryHomo(filtro);
                GeraStockAdjustmentHomo(filtro);
                GeraLostSaleHomo(filtro);
                GeraRemovePartInStockHomo(filtro);
                GeraSetStockBalanceHomo(filtro);
                // Must stay last: it reads PartOrderH and PartDeliveryH, which after the two
                // builders above hold the last order and the last delivery they built, and its id
                // follows every section's rows.
                GeraPartOrderAndDeliveryHomo();

                // Returns the service's result text, or the no-data message when no builder added
                // a transaction.
                return ExecutaUpdateHomo();
            }
            catch (Exception ex)
            {
                // Only the message text is kept; the inner exception and stack trace are dropped.
                // Errors from ExecutaUpdateHomo already carry the export prefix from its own
                // catch, so the final text has the same form as on the production path, where this
                // outer catch adds the prefix instead.
                throw new BeltaroException(ex.Message);
            }
        }

        /// <summary>
        /// Sends all of transacoesH in a single Update call. existeDados is set by every builder
        /// that appends a transaction, so it is false exactly when the list is empty, and then the
        /// service is never contacted.
        /// </summary>
        private string ExecutaUpdateHomo()
        {

            if (existeDados)
            {
                // Header with a fixed sender code, version member _1Item and the send time as
                // year, month, day, a literal T, then hours, minutes, seconds and milliseconds; a
                // send at 14:05:09.123 ends in T140509123. The XML file header uses seconds
                // without milliseconds.
                DsmGlobalHomoServiceReference.Header header = new DsmGlobalHomoServiceReference.Header
                {
                    sender = "1482",
                    sendTime = DateTime.Now.ToString("yyyyMMddTHHmmssfff"),
                    version = DsmGlobalHomoServiceReference.HeaderVersion._1Item
                };
                // ToArray keeps the order in which the builders appended, so the ids in the array
                // ascend from 1 without gaps.
                DsmGlobalHomoServiceReference.Transaction[] transactions = transacoesH.ToArray();
                DsmGlobalHomoServiceReference.Message message = new DsmGlobalHomoServiceReference.Message
                {
                    Header = header,
                    Transaction = transactions
                };

                try
                {
                    // A new client for each send, created with its parameterless constructor, so
                    // endpoint and binding come from the generated reference's defaults or
                    // configuration.
                    DsmGlobalHomoServiceReference.DataCollectionService_v1Client dsmService = new();
                    DsmGlobalHomoServiceReference.UpdateRequest updateRequest = new DsmGlobalHomoServiceReference.UpdateRequest();
                    updateRequest.Message = message;
                    // Both the Windows credential and the user-name credential get the same user
                    // and the password that CarregaParametroDsm decrypted into the model; the
                    // binding's security mode decides which of the two is actually presented.
                    dsmService.ClientCredentials.Windows.ClientCredential.UserName = scaParametroModel.DsmUsuario;
                    dsmService.ClientCredentials.Windows.ClientCredential.Password = scaParametroModel.DsmSenha;
                    dsmService.ClientCredentials.UserName.UserName = scaParametroModel.DsmUsuario;
                    dsmService.ClientCredentials.UserName.Password = scaParametroModel.DsmSenha;
                    // Synchronous call. Transport errors and faults thrown here are caught below
                    // and rethrown with the export prefix.
                    DsmGlobalHomoServiceReference.UpdateResponse updateResponse = dsmService.Update(updateRequest);
                    // Convert.ToInt32 parses the returned code, so any code that reads as zero,
                    // such as "00" or "0", counts as success. A code that does not parse as an
                    // integer throws here and ends in the catch below like any other failure.
                    int status = System.Convert.ToInt32(updateResponse.Response.ErrorCode);
                    if (status != 0)
                    {
                        // Thrown inside the try, so the catch below wraps this exception once
                        // more, putting the export prefix in front of the code and description.
                        throw new BeltaroException($@"Ocorreu um erro ao enviar os dados ao serviço DSM Global:
                                              Código: {updateResponse.Response.ErrorCode}
                                              Descrição: {updateResponse.Response.ErrorMessage}");
                    }

                    // On success the service's own code and message are passed back to the caller
                    // as text.
                    return $@"Dados do serviço DSM Global enviados.
                                    Código: {updateResponse.Response.ErrorCode}
                                    Descrição: {updateResponse.Response.ErrorMessage}";
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a exportação DSM: " + ex.Message);
                }
            }
            // Returned rather than thrown when no section had rows; the XML path throws in the
            // same situation.
            return "Não há dados disponíveis para envio ao DSM Global.";
        }

        /// <summary>
        /// When an order or delivery was built, advances the counter and sets existeDados.
        /// </summary>
        private void GeraPartOrderAndDeliveryHomo()
        {
            // Either part may be missing: with orders but no deliveries the combined item carries
            // only PartOrder, and with deliveries but no orders only PartDelivery. Only when both
            // are null is nothing added.
            if (PartOrderH == null && PartDeliveryH == null)
            {
                return;
            }
            // Takes the id after every section's rows; with 10 earlier transactions this one is
            // 11.
            idTransacion++;
            existeDados = true;
            // Both values are the same objects already sent in their own transactions, so the last
            // order row and the last delivery row appear a second time inside this item.
            DsmGlobalHomoServiceReference.PartOrderAndDelivery orderAndDelivery = new DsmGlobalHomoServiceReference.PartOrderAndDelivery
            { PartOrder = PartOrderH, PartDelivery = PartDeliveryH };
            transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = orderAndDelivery });
        }

        /// <summary>
        /// Each step queries its own rows and, per row, advances the counter, flags data and
        /// adds a transaction with the built item and the current id.
        /// </summary>
        private void GeraSetStockBalanceHomo(ScaIntegracaoDsmRequest filtro)
        {
            // Kept in a field shared with the XML writer and the production builder, so each call
            // replaces whatever list was there before.
            scaDsmSetStockBalanceResult = scaIntegracaoDsmBDModulo.ObterListaSetStockBalance(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmSetStockBalanceResult)
            {
                idTransacion++;
                existeDados = true;
                // The operator comes from the row's DsmAop. In this builder the stock id is always
                // "1" and the assortment owner always "1000"; only the warehouse and part number
                // vary by row.
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                { warehouseId = item.DsmWarehouse, stockId = "1" };
                DsmGlobalHomoServiceReference.PartId partId1 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                // Quantities are converted with ToString. setStockBalanceTime is the clock time at
                // build, to the minute, not a time from the row, so all rows built within the same
                // minute share it; a build at 16:42 gives a value ending in T1642.
                DsmGlobalHomoServiceReference.SetStockBalance setStockBalance = new DsmGlobalHomoServiceReference.SetStockBalance
                {
                    stockBalance = item.QtdeContabil.ToString(),
                    availableStock = item.QtdeAvaliacao.ToString(),
                    setStockBalanceTime = string.Format("{0:yyyyMMddTHHmm}", System.DateTime.Now),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId1

                };

                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = setStockBalance });
            }
        }
        /// <summary>
        /// Removals. Unlike the builders with fixed stock and owner ids, this one takes the
        /// warehouse, stock id, owner and part number all from the row as
        /// ObterListaRemovePartInStock returns them.
        /// </summary>
        private void GeraRemovePartInStockHomo(ScaIntegracaoDsmRequest filtro)
        {
            /* Consulta para as tags PartRemoveInStock*/
            List<ScaDsmRemovePartInStock> ListaRemovePartInStock;

            // Held in a local list only; no shared field keeps these rows after the call.
            ListaRemovePartInStock = scaIntegracaoDsmBDModulo.ObterListaRemovePartInStock(filtro.Empresa, filtro.Revenda);

            foreach (ScaDsmRemovePartInStock item in ListaRemovePartInStock)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.WarehouseId,
                    stockId = item.StockId
                };
                DsmGlobalHomoServiceReference.PartId partId2 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = item.AssortmentOwnerId,
                    partNumber = item.PartNumber
                };
                DsmGlobalHomoServiceReference.RemovePartInStock removePartInStock = new DsmGlobalHomoServiceReference.RemovePartInStock
                {
                    time = item.Time.ToString("yyyyMMddTHHmm"),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId2
                };

                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = removePartInStock });
            }
        }
        /// <summary>
        /// One LostSale transaction per row, with stock id "1" and owner "1000" fixed; the list is
        /// kept in the field the XML writer also fills.
        /// </summary>
        private void GeraLostSaleHomo(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmLostSaleResult = scaIntegracaoDsmBDModulo.ObterListaLostSale(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmLostSaleResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalHomoServiceReference.PartId partId2 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                DsmGlobalHomoServiceReference.LostSale lostSale = new DsmGlobalHomoServiceReference.LostSale
                {
                    lostTime = item.DtaVendaPerdida != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaVendaPerdida) : "",
                    quantity = item.Quantidade.ToString(),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId2
                };
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = lostSale });
            }
        }
        /// <summary>
        /// Stock adjustments. Operator, warehouse, stock id, owner, part number, quantity and time
        /// come from the row; the reason is one fixed value for every row.
        /// </summary>
        private void GeraStockAdjustmentHomo(ScaIntegracaoDsmRequest filtro)
        {
            List<ScaDsmStockAdjustment> ListaStockAdjustment = new();
            ListaStockAdjustment = scaIntegracaoDsmBDModulo.ObterListaStockAdjustment(filtro.Empresa, filtro.Revenda);
            foreach (var item in ListaStockAdjustment)
            {
                idTransacion++;
                existeDados = true;
                // The reason is the enum member whose underlying value is 1, for every row. The
                // row's own ReasonForAdjustment text, which EscreveTagStockAdjustment writes in
                // the XML path, is not read here.
                DsmGlobalHomoServiceReference.StockAdjustmentReasonForAdjustment reason = (DsmGlobalHomoServiceReference.StockAdjustmentReasonForAdjustment)1;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.WarehouseId,
                    stockId = item.StockId
                };
                DsmGlobalHomoServiceReference.PartId partId2 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = item.AssortmentOwnerId,
                    partNumber = item.PartNumber
                };
                DsmGlobalHomoServiceReference.StockAdjustment stockAdjustment = new DsmGlobalHomoServiceReference.StockAdjustment
                {
                    quantity = item.Quantity.ToString(),
                    reasonForAdjustment = reason,
                    stockAdjustmentTime = item.StockAdjustmentTime.ToString("yyyyMMddTHHmm"),

                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId2
                };

                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = stockAdjustment });
            }
        }

        /// <summary>
        /// Deliveries. Each row becomes its own transaction and also replaces PartDeliveryH; the
        /// list is kept in the shared field.
        /// </summary>
        private void GeraPartDeliveryHomo(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartDeliveryResult = scaIntegracaoDsmBDModulo.ObterListaPartDelivery(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartDeliveryResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                // The row's NroOS and NroLancamento become the order number and order line,
                // converted to text, tying the delivery to an order line.
                DsmGlobalHomoServiceReference.OrderId orderID0 = new DsmGlobalHomoServiceReference.OrderId
                {
                    orderNumber = item.NroOS.ToString(),
                    orderLineNumber = item.NroLancamento.ToString()
                };
                DsmGlobalHomoServiceReference.PartId partId3 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                //Se Tipo for 'D' Atribuir valor negativo à quantidade deve ser enviado.
                double deliveredQuantity = item.Quantidade;
                // Worked example: Quantidade 4 with Tipo "D" sends "-4", while any other Tipo,
                // including lower-case "d", sends "4".
                if (item.Tipo == "D")
                {
                    deliveredQuantity = deliveredQuantity * (-1);
                }
                DsmGlobalHomoServiceReference.PartDelivery delivery = new DsmGlobalHomoServiceReference.PartDelivery
                {
                    deliverTime = item.DtaRequisicao != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaRequisicao) : "",
                    deliveredQuantity = deliveredQuantity.ToString(),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    OrderId = orderID0,
                    PartId = partId3
                };
                // Overwritten on every row, so after the loop it holds the last delivery, which
                // GeraPartOrderAndDeliveryHomo reuses. With no rows it stays null from the reset
                // in EnvioDsmGlobalHomologacao.
                PartDeliveryH = delivery;
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = PartDeliveryH });
            }
        }

        /// <summary>
        /// Part orders, queried inline without keeping the list. Each row is appended as its own
        /// transaction and replaces PartOrderH, so only the last order reaches the combined
        /// transaction built at the end.
        /// </summary>
        private void GeraPartOrderHomo(ScaIntegracaoDsmRequest filtro)
        {

            foreach (var item in scaIntegracaoDsmBDModulo.ObterListaPartOrder(filtro.Empresa, filtro.Revenda))
            {
                idTransacion++;
                existeDados = true;
                // Order type, forecast base and point of sale are the enum members with underlying
                // values 0, 1 and 0 for every row; the row's own strings for these, which the XML
                // writer uses, are not read here.
                DsmGlobalHomoServiceReference.PartOrderOrderType orderPart = (DsmGlobalHomoServiceReference.PartOrderOrderType)0;
                DsmGlobalHomoServiceReference.PartOrderForecastBase forecast = (DsmGlobalHomoServiceReference.PartOrderForecastBase)1;
                DsmGlobalHomoServiceReference.PartOrderPointOfSale point = (DsmGlobalHomoServiceReference.PartOrderPointOfSale)0;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.WarehouseId,
                    stockId = item.StockId
                };
                DsmGlobalHomoServiceReference.OrderId orderID3 = new DsmGlobalHomoServiceReference.OrderId
                {
                    orderNumber = item.OrderNumber,
                    orderLineNumber = item.OrderLineNumber
                };
                // Warehouse, stock and order ids come from the row, but the owner is the fixed
                // "1000" rather than the row's AssortmentOwnerId.
                DsmGlobalHomoServiceReference.PartId partId0 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.PartNumber
                };

                // The ordered, booked and back-order quantities and customerType are assigned
                // without conversion, so their row types match the reference's fields;
                // CustomerNumber and OrderTimestamp go through ToString.
                PartOrderH = new DsmGlobalHomoServiceReference.PartOrder
                {
                    orderType = orderPart,
                    customerNumber = item.CustomerNumber.ToString(),
                    customerName = item.CustomerName,
                    orderedQuantity = item.OrderedQuantity,
                    orderTimestamp = item.OrderTimestamp.ToString(),
                    bookedQuantity = item.BookedQuantity,
                    backOrderQuantity = item.BackOrderQuantity,
                    customerType = item.CustomerType,
                    forecastBase = forecast,
                    pointOfSale = point,
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    OrderId = orderID3,
                    PartId = partId0
                };
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = PartOrderH });
            }
        }
        /// <summary>
        /// Receptions: one transaction per row, with the quantity and date of the last purchase as
        /// binned values and of the last entry as received values.
        /// </summary>
        private void GeraPartReceptionHomo(ScaIntegracaoDsmRequest filtro)
        {
            // Kept in the shared field, replacing any earlier list.
            scaDsmPartReceptionResult = scaIntegracaoDsmBDModulo.ObterListaPartReception(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartReceptionResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalHomoServiceReference.PartId partId1 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                // Each absent date becomes an empty string. The supplier is the enum member with
                // underlying value 0 for every row; the XML writer writes a fixed text instead.
                DsmGlobalHomoServiceReference.PartReception partReception = new DsmGlobalHomoServiceReference.PartReception
                {
                    binnedQuantity = item.QtdUltimaCompra.ToString(),
                    binnedTime = item.DtaUltCompra != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaUltCompra) : "",
                    receivedQuantity = item.QtdUltEntrada.ToString(),
                    receptionTime = item.DtaUltEntrada != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaUltEntrada) : "",
                    supplier = (DsmGlobalHomoServiceReference.PartReceptionSupplier)0,
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId1
                };
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = partReception });
            }
        }
        /// <summary>
        /// Corrections, built only when EnvioDsmGlobalHomologacao saw stock introductions in this
        /// run. Each row wraps a complete PartInStock snapshot in a PartCorrection.
        /// </summary>
        private void GeraPartCorrectionHomo(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartCorrectionResult = scaIntegracaoDsmBDModulo.ObterListaPartCorrection(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartCorrectionResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalHomoServiceReference.PartId partId0 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                // availableStock comes from QtdeAvaliacao and the bin from Locacao. Unlike the
                // introduction builder, a missing last-sale date gives an empty string here, not
                // the fixed fallback time.
                DsmGlobalHomoServiceReference.PartInStock partInStock = new DsmGlobalHomoServiceReference.PartInStock
                {
                    stockBalance = item.QtdeContabil.ToString(),
                    availableStock = item.QtdeAvaliacao.ToString(),
                    stockIntroductionTime = item.DtaPrimEntrada != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaPrimEntrada) : "",
                    binLocation = item.Locacao,
                    lastSoldTime = item.DtaSaida != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaSaida) : "",
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId0
                };
                DsmGlobalHomoServiceReference.PartCorrection partCorrection = new DsmGlobalHomoServiceReference.PartCorrection
                {
                    PartInStock = partInStock
                };
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = partCorrection });
            }
        }
        /// <summary>
        /// Stock introductions. The list is kept in scaDsmPartIntStockIntroductionResult because
        /// EnvioDsmGlobalHomologacao reads its Count right after this call to decide whether
        /// corrections are built.
        /// </summary>
        private void GeraPartIntStockIntroductionHomo(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartIntStockIntroductionResult = scaIntegracaoDsmBDModulo.ObterListaPartIntStockIntroduction(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartIntStockIntroductionResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalHomoServiceReference.StockId stockId2 = new DsmGlobalHomoServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalHomoServiceReference.PartId partId1 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                // availableStock here comes from QtdeDisponivel and the bin from Localizacao. A
                // missing first-entry date gives an empty string, while a missing last sale gives
                // the fixed fallback time string, so lastSoldTime is never empty in this builder.
                DsmGlobalHomoServiceReference.PartInStock partInStock = new DsmGlobalHomoServiceReference.PartInStock
                {
                    stockBalance = item.QtdeContabil.ToString(),
                    availableStock = item.QtdeDisponivel.ToString(),
                    stockIntroductionTime = item.PrimeiraEntradaPeca != null ? string.Format("{0:yyyyMMddTHHmm}", item.PrimeiraEntradaPeca) : "",
                    binLocation = item.Localizacao,
                    lastSoldTime = item.UltimaVendaPeca != null ? string.Format("{0:yyyyMMddTHHmm}", item.UltimaVendaPeca) : "19500101T0000",
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId1
                };
                // The snapshot is wrapped in PartInStockIntroduction; the correction builder wraps
                // the same kind of snapshot in PartCorrection instead.
                DsmGlobalHomoServiceReference.PartInStockIntroduction partInStockIntroduction = new DsmGlobalHomoServiceReference.PartInStockIntroduction
                {
                    PartInStock = partInStock
                };
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = partInStockIntroduction });
            }
        }
        /// <summary>
        /// Parts for sale, queried inline. Each row yields one transaction holding a part update
        /// and a price update, which share the same operator and part id objects.
        /// </summary>
        private void GeraPartForSaleIntroductionHomo(ScaIntegracaoDsmRequest filtro)
        {
            foreach (var item in scaIntegracaoDsmBDModulo.ObterListaPartForSaleIntroduction(filtro.Empresa, filtro.Revenda))
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalHomoServiceReference.AssortmentOperatorId assortmentOperatorID0 = new DsmGlobalHomoServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalHomoServiceReference.PartId partId1 = new DsmGlobalHomoServiceReference.PartId
                {
                    assortmentOwnerId = item.AssortmentOwnerId,
                    partNumber = item.PartNumber
                };
                // A single Description with an empty value and the language member whose
                // underlying value is 10.
                DsmGlobalHomoServiceReference.Description[] Description0 = new DsmGlobalHomoServiceReference.Description[1];
                Description0[0] = new DsmGlobalHomoServiceReference.Description
                {
                    descriptionValue = "",
                    descriptionLanguage = (DsmGlobalHomoServiceReference.DescriptionDescriptionLanguage)10
                };
                DsmGlobalHomoServiceReference.PartForSaleUpdate partForSaleUpdate = new DsmGlobalHomoServiceReference.PartForSaleUpdate
                {
                    AssortmentOperatorId = assortmentOperatorID0,
                    PartId = partId1,
                    Description = Description0
                };
                DsmGlobalHomoServiceReference.PartPriceUpdate[] PriceUpdate0 = new DsmGlobalHomoServiceReference.PartPriceUpdate[1000];
                // Price and validFrom are converted with ToString; currency and price type are
                // fixed members with underlying values 45 and 1 for every row.
                PriceUpdate0[0] = new DsmGlobalHomoServiceReference.PartPriceUpdate
                {
                    price = item.Price.ToString(),
                    validFrom = item.ValidFrom.ToString(),
                    currency = (DsmGlobalHomoServiceReference.PartPriceUpdateCurrency)45,
                    priceType = (DsmGlobalHomoServiceReference.PartPriceUpdatePriceType)1,
                    AssortmentOperatorId = assortmentOperatorID0,
                    PartId = partId1
                };
                DsmGlobalHomoServiceReference.PartForSaleIntroduction partForSale = new DsmGlobalHomoServiceReference.PartForSaleIntroduction
                {
                    PartForSaleUpdate = partForSaleUpdate,
                    PartPriceUpdate = PriceUpdate0
                };
                transacoesH.Add(new DsmGlobalHomoServiceReference.Transaction { id = idTransacion.ToString(), Item = partForSale });
            }
        }
        #endregion

        #region ENVIO DSM PRODUÇÃO
        /// <summary>
        /// Same sequence as the homologation variant, typed against the production reference and
        /// collecting into transacoesP. Only the error handling is arranged differently:
        /// ExecutaUpdateProd has no catch of its own, so this catch adds the export prefix.
        /// </summary>
        public string EnvioDsmGlobalProducao(ScaIntegracaoDsmRequest filtro)
        {
            try
            {
                // Same reset as the homologation run: ids restart at 1, the data flag is cleared,
                // and the pending order and delivery are nulled so the combined transaction
                // reflects only this run.
                idTransacion = 0;
                existeDados = false;
                PartOrderP = null;
                PartDeliveryP = null;
                transacoesP = new();

                GeraPartForSaleIntroductionProd(filtro);
                GeraPartIntStockIntroductionProd(filtro);
                // Reads the list that GeraPartIntStockIntroductionProd has just filled, so
                // corrections follow only when this run found stock introductions.
                if (scaDsmPartIntStockIntroductionResult.Count > 0)
                {
                    GeraPartCorrectionProd(filtro);
                }
                GeraPartReceptionProd(filtro);
                GeraPartOrderProd(filtro);
                GeraPartDeliveryProd(filtro);
                GeraStockAdjustmentProd(filtro);
                GeraLostSaleProd(filtro);
                GeraRemovePartInStockProd(filtro);
                GeraSetStockBalanceProd(filtro);
                // Runs last because it needs the final PartOrderP and PartDeliveryP and an id
                // after all section rows.
                GeraPartOrderAndDeliveryProd();

                return ExecutaUpdateProd();
            }
            catch (Exception ex)
            {
                // Wraps every failure, including the error-code exception thrown by
                // ExecutaUpdateProd, with the export prefix; only the message text of the original
                // survives.
                throw new BeltaroException("Ocorreu um erro ao executar a exportação DSM: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends all of transacoesP in one Update call when existeDados is set. It has no catch, so
        /// any failure goes straight to EnvioDsmGlobalProducao's handler.
        /// </summary>
        private string ExecutaUpdateProd()
        {
            if (existeDados)
            {
                // Same fixed sender, version and millisecond send-time format as the homologation
                // header.
                DsmGlobalProdServiceReference.Header header = new DsmGlobalProdServiceReference.Header
                {
                    sender = "1482",
                    sendTime = DateTime.Now.ToString("yyyyMMddTHHmmssfff"),
                    version = DsmGlobalProdServiceReference.HeaderVersion._1Item
                };
                DsmGlobalProdServiceReference.Transaction[] transactions = transacoesP.ToArray();
                DsmGlobalProdServiceReference.Message message = new DsmGlobalProdServiceReference.Message
                {
                    Header = header,
                    Transaction = transactions
                };

                // A new client per send; both credential kinds get the stored user and the
                // decrypted password, and the binding decides which is used.
                DsmGlobalProdServiceReference.DataCollectionService_v1Client dsmService = new();
                DsmGlobalProdServiceReference.UpdateRequest updateRequest = new DsmGlobalProdServiceReference.UpdateRequest();
                updateRequest.Message = message;
                dsmService.ClientCredentials.Windows.ClientCredential.UserName = scaParametroModel.DsmUsuario;
                dsmService.ClientCredentials.Windows.ClientCredential.Password = scaParametroModel.DsmSenha;
                dsmService.ClientCredentials.UserName.UserName = scaParametroModel.DsmUsuario;
                dsmService.ClientCredentials.UserName.Password = scaParametroModel.DsmSenha;
                DsmGlobalProdServiceReference.UpdateResponse updateResponse = dsmService.Update(updateRequest);
                // The code is compared as text with "00": exactly "00" passes, while "0" or any
                // other text throws, unlike the numeric parse in ExecutaUpdateHomo.
                if (updateResponse.Response.ErrorCode.ToString() != "00")
                {
                    throw new BeltaroException($@"Ocorreu um erro ao enviar os dados ao serviço DSM Global:
                                              Código: {updateResponse.Response.ErrorCode}
                                              Descrição: {updateResponse.Response.ErrorMessage}");
                }

                return $@"Dados do serviço DSM Global enviados.
                                    Código: {updateResponse.Response.ErrorCode}
                                    Descrição: {updateResponse.Response.ErrorMessage}";
            }
            // No transactions were built, so the service is not contacted and this text is
            // returned.
            return "Não há dados disponíveis para envio ao DSM Global.";
        }

        /// <summary>
        /// Adds the combined order-and-delivery transaction from the last PartOrderP and
        /// PartDeliveryP, only when at least one of them was set in this run.
        /// </summary>
        private void GeraPartOrderAndDeliveryProd()
        {
            if (PartOrderP == null && PartDeliveryP == null)
            {
                return;
            }
            // Its id follows every section's rows, for example 11 after 10 earlier transactions.
            idTransacion++;
            existeDados = true;
            DsmGlobalProdServiceReference.PartOrderAndDelivery orderAndDelivery = new DsmGlobalProdServiceReference.PartOrderAndDelivery
            { PartOrder = PartOrderP, PartDelivery = PartDeliveryP };
            transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = orderAndDelivery });
        }

        /// <summary>
        /// Production copy of GeraSetStockBalanceHomo: balance from QtdeContabil, available stock
        /// from QtdeAvaliacao, fixed stock id "1" and owner "1000", and the time taken from the
        /// clock.
        /// </summary>
        private void GeraSetStockBalanceProd(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmSetStockBalanceResult = scaIntegracaoDsmBDModulo.ObterListaSetStockBalance(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmSetStockBalanceResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                { warehouseId = item.DsmWarehouse, stockId = "1" };
                DsmGlobalProdServiceReference.PartId partId1 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                DsmGlobalProdServiceReference.SetStockBalance setStockBalance = new DsmGlobalProdServiceReference.SetStockBalance
                {
                    stockBalance = item.QtdeContabil.ToString(),
                    availableStock = item.QtdeAvaliacao.ToString(),
                    setStockBalanceTime = string.Format("{0:yyyyMMddTHHmm}", System.DateTime.Now),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId1

                };

                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = setStockBalance });
            }
        }
        /// <summary>
        /// Removals for production: all ids come from the row, and each row becomes one
        /// RemovePartInStock transaction.
        /// </summary>
        private void GeraRemovePartInStockProd(ScaIntegracaoDsmRequest filtro)
        {
            /* Consulta para as tags PartRemoveInStock*/
            List<ScaDsmRemovePartInStock> ListaRemovePartInStock;

            ListaRemovePartInStock = scaIntegracaoDsmBDModulo.ObterListaRemovePartInStock(filtro.Empresa, filtro.Revenda);

            foreach (ScaDsmRemovePartInStock item in ListaRemovePartInStock)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.WarehouseId,
                    stockId = item.StockId
                };
                DsmGlobalProdServiceReference.PartId partId2 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = item.AssortmentOwnerId,
                    partNumber = item.PartNumber
                };
                DsmGlobalProdServiceReference.RemovePartInStock removePartInStock = new DsmGlobalProdServiceReference.RemovePartInStock
                {
                    time = item.Time.ToString("yyyyMMddTHHmm"),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId2
                };

                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = removePartInStock });
            }
        }
        /// <summary>
        /// Lost sales for production: quantity as text, an absent DtaVendaPerdida as an empty
        /// lostTime, stock id "1" and owner "1000" fixed.
        /// </summary>
        private void GeraLostSaleProd(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmLostSaleResult = scaIntegracaoDsmBDModulo.ObterListaLostSale(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmLostSaleResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalProdServiceReference.PartId partId2 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                DsmGlobalProdServiceReference.LostSale lostSale = new DsmGlobalProdServiceReference.LostSale
                {
                    lostTime = item.DtaVendaPerdida != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaVendaPerdida) : "",
                    quantity = item.Quantidade.ToString(),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId2
                };
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = lostSale });
            }
        }
        /// <summary>
        /// Stock adjustments for production: row ids, quantity and time are sent with one fixed
        /// reason for every row.
        /// </summary>
        private void GeraStockAdjustmentProd(ScaIntegracaoDsmRequest filtro)
        {
            List<ScaDsmStockAdjustment> ListaStockAdjustment = new();
            ListaStockAdjustment = scaIntegracaoDsmBDModulo.ObterListaStockAdjustment(filtro.Empresa, filtro.Revenda);
            foreach (var item in ListaStockAdjustment)
            {
                idTransacion++;
                existeDados = true;
                // Same fixed reason member, underlying value 1, as in the homologation builder.
                DsmGlobalProdServiceReference.StockAdjustmentReasonForAdjustment reason = (DsmGlobalProdServiceReference.StockAdjustmentReasonForAdjustment)1;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.WarehouseId,
                    stockId = item.StockId
                };
                DsmGlobalProdServiceReference.PartId partId2 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = item.AssortmentOwnerId,
                    partNumber = item.PartNumber
                };
                DsmGlobalProdServiceReference.StockAdjustment stockAdjustment = new DsmGlobalProdServiceReference.StockAdjustment
                {
                    quantity = item.Quantity.ToString(),
                    reasonForAdjustment = reason,
                    stockAdjustmentTime = item.StockAdjustmentTime.ToString("yyyyMMddTHHmm"),

                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId2
                };

                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = stockAdjustment });
            }
        }

        /// <summary>
        /// Deliveries for production, with the same sign rule and the same order id from NroOS and
        /// NroLancamento as the homologation builder.
        /// </summary>
        private void GeraPartDeliveryProd(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartDeliveryResult = scaIntegracaoDsmBDModulo.ObterListaPartDelivery(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartDeliveryResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalProdServiceReference.OrderId orderID0 = new DsmGlobalProdServiceReference.OrderId
                {
                    orderNumber = item.NroOS.ToString(),
                    orderLineNumber = item.NroLancamento.ToString()
                };
                DsmGlobalProdServiceReference.PartId partId3 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                //Se Tipo for 'D' Atribuir valor negativo à quantidade deve ser enviado.
                double deliveredQuantity = item.Quantidade;
                // Example: Quantidade 2.5 with Tipo "D" becomes -2.5 before ToString; the
                // comparison is exact, so "d" keeps the positive sign.
                if (item.Tipo == "D")
                {
                    deliveredQuantity = deliveredQuantity * (-1);
                }
                DsmGlobalProdServiceReference.PartDelivery delivery = new DsmGlobalProdServiceReference.PartDelivery
                {
                    deliverTime = item.DtaRequisicao != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaRequisicao) : "",
                    deliveredQuantity = deliveredQuantity.ToString(),
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    OrderId = orderID0,
                    PartId = partId3
                };
                // Kept for GeraPartOrderAndDeliveryProd; after the loop it holds the last row's
                // delivery, or stays null when there were none.
                PartDeliveryP = delivery;
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = PartDeliveryP });
            }
        }

        /// <summary>
        /// Part orders for production. Each row is appended as its own transaction and replaces
        /// PartOrderP, so the combined transaction carries only the last one.
        /// </summary>
        private void GeraPartOrderProd(ScaIntegracaoDsmRequest filtro)
        {

            foreach (var item in scaIntegracaoDsmBDModulo.ObterListaPartOrder(filtro.Empresa, filtro.Revenda))
            {
                idTransacion++;
                existeDados = true;
                // Fixed order type, forecast base and point of sale members (underlying values 0,
                // 1 and 0) for every row.
                DsmGlobalProdServiceReference.PartOrderOrderType orderPart = (DsmGlobalProdServiceReference.PartOrderOrderType)0;
                DsmGlobalProdServiceReference.PartOrderForecastBase forecast = (DsmGlobalProdServiceReference.PartOrderForecastBase)1;
                DsmGlobalProdServiceReference.PartOrderPointOfSale point = (DsmGlobalProdServiceReference.PartOrderPointOfSale)0;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.WarehouseId,
                    stockId = item.StockId
                };
                DsmGlobalProdServiceReference.OrderId orderID3 = new DsmGlobalProdServiceReference.OrderId
                {
                    orderNumber = item.OrderNumber,
                    orderLineNumber = item.OrderLineNumber
                };
                // The owner is the fixed "1000" while warehouse, stock id and order id come from
                // the row.
                DsmGlobalProdServiceReference.PartId partId0 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.PartNumber
                };

                PartOrderP = new DsmGlobalProdServiceReference.PartOrder
                {
                    orderType = orderPart,
                    customerNumber = item.CustomerNumber.ToString(),
                    customerName = item.CustomerName,
                    orderedQuantity = item.OrderedQuantity,
                    orderTimestamp = item.OrderTimestamp.ToString(),
                    bookedQuantity = item.BookedQuantity,
                    backOrderQuantity = item.BackOrderQuantity,
                    customerType = item.CustomerType,
                    forecastBase = forecast,
                    pointOfSale = point,
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    OrderId = orderID3,
                    PartId = partId0
                };
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = PartOrderP });
            }
        }
        /// <summary>
        /// Receptions for production: binned values from the last purchase, received values from
        /// the last entry, absent dates as empty strings.
        /// </summary>
        private void GeraPartReceptionProd(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartReceptionResult = scaIntegracaoDsmBDModulo.ObterListaPartReception(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartReceptionResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalProdServiceReference.PartId partId1 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                DsmGlobalProdServiceReference.PartReception partReception = new DsmGlobalProdServiceReference.PartReception
                {
                    binnedQuantity = item.QtdUltimaCompra.ToString(),
                    binnedTime = item.DtaUltCompra != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaUltCompra) : "",
                    receivedQuantity = item.QtdUltEntrada.ToString(),
                    receptionTime = item.DtaUltEntrada != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaUltEntrada) : "",
                    supplier = (DsmGlobalProdServiceReference.PartReceptionSupplier)0,
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId1
                };
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = partReception });
            }
        }
        /// <summary>
        /// Corrections for production, called only when this run's stock-introduction list is not
        /// empty.
        /// </summary>
        private void GeraPartCorrectionProd(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartCorrectionResult = scaIntegracaoDsmBDModulo.ObterListaPartCorrection(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartCorrectionResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalProdServiceReference.PartId partId0 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                DsmGlobalProdServiceReference.PartInStock partInStock = new DsmGlobalProdServiceReference.PartInStock
                {
                    stockBalance = item.QtdeContabil.ToString(),
                    availableStock = item.QtdeAvaliacao.ToString(),
                    stockIntroductionTime = item.DtaPrimEntrada != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaPrimEntrada) : "",
                    binLocation = item.Locacao,
                    lastSoldTime = item.DtaSaida != null ? string.Format("{0:yyyyMMddTHHmm}", item.DtaSaida) : "",
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId0
                };
                DsmGlobalProdServiceReference.PartCorrection partCorrection = new DsmGlobalProdServiceReference.PartCorrection
                {
                    PartInStock = partInStock
                };
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = partCorrection });
            }
        }
        /// <summary>
        /// Fills the shared list whose Count EnvioDsmGlobalProducao checks right after this call.
        /// </summary>
        private void GeraPartIntStockIntroductionProd(ScaIntegracaoDsmRequest filtro)
        {
            scaDsmPartIntStockIntroductionResult = scaIntegracaoDsmBDModulo.ObterListaPartIntStockIntroduction(filtro.Empresa, filtro.Revenda);
            foreach (var item in scaDsmPartIntStockIntroductionResult)
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID2 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.DsmAop };
                DsmGlobalProdServiceReference.StockId stockId2 = new DsmGlobalProdServiceReference.StockId
                {
                    warehouseId = item.DsmWarehouse,
                    stockId = "1"
                };
                DsmGlobalProdServiceReference.PartId partId1 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = "1000",
                    partNumber = item.ItemEstoquePub
                };
                DsmGlobalProdServiceReference.PartInStock partInStock = new DsmGlobalProdServiceReference.PartInStock
                {
                    stockBalance = item.QtdeContabil.ToString(),
                    availableStock = item.QtdeDisponivel.ToString(),
                    stockIntroductionTime = item.PrimeiraEntradaPeca != null ? string.Format("{0:yyyyMMddTHHmm}", item.PrimeiraEntradaPeca) : "",
                    binLocation = item.Localizacao,
                    lastSoldTime = item.UltimaVendaPeca != null ? string.Format("{0:yyyyMMddTHHmm}", item.UltimaVendaPeca) : "19500101T0000",
                    AssortmentOperatorId = assortmentOperatorID2,
                    StockId = stockId2,
                    PartId = partId1
                };
                DsmGlobalProdServiceReference.PartInStockIntroduction partInStockIntroduction = new DsmGlobalProdServiceReference.PartInStockIntroduction
                {
                    PartInStock = partInStock
                };
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = partInStockIntroduction });
            }
        }
        /// <summary>
        /// Parts for sale for production: one transaction per row with an empty-description part
        /// update and a price update sharing the operator and part id objects.
        /// </summary>
        private void GeraPartForSaleIntroductionProd(ScaIntegracaoDsmRequest filtro)
        {
            foreach (var item in scaIntegracaoDsmBDModulo.ObterListaPartForSaleIntroduction(filtro.Empresa, filtro.Revenda))
            {
                idTransacion++;
                existeDados = true;
                DsmGlobalProdServiceReference.AssortmentOperatorId assortmentOperatorID0 = new DsmGlobalProdServiceReference.AssortmentOperatorId
                { identifier = item.AssortmenteOperatorId };
                DsmGlobalProdServiceReference.PartId partId1 = new DsmGlobalProdServiceReference.PartId
                {
                    assortmentOwnerId = item.AssortmentOwnerId,
                    partNumber = item.PartNumber
                };
                DsmGlobalProdServiceReference.Description[] Description0 = new DsmGlobalProdServiceReference.Description[1];
                Description0[0] = new DsmGlobalProdServiceReference.Description
                {
                    descriptionValue = "",
                    descriptionLanguage = (DsmGlobalProdServiceReference.DescriptionDescriptionLanguage)10
                };
                DsmGlobalProdServiceReference.PartForSaleUpdate partForSaleUpdate = new DsmGlobalProdServiceReference.PartForSaleUpdate
                {
                    AssortmentOperatorId = assortmentOperatorID0,
                    PartId = partId1,
                    Description = Description0
                };
                DsmGlobalProdServiceReference.PartPriceUpdate[] PriceUpdate0 = new DsmGlobalProdServiceReference.PartPriceUpdate[1000];
                PriceUpdate0[0] = new DsmGlobalProdServiceReference.PartPriceUpdate
                {
                    price = item.Price.ToString(),
                    validFrom = item.ValidFrom.ToString(),
                    currency = (DsmGlobalProdServiceReference.PartPriceUpdateCurrency)45,
                    priceType = (DsmGlobalProdServiceReference.PartPriceUpdatePriceType)1,
                    AssortmentOperatorId = assortmentOperatorID0,
                    PartId = partId1
                };
                DsmGlobalProdServiceReference.PartForSaleIntroduction partForSale = new DsmGlobalProdServiceReference.PartForSaleIntroduction
                {
                    PartForSaleUpdate = partForSaleUpdate,
                    PartPriceUpdate = PriceUpdate0
                };
                transacoesP.Add(new DsmGlobalProdServiceReference.Transaction { id = idTransacion.ToString(), Item = partForSale });
            }
        }
        #endregion
    }
}
