/*
 * Assembles, in one SQL statement, the fields of a single warranty claim from SCA_DADOS_GARANTIA,
 * selected by ID_GARANTIA, and renames each column to the English field name of
 * ScaDadosGarantiaEdiBdResult. SelecionarDados first picks the substring syntax that suits the
 * connected database and interpolates it into the query text. It then runs the query once through
 * the inherited DbContext, with the request as its parameter object.
 */
#region using Diversos

using MelveLin.Utils;
using MelveLin.Utils.Attributes;
using MelveLin.Geral;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;

#endregion

namespace MelveLin.Fabrica.Scania.Modulos
{
    /// <summary>
    /// No constructor is declared, so instances come only from the implicit parameterless one,
    /// which chains to BaseModulo's parameterless constructor; unlike the other module, there is no
    /// way to pass in an IMelveLinDbContext.
    /// </summary>
    public class ScaDadosGarantiaEdiModulo : BaseModulo
    {
        #region Métodos

        /// <summary>
        /// SELECT QUE RETORNA OS DADOS PARA CARREGAR O EDI
        /// </summary>
        public ScaDadosGarantiaEdiBdResult SelecionarDados(ScaDadosGarantiaEdiRequest registro)
        {
            // The defaults are the non-SQL Server forms: SUBSTR, and SUBSTR with a start of -7,
            // which counts from the end of the text and yields the last seven characters of the
            // chassis.
            string funcSubstrHow = "SUBSTR";
            string subtrChassi   = $"{funcSubstrHow}(OA.CHASSI, -7)";

            // SQL Server's SUBSTRING takes the same (text, start, length) arguments used below for
            // NRO_RR, but there a negative start does not count from the end, so the last seven
            // chassis characters are taken with RIGHT instead; for example, 'XYZ9876543' gives
            // '9876543' under either branch.
            if (DbContext.IsSqlServer())
            {
                funcSubstrHow  = "SUBSTRING";
                subtrChassi    = "RIGHT(OA.CHASSI, 7)";
            }

            // Only the two dialect fragments chosen above are interpolated; the request's value
            // reaches the query solely through the :IdGarantia placeholder. NRO_RR is split by
            // position: for '12340056789', characters 1–4 give ClaimYear '1234' and characters
            // 5–11 give ClaimNumber '0056789'. ProductType maps MODELO_SERVICO TRUCK to 1, BUS to
            // 2, ENGINE to 3, and anything else, null included, to 4. COALESCE turns a missing
            // engine into '0', a missing export flag into 'N' and a missing assistance value into
            // 0, while the literal and null columns fill their result fields with fixed values.
            string query = $@"SELECT SDG.EMPRESA Empresa,
                                SDG.REVENDA Revenda,
                                SP.NUMERO_DN DealerCode,
                                {funcSubstrHow}(SDG.NRO_RR, 5, 7) ClaimNumber,
                                {funcSubstrHow}(SDG.NRO_RR, 1, 4) ClaimYear,
                                '1' FailureNumber,
                                SDG.NRO_RR DealerRefNumber,
                                SDG.RECONSIDERACAO ReconsiderationId,
                                null ModuleCommonVersionId,
                                null PlanCommonCode,
                                {subtrChassi} ChassiNumber,
                                COALESCE(SDGR2.MOTOR,'0') EngineNumber,
                                CASE WHEN MODELO_SERVICO = 'TRUCK' THEN 1
                                     WHEN MODELO_SERVICO = 'BUS' THEN 2
                                     WHEN MODELO_SERVICO = 'ENGINE' THEN 3
                                     ELSE 4
                                END ProductType,
                                SDG.NRO_OS WorkOrder,
                                PIE.ITEM_ESTOQUE_PUB DamageCausingPart,
                                SCF.COD_FALHA FaultCode,
                                SCGD.COD_GRUPO_DEFEITO MainGroup,
                                null SubGroup,
                                SNG.COD_NATUREZA_GARANTIA NatureCode,
                                null DeliveryCodeId,
                                COALESCE(SDGR2.EXPORTACAO,'N') ExportVehicleId,
                                null RegistrationDate,
                                SDGR2.DTA_NF InvoiceDate,
                                SDGR2.DTA_INSP_ENTREGA DeliveryDate,
                                'K' MileageId,
                                OOS.DTA_EMISSAO RepairDate,
                                OA.KILOMETRAGEM RepairMileage,
                                SDGR2.DTA_REPARO_ANT PreviousRepairDate,
                                SDGR2.KM_REPARO_ANT PreviousMileage,
                                SDGR2.KM_PICKUP PickUpMileage,
                                SDGR2.KM_GUINCHO RoadRideMileage,
                                COALESCE(SOSD.SCANIA_ASSISTANCE,0) ScaniaAssistanceCase,
                                SDGR.TESTE_CAMPO FieldTestCode,
                                SDGR.CAMPANHA CampaignCode,
                                OS.DES_SOLICITACAO ClaimReason,
                                null ModuleTypeCode,
                                null PlannedMileage
                           FROM SCA_DADOS_GARANTIA SDG
                           LEFT JOIN SCA_DADOS_GARANTIA_RECLAMACAO SDGR ON (SDGR.ID_GARANTIA = SDG.ID_GARANTIA)
                           LEFT JOIN SCA_DADOS_GARANTIA_RECLAMACAO2 SDGR2 ON (SDGR2.ID_GARANTIA = SDG.ID_GARANTIA)
                           LEFT JOIN SCA_NATUREZA_GARANTIA SNG ON (SDGR.ID_NATUREZA_GARANTIA = SNG.ID_NATUREZA_GARANTIA)
                           LEFT JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = SDG.EMPRESA
                                                      AND SP.REVENDA = SDG.REVENDA)
                           LEFT JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = SDG.EMPRESA
                                                           AND OOS.REVENDA = SDG.REVENDA
                                                           AND OOS.NRO_OS = SDG.NRO_OS)
                           LEFT JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OOS.EMPRESA
                                                        AND OA.REVENDA = OOS.REVENDA
                                                        AND OA.CONTATO = OOS.CONTATO)
                           LEFT JOIN SCA_CAD_FALHAS SCF ON (SCF.ID_FALHA = SDGR2.ID_FALHA)
                           LEFT JOIN SCA_CAD_GRUPO_DEFEITO SCGD ON (SCGD.ID_GRUPO_DEFEITO = SDGR2.ID_GRUPO_DEFEITO)
                           LEFT JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = OA.CHASSI)
                           LEFT JOIN VEI_MODELO VM ON (VM.EMPRESA = OA.EMPRESA
                                                   AND VM.MODELO = OFS.MODELO)
                           LEFT JOIN SCA_ORDEM_SERVICO_DETALHE SOSD ON (SOSD.EMPRESA = OA.EMPRESA
                                                                    AND SOSD.REVENDA = OA.REVENDA
                                                                    AND SOSD.CONTATO = OA.CONTATO
                                                                    AND SOSD.NRO_OS = OOS.NRO_OS)
                           LEFT JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OA.EMPRESA
                                                          AND PIE.ITEM_ESTOQUE = SDGR2.PECA_CAUSADORA)
                           LEFT JOIN SCA_OFI_ATENDIMENTO SOA ON (SOA.EMPRESA = OA.EMPRESA
                                                             AND SOA.REVENDA = OA.REVENDA
                                                             AND SOA.CONTATO = OA.CONTATO)
                           LEFT JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = OA.EMPRESA
                                                        AND OS.REVENDA = OA.REVENDA
                                                        AND OS.CONTATO = OA.CONTATO
                                                        AND OS.NRO_SOLICITACAO = SDG.NRO_SOLICITACAO)
                          WHERE SDG.ID_GARANTIA = :IdGarantia";

            // Every join is a LEFT JOIN, so the warranty row is returned even when related rows
            // are absent, with their columns null; a joined table holding several matches for one
            // warranty would repeat the row. Null is passed for the transaction, and the method
            // offers no way for a caller to supply one.
            return DbContext.Obter<ScaDadosGarantiaEdiBdResult>(query, registro, null);
        }

        #endregion
    }
}
