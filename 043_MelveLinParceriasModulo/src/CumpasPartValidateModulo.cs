/*
 * Checks a dealer's requested parts against inventory and builds a response with stock status and
 * pricing for each part. ValidaPedido takes the part numbers from the request and gets matching
 * stock rows from ConsultaInventario's SQL query. It adds one inventory entry and one price entry
 * for each returned row, then a "NOT FOUND" pair for each requested part with no row. Missing
 * parts are also listed in the header description, but the header status stays "SUCCESS". The
 * shipping address comes from ObterShippingAddress through a separate CumpasModulo instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Infra.Modulos;

namespace MelveLin.Parcerias.Modulo
{
    public class CumpasPartValidateModulo : BaseModulo
    {
        /// <summary>
        /// Found rows are added first, in request order, and missing parts after them; both lists
        /// grow together, so the nth inventory entry and the nth price entry describe the same
        /// part.
        /// </summary>
        public PartValidateResponseModel ValidaPedido(PartValidateRequestModel request)
        {
            var data = new PartValidateResponseModel();
            var dataArea = new PartValidateResponseDataAreaModel();
            var header = new PartValidateResponseHeaderModel()
            {
                Status = "SUCCESS",
                ReturnCodeDescription = ""
            };

            // Duplicates stay in this array: a duplicated part that isn't found gets two NOT FOUND
            // entries, while Find below always returns the first request line for a part.
            var partNumbers = request.DataArea.PartNumbers.Part.Select(x => x.PartNumber).ToArray();
            var invent = ConsultaInventario(partNumbers, request.DataArea.DistributorCode, request.DataArea.DealerCode);
            // Only membership is tested against this array, so taking it before the sort has no
            // effect; a stable OrderBy keeps several rows for one part together.
            var getPartNumbers = invent.Select(x => x.ItemNumber).ToArray();
            var inventoryInfo = new List<PartValidateInventoryResponseModel>();
            var prices = new List<PartValidatePrice>();

            // Altera a ordem dos Parts para ficar igual a enviada na requisição
            invent = invent.OrderBy(d => partNumbers.ToList().IndexOf(d.ItemNumber)).ToList();

            // Existent Parts :
            foreach (var inventInfo in invent.Where(x => partNumbers.Contains(x.ItemNumber)))
            {
                // Defaults to 0, so a part with no requested quantity counts as Available whenever
                // its stock is positive.
                var available = 0;
                var status = "";
                var existReqQtd = request.DataArea.PartNumbers.Part.Find(x => x.PartNumber == inventInfo.ItemNumber)?.RequestedQuantity;
                if (string.IsNullOrEmpty(existReqQtd))
                {
                    available = 0;
                }
                else
                {
                    // int.Parse throws FormatException on text such as "2.5", which ends the whole
                    // call without a response.
                    var reqQtd = int.Parse(existReqQtd);
                    available = reqQtd;
                }

                // Example: requested "5" with 3 in stock gives "Partially Available", 0 or
                // negative stock gives "Not Available", and 5 or more gives "Available".
                if (inventInfo.QuantityAvailable <= 0)
                {
                    status = "Not Available";
                }
                else if (inventInfo.QuantityAvailable < available)
                {
                    status = "Partially Available";
                }
                else
                {
                    status = "Available";
                }

                var invRespModel = new PartValidateInventoryResponseModel
                {
                    InventoryStatus = status,
                    ItemNumber = inventInfo.ItemNumber,
                    ProductCode = inventInfo.ProductCode,
                    InventoryPartNumber = inventInfo.ItemNumber,
                    LocationCode = inventInfo.LocationCode,
                    InventorySupersedeItem = inventInfo.SupersedeItem != null ? inventInfo.SupersedeItem : "",
                    ErrorMessage = "",
                    QuantityAvailable = inventInfo.QuantityAvailable,
                    LocationName = inventInfo.LocationName,
                    PartStatus = inventInfo.StatusItem
                };

                // A substitute item overrides the database status, so PartStatus reads "Superseded
                // Active" even when StatusItem was "Active".
                if (!string.IsNullOrEmpty(inventInfo.SupersedeItem))
                {
                    invRespModel.PartStatus = "Superseded Active";
                }

                inventoryInfo.Add(invRespModel);

                // ListPrice, UnitNetPrice and DealerNetPrice all carry the same public price from
                // the query; Attribute2 copies the request line's OrderType.
                var pricing = new PartValidatePrice
                {
                    ListPrice = inventInfo.UnitNetPrice,
                    Description = inventInfo.Description,
                    PartNumber = inventInfo.ItemNumber,
                    AvailableQuantity = inventInfo.QuantityAvailable,
                    LineNumber = request.DataArea.PartNumbers.Part.Find(x => x.PartNumber == inventInfo.ItemNumber)?.LineNumber,
                    UnitNetPrice = inventInfo.UnitNetPrice,
                    InventoryStatus = status,
                    ItemNumber = inventInfo.ItemNumber,
                    DealerNetPrice = inventInfo.UnitNetPrice,
                    SuperSedeItem = inventInfo.SupersedeItem,
                    SuperItemOrPO = inventInfo.SupersedeItem,
                    ProductCode = inventInfo.ProductCode,
                    PackageQuantity = inventInfo.PackageQuantity,
                    Attribute1 = (inventInfo.ItemNumber),
                    Attribute2 = request.DataArea.PartNumbers.Part.Find(x => x.PartNumber == inventInfo.ItemNumber)?.OrderType,
                    Attribute3 = inventInfo.StatusItem
                };
                prices.Add(pricing);
            }

            // Non Existent Parts Now :
            var res = "";
            // Also catches items the query dropped because their SITUACAO is 'E', so inactive
            // parts are reported as not found.
            foreach (var part in partNumbers.Where(x => !getPartNumbers.Contains(x)))
            {
                // Example: missing parts A1 and B2 build " A1, B2,"; the trailing comma is removed
                // below and the header reads "PART NOT FOUND: A1, B2".
                res += " " + part + ",";
                var invRespModel = new PartValidateInventoryResponseModel
                {
                    InventoryStatus = "Not Available",
                    ItemNumber = part,
                    InventoryPartNumber = part,
                    ErrorMessage = "NOT FOUND"
                };
                inventoryInfo.Add(invRespModel);

                var pricing = new PartValidatePrice
                {
                    PartNumber = part,
                    ItemNumber = part,
                    LineNumber = request.DataArea.PartNumbers.Part.Find(x => x.PartNumber == part)?.LineNumber,
                    Description = "PART NOT FOUND",
                    ErrorCode = "NOT FOUND"
                };
                prices.Add(pricing);
            }

            if (!string.IsNullOrEmpty(res))
            {
                res = res.Remove(res.Length - 1);
            }

            header.ReturnCodeDescription = string.IsNullOrEmpty(res) ? "" : "PART NOT FOUND:" + res;
            dataArea.CreditLimit = new CreditLimit()
            {
                CreditStatus = "",
                CreditLimitValue = 0
            };
            dataArea.DealerCode = request.DataArea.DealerCode;
            dataArea.DistributorCode = request.DataArea.DistributorCode;
            // DealerStatus and the zero CreditLimit are fixed values here; this method runs no
            // dealer or credit check.
            dataArea.DealerStatus = "Valid Dealer";
            dataArea.InventoryInfo = inventoryInfo;
            var priv = new PartValidatePricing()
            {
                Part = prices
            };
            dataArea.Pricing = priv;
            dataArea.ShippingAddress = ObterShippingAddress(request.DataArea.DealerCode);

            data.Header = header;
            data.DataArea = dataArea;

            return data;
        }

        /// <summary>
        /// Returns an empty address object, not null, when the dealer has no shipment info.
        /// </summary>
        public PartValidateShippingAddress ObterShippingAddress(string dealerCode)
        {
            var retornoShipAdress = new PartValidateShippingAddress();

            CumpasModulo objCumpas = new CumpasModulo();
            var shipmentInfo = objCumpas.consultaShipmentInfo(dealerCode);

            if (shipmentInfo != null)
            {
                // Street and number are joined with no separator, and LineTwo is always blank.
                retornoShipAdress.LineOne = shipmentInfo.LogradouroEntrega + shipmentInfo.NumeroEntrega;
                retornoShipAdress.StateName = shipmentInfo.UFEntrega;
                retornoShipAdress.PostalCode = shipmentInfo.PostalCodeEntrega;
                retornoShipAdress.LineTwo = "";
                retornoShipAdress.CityName = shipmentInfo.MunicipioEntrega;
                retornoShipAdress.CountryCode = shipmentInfo.Country;
            }

            return retornoShipAdress;
        }

        /// <summary>
        /// Gives one row per item for each matching branch parameter and dealer-link row, so a part
        /// stocked under several branches yields several rows.
        /// </summary>
        public List<PartValidateInventoryModel> ConsultaInventario(string[] partNumbers, string distributorCode, string dealerCode)
        {

            string sr = "";

            // Each value is quoted with its embedded quotes doubled, e.g. A1 and O'B become
            // 'A1','O''B'; a null part number becomes ''.
            sr = string.Join(",", partNumbers.Select(x => @"'" + x?.Replace("'", "''") + @"'").ToArray());

            // QuantityAvailable is 0 when the branch has no PEC_ITEM_REVENDA row; otherwise it is
            // QTD_CONTABIL less the reserved and committed quantities, plus the boutique quantity
            // not under negotiation. Because 'E' items are excluded, 'Inactive' only comes from
            // codes other than A, E and S; LocationCode has the form EMPRESA.REVENDA.
            var sql = $@"SELECT 
	                        PIE.ITEM_ESTOQUE_PUB AS ItemNumber,
	                        PIE.CATEGORIA AS ProductCode, 
	                        PIE.ITEM_ESTOQUE_PUB AS InventoryPartNumber, 
	                        CONCAT(CONCAT(CP.EMPRESA, '.'), CP.REVENDA) AS LocationCode,
                            CASE WHEN PIR.REVENDA IS NULL 
                                 THEN 0 
                                 ELSE
                                   (((PIR.QTD_CONTABIL) - (PIR.QTD_NEGOCIACAO + PIR.QTD_BOUTIQUE + PIR.QTD_RES_OFICINA 
		                           + PIR.QTD_ALOCADA + PIR.QTD_ORCADA + PIR.QTD_LITIGIO  + PIR.QTD_TERCEIROS 
		                           + COALESCE(PIR.QTD_ORDEM, 0) + PIR.QTD_CONFERENCIA + PIR.QTD_COMPROMETIDA)) 
		                           + ((PIR.QTD_BOUTIQUE) - (PIR.QTD_NEGOCIACAO_BOUTIQUE)))
                                END AS QuantityAvailable,
		                    GR.NOME_FANTASIA AS LocationName,
	                        PIE.DES_ITEM_ESTOQUE as Description,
	                        PIE.PRECO_PUBLICO_ATUAL as UnitNetPrice,
                            PIES.ITEM_ESTOQUE_PUB as SupersedeItem,
	                        PIE.QTD_EMBALAGEM as PackageQuantity,
                            CASE
                                WHEN PIE.SITUACAO = 'A' THEN 'Active'
                                WHEN PIE.SITUACAO = 'E' THEN 'Inactive'
                                WHEN PIE.SITUACAO = 'S' THEN 'Superseded Active'
                                ELSE 'Inactive'
                            END AS StatusItem
                        FROM PEC_ITEM_ESTOQUE PIE 
                                    INNER JOIN CUM_PARAMETRO CP ON (CP.EMPRESA = PIE.EMPRESA)
						            LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = CP.EMPRESA  AND PIR.REVENDA = CP.REVENDA AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						            INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = CP.EMPRESA AND GR.REVENDA = CP.REVENDA)
						            INNER JOIN CUM_CUMPAS_REVENDA_CLIENTE CCRC ON (CCRC.EMPRESA = CP.EMPRESA AND CCRC.REVENDA = CP.REVENDA)
						            LEFT JOIN PEC_ITEM_ESTOQUE PIES ON (PIES.EMPRESA = PIE.EMPRESA AND PIES.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE_SUBSTITUTO)
                        WHERE PIE.SITUACAO <> 'E'
						  AND CP.CUMPAS_DISTRIBUIDOR = '{distributorCode?.Replace("'", "''")}'
						  AND CCRC.DEALER_CODE = '{dealerCode?.Replace("'", "''")}'
						  AND PIE.ITEM_ESTOQUE_PUB in ({sr}) ";

            return DbContext.ObterLista<PartValidateInventoryModel>(sql);

        }
    }
}
