/*
 * Reads one workshop order, identified by NumeroOS, Empresa and Revenda, and maps it into the
 * nested ScaWhi object tree. ObterMaintenanceOrderHeader and ObterMaintenanceOrderJobs are the two
 * top-level builders. The header pulls in the facility, invoices, item master and party master.
 * Each job pulls in its failure containers and its labour and part lines. Most builders run their
 * own parameterised SQL through the inherited DbContext and then call smaller builders with the
 * same keys, so one order causes many round trips, some repeated per job, per warranty claim and
 * per part. Many fields are filled with literal empty strings or fixed values inside the SQL
 * itself.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// The class declares no fields, and each method receives every key it needs as arguments, so
    /// the public methods can be called independently and in any order.
    /// </summary>
    public class ScaIntegracaoWhiApuracaoModulo : BaseModulo
    {
        /// <summary>
        /// Resolves the branch that owns the order. The order is found through its CAC_CONTATO row,
        /// and GER_REVENDA is joined on that contact's Empresa and Revenda.
        /// </summary>
        public ScaWhiFacility ObterScaWhiFacility(int NumeroOS, int Empresa, int Revenda)
        {
            // SISID comes from a LEFT JOIN on SCA_PARAMETRO, so a branch without a parameter row
            // still returns its address data, with SISID null. The joins to OFI_ORDEM_SERVICO and
            // GER_REVENDA are inner, so a missing contact, order or branch row returns nothing.
            var query = @"SELECT gr.ENDERECO Address,
	                            gr.CIDADE CityName,
	                            gr.CNPJ ID,
	                            gr.NOME_FANTASIA Name,
	                            gr.CEP PostalCode,
	                            sp.NUMERO_DN SISID
                           FROM CAC_CONTATO cc
                          INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                      AND oos.REVENDA = cc.REVENDA
	                                                      AND oos.CONTATO = cc.CONTATO
                          INNER JOIN GER_REVENDA gr ON gr.EMPRESA = cc.EMPRESA
	                                               AND gr.REVENDA = cc.REVENDA
                           LEFT JOIN SCA_PARAMETRO sp ON sp.EMPRESA = cc.EMPRESA
	                                                 AND sp.REVENDA = cc.REVENDA
                          WHERE oos.EMPRESA = :Empresa
                            AND oos.REVENDA = :Revenda
                            AND oos.NRO_OS = :NumeroOS";

            // The anonymous object supplies the values for the :Empresa, :Revenda and :NumeroOS
            // placeholders by member name. The same three-member shape is repeated in every
            // order-level query below.
            return DbContext.Obter<ScaWhiFacility>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
        }

        /// <summary>
        /// Lists the invoices linked to the order's contact as one ScaWhiInvoice per
        /// FAT_MOVIMENTO_CAPA row.
        /// </summary>
        public List<ScaWhiInvoice> ObterScaWhiInvoices(int NumeroOS, int Empresa, int Revenda)
        {
            // Invoices are matched on the contact's Empresa, Revenda and CONTATO, so every invoice
            // row carrying that contact is returned. DebitInvoiceNo and IsCreditOrder are always
            // empty strings, and only InvoiceDate and InvoiceNo carry data.
            var query = @"SELECT '' DebitInvoiceNo,
	                            fmc.DTA_DOCUMENTO InvoiceDate,
	                            fmc.NUMERO_NOTA_FISCAL InvoiceNo,
	                            '' IsCreditOrder
                           FROM CAC_CONTATO cc
                          INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                      AND oos.REVENDA = cc.REVENDA
	                                                      AND oos.CONTATO = cc.CONTATO
                          INNER JOIN FAT_MOVIMENTO_CAPA fmc ON fmc.EMPRESA = cc.EMPRESA
	                                                       AND fmc.REVENDA = cc.REVENDA
	                                                       AND fmc.CONTATO = cc.CONTATO
                          WHERE oos.EMPRESA = :Empresa
                            AND oos.REVENDA = :Revenda
                            AND oos.NRO_OS = :NumeroOS";

            // ObterLista is used here instead of Obter because the query can return several
            // invoice rows for one order.
            return DbContext.ObterLista<ScaWhiInvoice>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
        }

        /// <summary>
        /// Returns the plate of the order's vehicle. The chassis is taken from OFI_ATENDIMENTO, and
        /// the OFI_FICHA_SEGUIMENTO record with the same chassis, company and branch is then
        /// joined. RegistrationDate is always selected as null.
        /// </summary>
        public ScaWhiGovernmentalRegistration ObterScaWhiScaWhiGovernmentalRegistration(int NumeroOS, int Empresa, int Revenda)
        {
            var query = @" SELECT ofs.PLACA LicenceNo,
                                 null RegistrationDate
                            FROM OFI_ORDEM_SERVICO oos
                           INNER JOIN OFI_ATENDIMENTO oa ON oa.EMPRESA = oos.EMPRESA 
  			     		                            AND oa.REVENDA = oos.REVENDA 
  			 		                            AND oa.CONTATO = oos.CONTATO 
                           INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ofs.CHASSI = oa.CHASSI
                                                              AND ofs.EMPRESA = oa.EMPRESA
                                                              AND ofs.REVENDA = oa.REVENDA
                           WHERE oos.EMPRESA = :Empresa
                             AND oos.REVENDA = :Revenda
                             AND oos.NRO_OS = :NumeroOS";

            return DbContext.Obter<ScaWhiGovernmentalRegistration>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
        }

        /// <summary>
        /// Describes the vehicle model and classifies its fleet type. This query takes the chassis
        /// from CAC_CONTATO directly, whereas the plate, engine and item-master queries take it
        /// from OFI_ATENDIMENTO. VEI_MODELO is matched on company and model only, not on branch.
        /// </summary>
        public ScaWhiModelSpecification ObterScaWhiScaWhiModelSpecification(int NumeroOS, int Empresa, int Revenda)
        {
            // The CASE maps TIPO_FROTA to a product label: 4, 5 and 24 give 'Truck', 7 gives
            // 'Bus', 17 gives 'Engine', and 2 and 22 give 'Car'. Any other value, null included,
            // falls to 'Other'. For example, a fleet type of 24 becomes 'Truck' and a fleet type
            // of 3 becomes 'Other'. Make is always an empty string.
            var query = @"SELECT vm.DES_MODELO ChassisModel,
	                            '' Make,
	                            CASE ofs.TIPO_FROTA
	                            WHEN 4 THEN 'Truck'
	                            WHEN 5 THEN 'Truck'
	                            WHEN 24 THEN 'Truck'
	                            WHEN 7 THEN 'Bus'
	                            WHEN 17 THEN 'Engine'
	                            WHEN 2 THEN 'Car'
	                            WHEN 22 THEN 'Car'
	                            else 'Other' end ProductType	
                           FROM CAC_CONTATO cc
                          INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                      AND oos.REVENDA = cc.REVENDA
	                                                      AND oos.CONTATO = cc.CONTATO
                          INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ofs.CHASSI = cc.CHASSI
	                                                         AND ofs.EMPRESA = cc.EMPRESA
	                                                         AND ofs.REVENDA = cc.REVENDA
                          INNER JOIN VEI_MODELO vm ON vm.EMPRESA = cc.EMPRESA
	                                              AND vm.MODELO = ofs.MODELO
                          WHERE oos.EMPRESA = :Empresa
                            AND oos.REVENDA = :Revenda
                            AND oos.NRO_OS = :NumeroOS";

            return DbContext.Obter<ScaWhiModelSpecification>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
        }

        /// <summary>
        /// Returns the engine type of the order's vehicle, found along the same OFI_ATENDIMENTO to
        /// OFI_FICHA_SEGUIMENTO path as the plate.
        /// </summary>
        public ScaWhiTechnicalSpecification ObterScaWhiScaWhiTechnicalSpecification(int NumeroOS, int Empresa, int Revenda)
        {
            // VEI_MODELO contributes no column here. Because it is an inner join, a vehicle whose
            // MODELO has no VEI_MODELO entry produces no row and therefore no EngineType.
            var query = @"SELECT ofs.EQ_MOTOR EngineType	
                           FROM  OFI_ORDEM_SERVICO oos
                          INNER JOIN OFI_ATENDIMENTO oa ON oa.EMPRESA = oos.EMPRESA 
  							                           AND oa.REVENDA = oos.REVENDA                                  
  							                           AND oa.CONTATO = oos.CONTATO
                          INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ofs.CHASSI = oa.CHASSI
                                                             AND ofs.EMPRESA = oa.EMPRESA
                                                             AND ofs.REVENDA = oa.REVENDA
                          INNER JOIN VEI_MODELO vm ON vm.EMPRESA = ofs.EMPRESA
                                                  AND vm.MODELO = ofs.MODELO
                          WHERE oos.EMPRESA = :Empresa
                            AND oos.REVENDA = :Revenda
                            AND oos.NRO_OS = :NumeroOS";

            return DbContext.Obter<ScaWhiTechnicalSpecification>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
        }

        /// <summary>
        /// Builds the item master for the order's vehicle. A header row is read here and then
        /// enriched with the plate, model and engine data from three further queries.
        /// </summary>
        public ScaWhiItemMaster ObterScaWhiItemMaster(int NumeroOS, int Empresa, int Revenda)
        {
            // ManufacturerItemID and SupplierItemID are both the last seven characters of the
            // chassis; for example, a CHASSI of 'ABCDE1234567' gives '1234567'. VINNo holds the
            // full chassis and EngineNo is always empty. The inner join on VEI_MODELO drops the
            // row when the model has no entry, as in the engine-type query.
            var query = @"SELECT oa.DTA_ENTREGA DeliveryDate,
	                            '' EngineNo,
                                RIGHT(ofs.CHASSI,7) ManufacturerItemID,
                                RIGHT(ofs.CHASSI,7) SupplierItemID,
	                            ofs.CHASSI VINNo
                           FROM OFI_ORDEM_SERVICO oos
                          INNER JOIN OFI_ATENDIMENTO oa ON oa.EMPRESA = oos.EMPRESA
  							                           AND oa.REVENDA = oos.REVENDA 
  							                           AND oa.CONTATO = oos.CONTATO 
                          INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON ofs.CHASSI = oa.CHASSI
                                                             AND ofs.EMPRESA = oa.EMPRESA
                                                             AND ofs.REVENDA = oa.REVENDA
                          INNER JOIN VEI_MODELO vm ON vm.EMPRESA = ofs.EMPRESA
                                                  AND vm.MODELO = ofs.MODELO
                          WHERE oos.EMPRESA = :Empresa
                            AND oos.REVENDA = :Revenda
                            AND oos.NRO_OS = :NumeroOS";

            // Only the inner header object is read from SQL. The outer ScaWhiItemMaster is created
            // after the sub-queries.
            var result = DbContext.Obter<ScaWhiItemMasterHeader>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
            // The three sub-queries run only when a header row exists, since their results are
            // stored on it. Each one repeats the lookup from the order keys rather than reusing
            // the chassis already read.
            if (result != null) 
            {
                result.GovernmentalRegistration = ObterScaWhiScaWhiGovernmentalRegistration(NumeroOS, Empresa, Revenda);
                result.ModelSpecification = ObterScaWhiScaWhiModelSpecification(NumeroOS, Empresa, Revenda);
                result.TechnicalSpecification = ObterScaWhiScaWhiTechnicalSpecification(NumeroOS, Empresa, Revenda);
            }
            // The wrapper is created unconditionally, so callers always get a non-null
            // ScaWhiItemMaster whose ItemMasterHeader may be null.
            var scaWhiItemMaster = new ScaWhiItemMaster();
            scaWhiItemMaster.ItemMasterHeader = result;
            return scaWhiItemMaster;
        }

        /// <summary>
        /// Builds the customer party of the order from FAT_CLIENTE. The row is read as a raw
        /// dictionary and copied field by field into ScaWhiPartyMaster, ScaWhiLocation and
        /// ScaWhiPartyID.
        /// </summary>
        public ScaWhiPartyMaster ObterScaWhiPartyMaster(int NumeroOS, int Empresa, int Revenda)
        {
            // The postal code depends on ENDERECO_MALA: 1 selects CEP_ENTREGA, 2 selects
            // CEP_COBRANCA, and any other value yields null. In that last case the FAT_CEP left
            // join finds nothing, so CITYNAME and POSTALCODE are null. ADDRESS always comes from
            // LOGRADOURO_ENTREGA whatever the code, and PARTYMASTERTYPE is the constant 0.
            var query = @$"SELECT fc.NOME NAME,
	                            0 PARTYMASTERTYPE,
                                fc.CLIENTE ID,
                                fc.LOGRADOURO_ENTREGA ADDRESS,
	                            cep.cidade CITYNAME,
	                            fc.NOME_PAIS COUNTRYCODE,
	                            cep.CEP POSTALCODE
                           FROM CAC_CONTATO cc
                          INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                      AND oos.REVENDA = cc.REVENDA
	                                                      AND oos.CONTATO = cc.CONTATO
                          INNER JOIN FAT_CLIENTE fc ON fc.CLIENTE = cc.CLIENTE
                           LEFT JOIN FAT_CEP cep ON cep.CEP = (case fc.ENDERECO_MALA when 1 then fc.CEP_ENTREGA
		                                                       when 2 then fc.CEP_COBRANCA end)
                          WHERE oos.EMPRESA = :Empresa
                            AND oos.REVENDA = :Revenda
                            AND oos.NRO_OS = :NumeroOS";

            // The upper-case aliases in the query are the keys looked up below. Renaming an alias
            // means changing the matching result[...] lookup as well.
            var result = DbContext.ToDictionary(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });

            // Each value passes through ?? "" and Convert.ToString, so a null column becomes an
            // empty string and numbers become text. For example, PARTYMASTERTYPE 0 becomes "0",
            // and a numeric CLIENTE becomes its digits as a string.
            var scaWhiPartyMaster = new ScaWhiPartyMaster()
            {
                Name = Convert.ToString(result["NAME"] ?? ""),
                PartyMasterType = Convert.ToString(result["PARTYMASTERTYPE"] ?? ""),
                Location = new ScaWhiLocation()
                {
                    Address = Convert.ToString(result["ADDRESS"] ?? ""),
                    CityName = Convert.ToString(result["CITYNAME"] ?? ""),
                    CountryCode = Convert.ToString(result["COUNTRYCODE"] ?? ""),
                    PostalCode = Convert.ToString(result["POSTALCODE"] ?? ""),
                },
                PartyID = new ScaWhiPartyID()
                {
                    ID = Convert.ToString(result["ID"] ?? "")
                }
            };

            return scaWhiPartyMaster;
        }

        /// <summary>
        /// Builds the order header. When the header query yields a result, the facility, invoices,
        /// item master and party master are attached; when it yields null, the method returns null
        /// and no child builder runs.
        /// </summary>
        public ScaWhiMaintenanceOrderHeader ObterMaintenanceOrderHeader(int NumeroOS, int Empresa, int Revenda)
        {
            // MaintenanceOrderStatus comes from SITUACAO_OS: 0 or 1 give 'Open', 9 gives 'Closed'
            // and 7 gives 'Cancelled'. Any other value has no ELSE branch and is null.
            // HourRecording and MeterRecording both carry KILOMETRAGEM, and DMSMaintenanceOrderID
            // and DocumentID both carry NRO_OS. IxranoAssistanceCase is null when
            // SCA_ORDEM_SERVICO_DETALHE has no row for that company, branch, contact and order
            // number, since that join is a LEFT JOIN.
            var query = @"SELECT oa.DTA_ENTRADA_VEICULO ArrivalDate,
	                               oa.DTA_TERMINO CompletionDate,
	                               cc.DTA_CONTATO CreationDate,
	                               cc.NRO_OS DMSMaintenanceOrderID,
	                               '' DMSUniqueExtensionField,
	                               cc.NRO_OS DocumentID,
	                               '' FreeTextDescription,
	                               oa.KILOMETRAGEM HourRecording,
	                               '' HourRecordingUnit,
	                               CASE when oos.SITUACAO_OS in (0,1) then 'Open'
		                                when oos.SITUACAO_OS = 9 then 'Closed'
		                                when oos.SITUACAO_OS = 7 then 'Cancelled' end MaintenanceOrderStatus,
	                               oa.KILOMETRAGEM MeterRecording,
	                               '' MeterRecordingUnit,
	                               '' ParentMaintananceOrderNo,
	                               sosd.IXRANO_ASSISTANCE IxranoAssistanceCase,
	                               'DMSBeltaro_BR_DB_Site' SendingSystem
                              FROM CAC_CONTATO cc
                             INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                          AND oos.REVENDA = cc.REVENDA
	                                                          AND oos.CONTATO = cc.CONTATO
                              INNER JOIN OFI_ATENDIMENTO oa ON oa.EMPRESA = cc.EMPRESA
	                                                       AND oa.REVENDA = cc.REVENDA
	                                                       AND oa.CONTATO = cc.CONTATO
                               LEFT JOIN SCA_ORDEM_SERVICO_DETALHE sosd ON sosd.EMPRESA = oa.EMPRESA
	                                                                   AND sosd.REVENDA = oa.REVENDA
	                                                                   AND sosd.CONTATO = oos.CONTATO
	                                                                   AND sosd.NRO_OS = oos.NRO_OS     
                              WHERE oos.EMPRESA = :Empresa
                                AND oos.REVENDA = :Revenda
                                AND oos.NRO_OS = :NumeroOS";

            var result = DbContext.Obter<ScaWhiMaintenanceOrderHeader>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });
            // Each child builder re-queries from NumeroOS, Empresa and Revenda, and
            // ObterScaWhiItemMaster runs three more queries of its own. A found header therefore
            // costs eight queries in all.
            if (result != null)
            {
                result.Facility = ObterScaWhiFacility(NumeroOS, Empresa, Revenda);
                result.Invoices = ObterScaWhiInvoices(NumeroOS, Empresa, Revenda);
                result.ItemMaster = ObterScaWhiItemMaster(NumeroOS, Empresa, Revenda);
                result.PartyMaster = ObterScaWhiPartyMaster(NumeroOS, Empresa, Revenda);
            }
            return result;
        }

        /// <summary>
        /// Reads the claim details for one warranty id. Its parameters come in the order Empresa,
        /// Revenda, Garantia, unlike the order-level methods, which take NumeroOS first.
        /// </summary>
        public ScaWhiWarrantyInfo ObterScaWhiWarrantyInfo(int Empresa, int Revenda, int Garantia)
        {
            // When REConSIDERACAO is 'S' in either letter case, ClaimFactoryNumber takes
            // NRO_RR_ORIGEM and ClaimFactoryReconsiderationNumber takes NRO_RR; otherwise
            // ClaimFactoryNumber is NRO_RR and the reconsideration number is null. The tag
            // subquery keeps the highest ID_SITUACAO_RR per claim, so with updates 3 and 8 the
            // status of 8 is used. WarrantyIsApproved is 'true' only when that status has code
            // 'AT'. Because of the inner joins, a claim with no status update or no matching type
            // row returns nothing.
            var query = @"SELECT DISTINCT sdg.ID_GARANTIA,
	                            CASE upper(sdg.REConSIDERACAO)
	                            WHEN 'S' THEN sdg.NRO_RR_ORIGEM ELSE sdg.NRO_RR END ClaimFactoryNumber,
	                            CASE upper(sdg.REConSIDERACAO)
	                            WHEN 'S' THEN sdg.NRO_RR ELSE NULL END ClaimFactoryReconsiderationNumber,
	                            scf.COD_FALHA FailureNo,
	                            case
		                            scsr.COD_SITUACAO_RR 
                                               when 'AT' then 'true'
		                            else 'false'
	                            end WarrantyIsApproved
                           FROM SCA_DADOS_GARANTIA sdg
                           INNER JOIN (select sdga.ID_GARANTIA,
		                           max(sdga.ID_SITUACAO_RR) ID_SITUACAO_RR
	                               from SCA_DADOS_GARANTIA_ATUALIZACAO sdga
	                              group by sdga.ID_GARANTIA) tag ON tag.ID_GARANTIA = sdg.ID_GARANTIA
                           LEFT JOIN SCA_DADOS_GARANTIA_RECLAMACAO sdgr ON sdgr.ID_GARANTIA = sdg.ID_GARANTIA
                           LEFT JOIN SCA_DADOS_GARANTIA_RECLAMACAO2 sdgr2 ON sdgr2.ID_GARANTIA = sdg.ID_GARANTIA
                           LEFT JOIN SCA_DADOS_GARANTIA_PRODUTOS sdgp ON sdgp.ID_GARANTIA = sdg.ID_GARANTIA
                          INNER JOIN SCA_CAD_SITUACAO_RR scsr ON scsr.ID_SITUACAO_RR = tag.ID_SITUACAO_RR
                          INNER JOIN SCA_CAD_TIPO_GARANTIA sctg ON sctg.ID_TIPO_GARANTIA = sdg.ID_TIPO_GARANTIA
                           LEFT JOIN SCA_CAD_FALHAS scf ON scf.ID_FALHA = sdgr2.ID_FALHA
                          WHERE sdg.EMPRESA = :Empresa
                            AND sdg.REVENDA = :Revenda
	                        AND sdg.ID_GARANTIA = :Garantia";

            return DbContext.Obter<ScaWhiWarrantyInfo>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Garantia = Garantia
            });
        }

        /// <summary>
        /// Builds one failure container per warranty claim recorded for the order's job
        /// (Solicitacao), in ascending claim id order. Each container holds the details from
        /// ObterScaWhiWarrantyInfo.
        /// </summary>
        public ScaWhiFailureContainers ObterScaWhiFailureContainers(int NumeroOS, int Solicitacao, int Empresa, int Revenda)
        {
            // The list starts empty, so a job with no warranty claims yields a container set whose
            // FailureContainer list is empty rather than null.
            var scaWhiWarrantyInfoList = new List<ScaWhiFailureContainer>();

            // Returns each warranty id once, even when the claim has several products on the
            // same job, so each claim produces a single failure container.
            var query = @"SELECT DISTINCT sdg.ID_GARANTIA IdGarantia
                          FROM SCA_DADOS_GARANTIA sdg
                         INNER JOIN SCA_DADOS_GARANTIA_PRODUTOS sdgp ON sdgp.EMPRESA = sdg.EMPRESA
	                                                                AND sdgp.ID_GARANTIA = sdg.ID_GARANTIA
                         WHERE sdg.EMPRESA = :Empresa
	                       AND sdg.REVENDA = :Revenda
	                       AND sdg.NRO_OS = :NumeroOS
	                       AND sdgp.NRO_SOLICITACAO = :Solicitacao
                         ORDER BY sdg.ID_GARANTIA asc";

            // The query selects a single column, so the result is read as a plain list of int
            // claim ids.
            var result = DbContext.ObterListaScalar<int>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS,
                Solicitacao = Solicitacao
            });

            if (result.Count > 0)
            {
                scaWhiWarrantyInfoList = new List<ScaWhiFailureContainer>();
                foreach (var item in result)
                {
                    // Each claim id costs one extra query. The id is passed as the Garantia
                    // argument, after Empresa and Revenda.
                    scaWhiWarrantyInfoList.Add(new ScaWhiFailureContainer() { WarrantyInfo = ObterScaWhiWarrantyInfo(Empresa, Revenda, item) });
                }
            }

            var scaWhiFailureContainers = new ScaWhiFailureContainers()
            {
                FailureContainer = scaWhiWarrantyInfoList
            };
            return scaWhiFailureContainers;
        }

        /// <summary>
        /// Finds the invoices on which a given part of the order was billed. The part is matched by
        /// its public code, ItemEstoquePub, against PEC_ITEM_ESTOQUE.ITEM_ESTOQUE_PUB.
        /// </summary>
        public List<ScaWhInvoiceSplitter> ObterScaWhInvoiceSplitter(int NumeroOS, int Empresa, int Revenda, string ItemEstoquePub)
        {
            // Invoices are reached through the order's contact and must contain a
            // FAT_MOVIMENTO_ITEM line for the same ITEM_ESTOQUE as a part on the order.
            // InvoiceSplitPercentage is the constant 100 on every returned row, so two matching
            // rows give two entries of 100 each. Rows come back in FAT_MOVIMENTO_ITEM CONTADOR
            // order.
            var query = $@"SELECT fmc.NUMERO_NOTA_FISCAL InvoiceNo,
	                            100 InvoiceSplitPercentage
                           FROM CAC_CONTATO cc
                          INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                      AND oos.REVENDA = cc.REVENDA
	                                                      AND oos.CONTATO = cc.CONTATO
                          INNER JOIN OFI_PECA_OS opo ON opo.EMPRESA = oos.EMPRESA
	                                                AND opo.REVENDA = oos.REVENDA
	                                                AND opo.NRO_OS = oos.NRO_OS
                          INNER JOIN PEC_ITEM_ESTOQUE pie ON pie.EMPRESA = oos.EMPRESA
	                                                     AND pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE
                          INNER JOIN FAT_MOVIMENTO_CAPA fmc ON fmc.EMPRESA = cc.EMPRESA
	                                                       AND fmc.REVENDA = cc.REVENDA
	                                                       AND fmc.CONTATO = cc.CONTATO
                          INNER JOIN FAT_MOVIMENTO_ITEM fmi ON fmi.EMPRESA = fmc.EMPRESA
	                                                       AND fmi.REVENDA = fmc.REVENDA
	                                                       AND fmi.NUMERO_NOTA_FISCAL = fmc.NUMERO_NOTA_FISCAL
	                                                       AND fmi.SERIE_NOTA_FISCAL = fmc.SERIE_NOTA_FISCAL
	                                                       AND fmi.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO
	                                                       AND fmi.ITEM_ESTOQUE = opo.ITEM_ESTOQUE
                          WHERE oos.EMPRESA = :Empresa
	                        AND oos.REVENDA = :Revenda
	                        AND oos.NRO_OS = :NumeroOS
	                        AND pie.ITEM_ESTOQUE_PUB = :ItemEstoquePub
                          ORDER BY fmi.ConTADOR asc";

            return DbContext.ObterLista<ScaWhInvoiceSplitter>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS,
                ItemEstoquePub = ItemEstoquePub
            });
        }

        /// <summary>
        /// Produces the lines of one job. Labour lines from OFI_SERVICO_OS come first, then part
        /// lines from OFI_PECA_OS, each group in its own NRO_LANCAMENTO order, so labour always
        /// precedes parts in the returned list.
        /// </summary>
        public List<ScaWhiMaintenanceOrderLine> ObterScaWhiMaintenanceOrderLine(int NumeroOS, int Solicitacao, int Empresa, int Revenda)
        {
            // Both loops append to this list. It is returned empty when the job has neither
            // services nor parts.
            var result = new List<ScaWhiMaintenanceOrderLine>();

            // Each row is one service on the job. QUANTITYACTUAL and QUANTITYSTANDARD both come
            // from OFI_SERVICO.UNIDADE_TEMPO, while QUANTITYINVOICED is the quantity on the order.
            // LABOURTYPE is always 'MULTI' and QUANTITYUNIT is always 'Hours'.
            // DMSMAINTENANCEORDERLINEID concatenates group and service code, so group '12' with
            // service '340' gives '12340'. ISWARRANTY is 'true' when a warranty product row of the
            // same order has ITEM equal to the service code. With no such row, max() over nothing
            // is null, which gives 'false'.
            var queryServico = @$"SELECT om.DES_MAODEOBRA FREETEXTDESCRIPTION,
                                        oso.SERVICO ID,
                                        oso.DESCRICAO IDDESCRIPTION,
                                        'MULTI' LABOURTYPE,
                                        os2.UNIDADE_TEMPO QUANTITYACTUAL,
                                        oso.QUANTIDADE QUANTITYINVOICED,
                                        os2.UNIDADE_TEMPO QUANTITYSTANDARD,
                                        'Hours' QUANTITYUNIT,
                                        '' CODE,
                                        '' DESCRIPTION,
                                        '' QUANTITY,
                                        '' DESCRIPTION1,
                                        '' DESCRIPTION2,
                                        '' QUANTITY,
                                        '' SUPPLIER,
                                        '' SUPPLIERNAME,
                                        '' COMPLETIONDATETIME,
                                        '' CONTRACTTYPECODE,
                                        '' CONTRACTTYPEDESCRIPTION,
                                        '' CONTRACTTYPESUBCODE,
                                        'false' ISRAMASCONTRACT,
                                        ConCAT(pg.GRUPO, oso.SERVICO) DMSMAINTENANCEORDERLINEID,
                                        '' DESCRIPTION,
                                        case
	                                        when (
	                                        select
		                                        max(sdgp.ITEM)
	                                        from
		                                        SCA_DADOS_GARANTIA sdg
	                                        JOIN SCA_DADOS_GARANTIA_PRODUTOS sdgp 
                                                        on
		                                        sdgp.ID_GARANTIA = sdg.ID_GARANTIA
	                                        WHERE
		                                        sdg.EMPRESA = oos.EMPRESA
		                                        AND sdg.REVENDA = oos.REVENDA
		                                        AND sdg.NRO_OS = oos.NRO_OS
		                                        AND sdgp.ITEM = oso.SERVICO)
	                                        is null then 'false'
	                                        else 'true'end ISWARRANTY,
                                        pg.GRUPO 'LINENO',
                                        '' PACKAGENO,
                                        '' PACKAGETYPECODE,
                                        '' PAYERTYPECODE,
                                        '' PAYERTYPEDESCRIPTION,
                                        '' SEQUENCENO
                                   FROM CAC_CONTATO cc
                                  INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
                                                                  AND oos.REVENDA = cc.REVENDA
                                                                  AND oos.CONTATO = cc.CONTATO
                                  INNER JOIN OFI_SOLICITACAO os ON os.EMPRESA = cc.EMPRESA
                                                               AND os.REVENDA = cc.REVENDA
                                                               AND os.CONTATO = cc.CONTATO
                                  INNER JOIN OFI_SERVICO_OS oso ON oso.EMPRESA = oos.EMPRESA
                                                               AND oso.REVENDA = oos.REVENDA
                                                               AND oso.NRO_OS = oos.NRO_OS
                                                               AND oso.NRO_SOLICITACAO = os.NRO_SOLICITACAO 
                                   LEFT JOIN OFI_SERVICO os2 ON os2.EMPRESA = oso.EMPRESA
                                                            AND os2.SERVICO = oso.SERVICO
                                   LEFT JOIN OFI_MAODEOBRA om ON om.EMPRESA = os2.EMPRESA
                                                             AND om.MAODEOBRA = os2.MAODEOBRA
                                   LEFT JOIN SCA_SERVICO_ESPECIFICACAO sse ON sse.EMPRESA = oso.EMPRESA
                                                                          AND sse.SERVICO = oso.SERVICO
                                   LEFT JOIN PEC_GRUPO pg ON pg.EMPRESA = sse.EMPRESA
                                                         AND pg.MARCA = sse.MARCA
                                                         AND pg.GRUPO = sse.GRUPO_ITEM                                   
                                  WHERE oos.EMPRESA = :Empresa
                                    AND oos.REVENDA = :Revenda
                                    AND oos.NRO_OS = :NumeroOS
                                    AND os.NRO_SOLICITACAO = :Solicitacao
                                  ORDER BY oso.NRO_LANCAMENTO asc";

            // ToListDictionary yields each row as a dictionary keyed by the aliases above, so each
            // item[...] lookup below must name one of those aliases.
            foreach (var item in DbContext.ToListDictionary(queryServico, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS,
                Solicitacao = Solicitacao
            }))
            {
                // Labour lines fill only LabourActual and get an empty, non-null InvoiceSplitter
                // list. Part lines below fill InventoryActual and query their invoices instead.
                result.Add(new ScaWhiMaintenanceOrderLine()
                {
                    ActualRecources = new ScaWhiActualRecources()
                    {
                        LabourActual = new ScaWhiLabourActual()
                        {
                            FreetextDescription = Convert.ToString(item["FREETEXTDESCRIPTION"] ?? ""),
                            ID = Convert.ToString(item["ID"] ?? ""),
                            IDDescription = Convert.ToString(item["IDDESCRIPTION"] ?? ""),
                            LabourType = Convert.ToString(item["LABOURTYPE"] ?? ""),
                            QuantityActual = Convert.ToString(item["QUANTITYACTUAL"] ?? ""),
                            QuantityInvoiced = Convert.ToString(item["QUANTITYINVOICED"] ?? ""),
                            QuantityStandard = Convert.ToString(item["QUANTITYSTANDARD"] ?? ""),
                            QuantityUnit = Convert.ToString(item["QUANTITYUNIT"] ?? "")
                        }
                    },
                    Contract = new ScaWhiContract()
                    {
                        ContractTypeCode = Convert.ToString(item["CONTRACTTYPECODE"] ?? ""),
                        ContractTypeDescription = Convert.ToString(item["CONTRACTTYPEDESCRIPTION"] ?? ""),
                        ContractTypeSubCode = Convert.ToString(item["CONTRACTTYPESUBCODE"] ?? ""),
                        IsRamasContract = Convert.ToString(item["ISRAMASCONTRACT"] ?? "")
                    },
                    InvoiceReferences = new ScaWhInvoiceReferences() {
                        InvoiceSplitter = new List<ScaWhInvoiceSplitter>()
                    },
                    Package = new ScaWhiPackage()
                    {
                        Description = Convert.ToString(item["DESCRIPTION"] ?? ""),
                        PackageNo = Convert.ToString(item["PACKAGENO"] ?? ""),
                        PackageTypeCode = Convert.ToString(item["PACKAGETYPECODE"] ?? "")
                    },
                    CompletionDateTime = Convert.ToString(item["COMPLETIONDATETIME"] ?? ""),
                    DMSMaintenanceOrderLineID = Convert.ToString(item["DMSMAINTENANCEORDERLINEID"] ?? ""),
                    Description = Convert.ToString(item["DESCRIPTION"] ?? ""),
                    IsWarranty = Convert.ToString(item["ISWARRANTY"] ?? ""),
                    LineNo = Convert.ToString(item["LINENO"] ?? ""),
                    PayerTypeCode = Convert.ToString(item["PAYERTYPECODE"] ?? ""),
                    PayerTypeDescription = Convert.ToString(item["PAYERTYPEDESCRIPTION"] ?? ""),
                    SequenceNo = Convert.ToString(item["SEQUENCENO"] ?? "")
                });
            }

            // Each row is one part used on the job. ISUSEDPART is 'true' only when ITEM_RECon is
            // 'S', and PARTTYPE is 'SC' when MARCA is 'SCA' and 'LC' otherwise, null included. ID
            // is the part's ITEM_ESTOQUE_PUB, which the loop passes to ObterScaWhInvoiceSplitter.
            // Supplier data comes from left joins, so a part with no PEC_ITEM_FORNECEDOR row still
            // appears with empty supplier fields, while a part with several supplier rows appears
            // once per supplier. ISWARRANTY follows the same rule as for services, compared
            // against ITEM_ESTOQUE.
            var queryPeca = @"SELECT pie.DES_ITEM_ESTOQUE DESCRIPTION,
	                                 pie.ITEM_ESTOQUE_PUB ID,
	                                 case
		                                 pie.ITEM_RECon 
                                 when 'S' then 'true'
		                                 else 'false'
	                                 end ISUSEDPART,
	                                 case
		                                 pie.MARCA 
                                 when 'SCA' then 'SC'
		                                 else 'LC'
	                                 end PARTTYPE,
	                                 pif.FORNECEDOR SUPPLIERID,
	                                 fc.NOME SUPPLIERNAME,
	                                 opo.QUANTIDADE QUANTITY,
	                                 0 'ROLE',
	                                 '' CODE,
	                                 '' DESCRIPTION,
	                                 '' QUANTITY,
	                                 '' DESCRIPTION1,
	                                 '' DESCRIPTION2,
	                                 '' QUANTITY,
	                                 '' SUPPLIER,
	                                 '' SUPPLIERNAME,
	                                 '' COMPLETIONDATETIME,
	                                 '' CONTRACTTYPECODE,
	                                 '' CONTRACTTYPEDESCRIPTION,
	                                 '' CONTRACTTYPESUBCODE,
	                                 'false' ISRAMASCONTRACT,
	                                 ConCAT(pie.GRUPO, pie.ITEM_ESTOQUE) DMSMAINTENANCEORDERLINEID,
	                                 '' DESCRIPTION,
	                                 case
		                                 when (
		                                 select
			                                 max(sdgp.ITEM)
		                                 from
			                                 SCA_DADOS_GARANTIA sdg
		                                 JOIN SCA_DADOS_GARANTIA_PRODUTOS sdgp on
			                                 sdgp.ID_GARANTIA = sdg.ID_GARANTIA
		                                 WHERE
			                                 sdg.EMPRESA = oos.EMPRESA
			                                 AND sdg.REVENDA = oos.REVENDA
			                                 AND sdg.NRO_OS = oos.NRO_OS
			                                 AND sdgp.ITEM = opo.ITEM_ESTOQUE)
		                                 is null then 'false'
		                                 else 'true'
	                                 end ISWARRANTY,
	                                 pg.GRUPO 'LINENO',
	                                 '' PACKAGENO,
	                                 '' PACKAGETYPECODE,
	                                 '' PAYERTYPECODE,
	                                 '' PAYERTYPEDESCRIPTION,
	                                 '' SEQUENCENO
                                FROM CAC_CONTATO cc
                               INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                           AND oos.REVENDA = cc.REVENDA
	                                                           AND oos.CONTATO = cc.CONTATO
                               INNER JOIN OFI_SOLICITACAO os ON os.EMPRESA = cc.EMPRESA
	                                                        AND os.REVENDA = cc.REVENDA
	                                                        AND os.CONTATO = cc.CONTATO
                               INNER JOIN OFI_PECA_OS opo ON opo.EMPRESA = oos.EMPRESA
	                                                     AND opo.REVENDA = oos.REVENDA
	                                                     AND opo.NRO_OS = oos.NRO_OS
                                                         AND opo.NRO_SOLICITACAO = os.NRO_SOLICITACAO 
                               INNER JOIN PEC_ITEM_ESTOQUE pie ON pie.EMPRESA = oos.EMPRESA
	                                                          AND pie.ITEM_ESTOQUE = opo.ITEM_ESTOQUE
                                LEFT JOIN PEC_GRUPO pg ON pg.EMPRESA = pie.EMPRESA
	                                                  AND pg.MARCA = pie.MARCA
	                                                  AND pg.GRUPO = pie.GRUPO
                               LEFT JOIN PEC_ITEM_FORNECEDOR pif ON pif.EMPRESA = pie.EMPRESA
	                                                            AND pif.ITEM_ESTOQUE = pie.ITEM_ESTOQUE
                               LEFT JOIN FAT_CLIENTE fc ON fc.CLIENTE = pif.FORNECEDOR                                 
                              WHERE oos.EMPRESA = :Empresa
                                AND oos.REVENDA = :Revenda
                                AND oos.NRO_OS = :NumeroOS
                                AND os.NRO_SOLICITACAO = :Solicitacao
                              ORDER BY opo.NRO_LANCAMENTO asc";

            // Peça
            foreach (var item in DbContext.ToListDictionary(queryPeca, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS,
                Solicitacao = Solicitacao
            }))
            {
                // Each part line runs its own ObterScaWhInvoiceSplitter query keyed by the row's
                // ID, so a job with twenty parts costs twenty extra queries.
                result.Add(new ScaWhiMaintenanceOrderLine()
                {
                    ActualRecources = new ScaWhiActualRecources()
                    {
                        InventoryActual = new ScaWhiInventoryActual()
                        {
                            Description = Convert.ToString(item["DESCRIPTION"] ?? ""),
                            ID = Convert.ToString(item["ID"] ?? ""),
                            IsUsedPart = Convert.ToString(item["ISUSEDPART"] ?? ""),
                            PartType = Convert.ToString(item["PARTTYPE"] ?? ""),
                            SupplierID = Convert.ToString(item["SUPPLIERID"] ?? ""),
                            SupplierName = Convert.ToString(item["SUPPLIERNAME"] ?? ""),
                            Quantity = Convert.ToString(item["QUANTITY"] ?? ""),
                            Role = Convert.ToString(item["ROLE"] ?? ""),
                        }
                    },
                    Contract = new ScaWhiContract()
                    {
                        ContractTypeCode = Convert.ToString(item["CONTRACTTYPECODE"] ?? ""),
                        ContractTypeDescription = Convert.ToString(item["CONTRACTTYPEDESCRIPTION"] ?? ""),
                        ContractTypeSubCode = Convert.ToString(item["CONTRACTTYPESUBCODE"] ?? ""),
                        IsRamasContract = Convert.ToString(item["ISRAMASCONTRACT"] ?? "")
                    },
                    InvoiceReferences = new ScaWhInvoiceReferences()
                    {
                        InvoiceSplitter = ObterScaWhInvoiceSplitter(NumeroOS, Empresa, Revenda, Convert.ToString(item["ID"] ?? ""))
                    },
                    Package = new ScaWhiPackage()
                    {
                        Description = Convert.ToString(item["DESCRIPTION"] ?? ""),
                        PackageNo = Convert.ToString(item["PACKAGENO"] ?? ""),
                        PackageTypeCode = Convert.ToString(item["PACKAGETYPECODE"] ?? "")
                    },
                    CompletionDateTime = Convert.ToString(item["COMPLETIONDATETIME"] ?? ""),
                    DMSMaintenanceOrderLineID = Convert.ToString(item["DMSMAINTENANCEORDERLINEID"] ?? ""),
                    Description = Convert.ToString(item["DESCRIPTION"] ?? ""),
                    IsWarranty = Convert.ToString(item["ISWARRANTY"] ?? ""),
                    LineNo = Convert.ToString(item["LINENO"] ?? ""),
                    PayerTypeCode = Convert.ToString(item["PAYERTYPECODE"] ?? ""),
                    PayerTypeDescription = Convert.ToString(item["PAYERTYPEDESCRIPTION"] ?? ""),
                    SequenceNo = Convert.ToString(item["SEQUENCENO"] ?? "")
                });
            }

            // The combined list keeps the labour lines ahead of the part lines, in the order they
            // were appended.
            return result;
        }

        /// <summary>
        /// Wraps the job's lines in the ScaWhiMaintenanceOrderLines container and runs no query of
        /// its own.
        /// </summary>
        public ScaWhiMaintenanceOrderLines ObterScaWhiMaintenanceOrderLines(int NumeroOS, int Solicitacao, int Empresa, int Revenda)
        {
            var result = new ScaWhiMaintenanceOrderLines() 
            {
                MaintenanceOrderLine = ObterScaWhiMaintenanceOrderLine(NumeroOS, Solicitacao, Empresa, Revenda)
            };
            return result;
        }

        /// <summary>
        /// Lists every job (OFI_SOLICITACAO row) reached from the order's contact and fills each
        /// one with its failure containers and lines. This is the entry point for the job half of
        /// the payload.
        /// </summary>
        public ScaWhiMaintenanceOrderJobs ObterMaintenanceOrderJobs(int NumeroOS, int Empresa, int Revenda)
        {
            // Jobs are joined on the contact's Empresa, Revenda and CONTATO.
            // DMSMaintenanceOrderJobID joins the order and job numbers with an underscore, so
            // order 5012 with job 3 gives '5012_3'. The OFI_TIPO_SERVICO join is inner, so a job
            // whose TIPO_SERVICO has no row there is left out. A missing category only leaves
            // JobTypeDescription and MainGroupBTICode null. BTICodeDescription and SubGroupBTICode
            // are always empty.
            var query = @"SELECT '' BTICodeDescription,
	                               concat(cc.NRO_OS, '_', os.NRO_SOLICITACAO ) DMSMaintenanceOrderJobID,
	                               os.DES_SOLICITACAO Description,
	                               os.NRO_SOLICITACAO JobNo,
	                               ots.DES_TIPO_SERVICO JobType,
	                               ocs.DES_CATEGORIA JobTypeDescription,
	                               ocs.CATEGORIA_SERVICO MainGroupBTICode,
	                               '' SubGroupBTICode
                              FROM CAC_CONTATO cc
                             INNER JOIN OFI_ORDEM_SERVICO oos ON oos.EMPRESA = cc.EMPRESA
	                                                          AND oos.REVENDA = cc.REVENDA
	                                                          AND oos.CONTATO = cc.CONTATO
                             INNER JOIN OFI_SOLICITACAO os ON os.EMPRESA = cc.EMPRESA
	                                                      AND os.REVENDA = cc.REVENDA
	                                                      AND os.CONTATO = cc.CONTATO                             
                             INNER JOIN OFI_TIPO_SERVICO ots ON ots.EMPRESA = os.EMPRESA
	                                                        AND ots.REVENDA = os.REVENDA
	                                                        AND ots.TIPO_SERVICO = os.TIPO_SERVICO
                              LEFT JOIN OFI_CATEGORIA_SERVICO ocs ON ocs.EMPRESA = os.EMPRESA
	                                                             AND ocs.CATEGORIA_SERVICO = os.CATEGORIA_SERVICO
                             WHERE oos.EMPRESA = :Empresa
	                           AND oos.REVENDA = :Revenda
	                           AND oos.NRO_OS = :NumeroOS";

            var result = DbContext.ObterLista<ScaWhiMaintenanceOrderJob>(query, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                NumeroOS = NumeroOS
            });

            // JobNo holds the job's NRO_SOLICITACAO and is passed as the Solicitacao argument,
            // which limits both the warranty claims and the lines to that job.
            foreach (var item in result)
            {
                // Per job this adds one claim-id query plus one query per claim. The lines call on
                // the next line adds two more queries plus one per part.
                item.FailureContainers = ObterScaWhiFailureContainers(NumeroOS, item.JobNo, Empresa, Revenda);
                item.MaintenanceOrderLines = ObterScaWhiMaintenanceOrderLines(NumeroOS, item.JobNo, Empresa, Revenda);
            }

            var scaWhiMaintenanceOrderJobs = new ScaWhiMaintenanceOrderJobs() {
                MaintenanceOrderJob = result
            };
            return scaWhiMaintenanceOrderJobs;
        }
    }
}
