/*
 * Turns the tax groups of a deserialized processed NF-e (TNfeProc) into the program's own flat
 * models (FatIcmsModel, FatPisAliqModel, FatCofinsAliqModel) and reads the first referenced key.
 * ObtemICMSNF finds a line item's ICMS group, passes it through SerializarDeserializarXml to get a
 * concretely typed object, and then dispatches on the runtime type of its inner Item to one
 * ValidarTipoImpostoICMS builder per supported group. Each builder copies fields with
 * invariant-culture Convert calls and turns enum-style names such as "Item00" into integers
 * through the Retornar* switch helpers, which give -1 for any name they do not list.
 * RetornarISSQN, ObterPisAliqDaNF and ObterCofinsAliqDaNF follow the same pattern for ISSQN, PIS
 * and COFINS, and return an empty model when the group is of another type. The class holds no
 * state, so the methods can be called in any order.
 */
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.COFINS;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.ICMS;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.PIS;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using System;
using System.Globalization;
using System.Linq;

namespace MelveLin.Faturamento.Modulo.NFe
{
    /// <summary>
    /// No fields: every member works only on its arguments, and all members except
    /// ObterChaveNfeReferencia are static, so only that method needs an instance.
    /// </summary>
    public class FatFuncoesXmlModulo
    {

        /// <summary>
        /// Only the first NFref entry is read and any further references are ignored. An empty
        /// string comes back when NFref is null, has length zero, or its first entry's Item is
        /// null. doc, NFe, infNFe and ide must already be non-null, because they are dereferenced
        /// without checks.
        /// </summary>
        public string ObterChaveNfeReferencia(TNfeProc doc)
        {
            string chaveAcesso = string.Empty;
            if (doc.NFe.infNFe.ide.NFref != null && doc.NFe.infNFe.ide.NFref.Length > 0)
            {
                if (doc.NFe.infNFe.ide.NFref[0].Item != null)
                {
                    // The key is whatever Item.ToString() yields, so the result depends on the
                    // runtime type stored in Item.
                    chaveAcesso = doc.NFe.infNFe.ide.NFref[0].Item.ToString();
                }
            }
            return chaveAcesso;
        }

        /// <summary>
        /// Maps the text name of a CST value to its number by exact, case-sensitive match, for
        /// example "Item10" → 10 and "Item102" → 102. Any other string, including null, matches no
        /// case and returns -1. ObterPisAliqDaNF and ObterCofinsAliqDaNF also use this table for
        /// their CST, so a PIS or COFINS name only maps to a number if it appears here.
        /// </summary>
        public static int RetornarCodigoTributacao(string item)
        {
            // -1 is the not-found result, so callers must treat a negative Cst as an unmapped name
            // rather than a real code.
            int codigoTributacaoICMS = -1;
            switch (item)
            {
                case "Item00":
                    codigoTributacaoICMS = 0;
                    break;
                case "Item01":
                    // The literal 01 is just the int 1: "Item01" yields 1, and a leading zero
                    // cannot be recovered from the result.
                    codigoTributacaoICMS = 01;
                    break;
                case "Item02":
                    codigoTributacaoICMS = 2;
                    break;
                case "Item10":
                    codigoTributacaoICMS = 10;
                    break;
                case "Item20":
                    codigoTributacaoICMS = 20;
                    break;
                case "Item30":
                    codigoTributacaoICMS = 30;
                    break;
                case "Item40":
                    codigoTributacaoICMS = 40;
                    break;
                case "Item41":
                    codigoTributacaoICMS = 41;
                    break;
                case "Item50":
                    codigoTributacaoICMS = 50;
                    break;
                case "Item51":
                    codigoTributacaoICMS = 51;
                    break;
                case "Item60":
                    codigoTributacaoICMS = 60;
                    break;
                case "Item70":
                    codigoTributacaoICMS = 70;
                    break;
                case "Item90":
                    codigoTributacaoICMS = 90;
                    break;
                case "Item101":
                    codigoTributacaoICMS = 101;
                    break;
                case "Item102":
                    codigoTributacaoICMS = 102;
                    break;
                case "Item103":
                    codigoTributacaoICMS = 103;
                    break;
                case "Item300":
                    codigoTributacaoICMS = 300;
                    break;
                case "Item400":
                    codigoTributacaoICMS = 400;
                    break;
                case "Item201":
                    codigoTributacaoICMS = 201;
                    break;
                case "Item202":
                    codigoTributacaoICMS = 202;
                    break;
                case "Item203":
                    codigoTributacaoICMS = 203;
                    break;
                case "Item500":
                    codigoTributacaoICMS = 500;
                    break;
                case "Item900":
                    codigoTributacaoICMS = 900;
                    break;
            }
            return codigoTributacaoICMS;
        }

        /// <summary>
        /// Walks det.imposto.Items and stops at the first element whose exact runtime type is
        /// TNFeInfNFeDetImpostoICMS, so later ICMS entries are never examined. Returns null when no
        /// such element exists. Also returns null when the inner Item is a type that none of the
        /// branches test. Items must be non-null, or the foreach throws.
        /// </summary>
        public static FatIcmsModel ObtemICMSNF(TNFeInfNFeDet det)
        {
            // With the invariant culture, a field held as text such as "100.00" is read with the
            // dot as the decimal point, giving 100.00, whatever the server's current culture is.
            CultureInfo cultura = CultureInfo.InvariantCulture;

            foreach (var item in det.imposto.Items)
            {
                // The test compares exact types with ==, so an object of a derived type would be
                // skipped here.
                if (item.GetType() == typeof(TNFeInfNFeDetImpostoICMS))
                {
                    FatIcmsModel icms = null;
                    TNFeInfNFeDetImpostoICMS impostoICMS;
                    // The value is passed through Serialize and then Deserialize for the ICMS
                    // type, and only the result is read afterwards, never item itself.
                    impostoICMS = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMS>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMS>(item));

                    // The branches test the inner Item's exact type in turn. When none matches,
                    // icms keeps its null value. Item must be non-null, because GetType is called
                    // on it directly.
                    if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS00))
                    {
                        icms = ValidarTipoImpostoICMS00(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS10))
                    {
                        icms = ValidarTipoImpostoICMS10(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS20))
                    {
                        icms = ValidarTipoImpostoICMS20(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS30))
                    {
                        icms = ValidarTipoImpostoICMS30(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS40))
                    {
                        icms = ValidarTipoImpostoICMS40(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS51))
                    {
                        icms = ValidarTipoImpostoICMS51(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS60))
                    {
                        icms = ValidarTipoImpostoICMS60(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS70))
                    {
                        icms = ValidarTipoImpostoICMS70(cultura, impostoICMS);
                    }
                    else if (impostoICMS.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS90))
                    {
                        icms = ValidarTipoImpostoICMS90(cultura, impostoICMS);
                    }
                    // Returning inside the loop is what limits the method to the first ICMS
                    // element.
                    return icms;
                }
            }
            return null;
        }

        private static FatIcmsModel ValidarTipoImpostoICMS00(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS00 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS00>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS00>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(icmsOrigem.modBC.ToString()),
                VBC = Convert.ToDecimal(icmsOrigem.vBC, cultura),
                PIcms = Convert.ToDouble(icmsOrigem.pICMS, cultura),
                VIcms = Convert.ToDecimal(icmsOrigem.vICMS, cultura),
                PFCP = Convert.ToDouble(icmsOrigem.pFCP, cultura),
                VFCP = Convert.ToDecimal(icmsOrigem.vFCP, cultura),
            };
        }

        /// <summary>
        /// Group 10 adds the substitution block (modBCST, MVA, reduced ST base, ST base, rate and
        /// amount, FCP-ST) and its relief amount and reason to the group 00 fields. modBC and
        /// modBCST share one name table, RetornarModBCeModBCST.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS10(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS10 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS10>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS10>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(icmsOrigem.modBC.ToString()),
                VBC = Convert.ToDecimal(icmsOrigem.vBC, cultura),
                PIcms = Convert.ToDouble(icmsOrigem.pICMS, cultura),
                VIcms = Convert.ToDecimal(icmsOrigem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(icmsOrigem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(icmsOrigem.pFCP, cultura),
                VFCP = Convert.ToDecimal(icmsOrigem.vFCP, cultura),
                ModBCST = RetornarModBCeModBCST(icmsOrigem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(icmsOrigem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(icmsOrigem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(icmsOrigem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(icmsOrigem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(icmsOrigem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(icmsOrigem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(icmsOrigem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(icmsOrigem.vFCPST, cultura),
                VIcmsSTDeson = Convert.ToDecimal(icmsOrigem.vICMSSTDeson, cultura),
                MotDesICMSST = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMSST.ToString()),
            };
        }

        /// <summary>
        /// Group 20 has a reduced base: PRedBC is copied next to VBC, and the relief amount and
        /// reason go to VIcmsDeson and MotDesICMS. No ST fields are set.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS20(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS20 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS20>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS20>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(icmsOrigem.modBC.ToString()),
                PRedBC = Convert.ToDouble(icmsOrigem.pRedBC, cultura),
                VBC = Convert.ToDecimal(icmsOrigem.vBC, cultura),
                PIcms = Convert.ToDouble(icmsOrigem.pICMS, cultura),
                VIcms = Convert.ToDecimal(icmsOrigem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(icmsOrigem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(icmsOrigem.pFCP, cultura),
                VFCP = Convert.ToDecimal(icmsOrigem.vFCP, cultura),
                VIcmsDeson = Convert.ToDecimal(icmsOrigem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMS.ToString()),
            };
        }

        /// <summary>
        /// Group 30 fills only the ST side plus relief. ModBC, VBC, PIcms and VIcms stay at their
        /// defaults, so a consumer cannot tell a zero base from an absent one.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS30(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS30 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS30>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS30>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBCST = RetornarModBCeModBCST(icmsOrigem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(icmsOrigem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(icmsOrigem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(icmsOrigem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(icmsOrigem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(icmsOrigem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(icmsOrigem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(icmsOrigem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(icmsOrigem.vFCPST, cultura),
                VIcmsDeson = Convert.ToDecimal(icmsOrigem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMS.ToString()),
            };
        }

        /// <summary>
        /// Group 40 carries no base or amount. Only origin, CST and relief data are copied, and
        /// everything else stays at its default.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS40(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS40 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS40>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS40>(item.Item));
            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                VIcmsDeson = Convert.ToDecimal(icmsOrigem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMS.ToString()),
            };
        }

        /// <summary>
        /// Group 51 adds deferral data. VIcmsOp is the operation amount, PDif and VIcmsDif the
        /// deferred part, VIcms the remaining amount, and PFCPDif, VFCPDif and VFCPEfet the FCP
        /// equivalents. No relief or ST fields are set.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS51(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS51 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS51>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS51>(item.Item));
            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(icmsOrigem.modBC.ToString()),
                PRedBC = Convert.ToDouble(icmsOrigem.pRedBC, cultura),
                VBC = Convert.ToDecimal(icmsOrigem.vBC, cultura),
                PIcms = Convert.ToDouble(icmsOrigem.pICMS, cultura),
                VIcmsOp = Convert.ToDecimal(icmsOrigem.vICMSOp, cultura),
                PDif = Convert.ToDouble(icmsOrigem.pDif, cultura),
                VIcmsDif = Convert.ToDecimal(icmsOrigem.vICMSDif, cultura),
                VIcms = Convert.ToDecimal(icmsOrigem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(icmsOrigem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(icmsOrigem.pFCP, cultura),
                VFCP = Convert.ToDecimal(icmsOrigem.vFCP, cultura),
                PFCPDif = Convert.ToDouble(icmsOrigem.pFCPDif, cultura),
                VFCPDif = Convert.ToDecimal(icmsOrigem.vFCPDif, cultura),
                VFCPEfet = Convert.ToDecimal(icmsOrigem.vFCPEfet, cultura),
            };
        }

        /// <summary>
        /// Group 60 holds ST values already retained and the "effective" values. PST is converted
        /// to decimal here, while the other percentages in this class use double.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS60(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS60 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS60>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS60>(item.Item));
            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                VBCSTRet = Convert.ToDecimal(icmsOrigem.vBCSTRet, cultura),
                PST = Convert.ToDecimal(icmsOrigem.pST, cultura),
                VIcmsSubstituto = Convert.ToDecimal(icmsOrigem.vICMSSubstituto, cultura),
                VIcmsSTRet = Convert.ToDecimal(icmsOrigem.vICMSSTRet, cultura),
                VBCFCPSTRet = Convert.ToDecimal(icmsOrigem.vBCFCPSTRet, cultura),
                PFCPSTRet = Convert.ToDouble(icmsOrigem.pFCPSTRet, cultura),
                VFCPSTRet = Convert.ToDecimal(icmsOrigem.vFCPSTRet, cultura),
                PRedBCEfet = Convert.ToDouble(icmsOrigem.pRedBCEfet, cultura),
                VBCEfet = Convert.ToDecimal(icmsOrigem.vBCEfet, cultura),
                PICMSEfet = Convert.ToDouble(icmsOrigem.pICMSEfet, cultura),
                VICMSEfet = Convert.ToDecimal(icmsOrigem.vICMSEfet, cultura),
            };
        }

        /// <summary>
        /// Group 70 combines the reduced own base, the full ST block and both relief pairs
        /// (MotDesICMS for the own tax, MotDesICMSST for ST). Every relief reason passes through
        /// RetornarMotDesonMotDesonST, so unlisted reasons become -1.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS70(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS70 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS70>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS70>(item.Item));
            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(icmsOrigem.modBC.ToString()),
                PRedBC = Convert.ToDouble(icmsOrigem.pRedBC, cultura),
                VBC = Convert.ToDecimal(icmsOrigem.vBC, cultura),
                PIcms = Convert.ToDouble(icmsOrigem.pICMS, cultura),
                VIcms = Convert.ToDecimal(icmsOrigem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(icmsOrigem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(icmsOrigem.pFCP, cultura),
                VFCP = Convert.ToDecimal(icmsOrigem.vFCP, cultura),
                ModBCST = RetornarModBCeModBCST(icmsOrigem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(icmsOrigem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(icmsOrigem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(icmsOrigem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(icmsOrigem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(icmsOrigem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(icmsOrigem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(icmsOrigem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(icmsOrigem.vFCPST, cultura),
                VIcmsDeson = Convert.ToDecimal(icmsOrigem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMS.ToString()),
                VIcmsSTDeson = Convert.ToDecimal(icmsOrigem.vICMSSTDeson, cultura),
                MotDesICMSST = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMSST.ToString()),
            };
        }

        /// <summary>
        /// Group 90 copies the same property set as group 70. The order of assignments inside the
        /// initializer does not matter, because each value is read independently from icmsOrigem.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS90(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            TNFeInfNFeDetImpostoICMSICMS90 icmsOrigem;
            icmsOrigem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS90>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS90>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(icmsOrigem.orig.ToString())),
                Cst = RetornarCodigoTributacao(icmsOrigem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(icmsOrigem.modBC.ToString()),
                VBC = Convert.ToDecimal(icmsOrigem.vBC, cultura),
                PRedBC = Convert.ToDouble(icmsOrigem.pRedBC, cultura),
                PIcms = Convert.ToDouble(icmsOrigem.pICMS, cultura),
                VIcms = Convert.ToDecimal(icmsOrigem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(icmsOrigem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(icmsOrigem.pFCP, cultura),
                VFCP = Convert.ToDecimal(icmsOrigem.vFCP, cultura),
                ModBCST = RetornarModBCeModBCST(icmsOrigem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(icmsOrigem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(icmsOrigem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(icmsOrigem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(icmsOrigem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(icmsOrigem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(icmsOrigem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(icmsOrigem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(icmsOrigem.vFCPST, cultura),
                VIcmsDeson = Convert.ToDecimal(icmsOrigem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMS.ToString()),
                VIcmsSTDeson = Convert.ToDecimal(icmsOrigem.vICMSSTDeson, cultura),
                MotDesICMSST = RetornarMotDesonMotDesonST(icmsOrigem.motDesICMSST.ToString()),
            };
        }

        /// <summary>
        /// Exact-name lookup for origin, where "Item0" to "Item8" map to 0 to 8; for example
        /// "Item5" → 5. Any other string, including null, returns -1.
        /// </summary>
        private static int RetornarOrigemMercadoria(string item)
        {
            int origem = -1;
            switch (item)
            {
                case "Item0":
                    origem = 0;
                    break;
                case "Item1":
                    origem = 1;
                    break;
                case "Item2":
                    origem = 2;
                    break;
                case "Item3":
                    origem = 3;
                    break;
                case "Item4":
                    origem = 4;
                    break;
                case "Item5":
                    origem = 5;
                    break;
                case "Item6":
                    origem = 6;
                    break;
                case "Item7":
                    origem = 7;
                    break;
                case "Item8":
                    origem = 8;
                    break;
            }
            return origem;
        }

        /// <summary>
        /// Shared by modBC and modBCST, where "Item0" to "Item6" map to 0 to 6; for example "Item4"
        /// → 4. Anything else returns -1, so a name outside this range shows up as -1 in ModBC or
        /// ModBCST.
        /// </summary>
        private static int RetornarModBCeModBCST(string item)
        {
            int modBCeModBCST = -1;
            switch (item)
            {
                case "Item0":
                    modBCeModBCST = 0;
                    break;
                case "Item1":
                    modBCeModBCST = 1;
                    break;
                case "Item2":
                    modBCeModBCST = 2;
                    break;
                case "Item3":
                    modBCeModBCST = 3;
                    break;
                case "Item4":
                    modBCeModBCST = 4;
                    break;
                case "Item5":
                    modBCeModBCST = 5;
                    break;
                case "Item6":
                    modBCeModBCST = 6;
                    break;
            }
            return modBCeModBCST;
        }

        /// <summary>
        /// Only three relief-reason names are known: "Item3", "Item6" and "Item9" give 3, 6 and 9.
        /// Every other name, such as "Item7", returns -1.
        /// </summary>
        private static int RetornarMotDesonMotDesonST(string item)
        {
            int motdesonMotdesonST = -1;
            switch (item)
            {
                case "Item3":
                    motdesonMotdesonST = 3;
                    break;
                case "Item6":
                    motdesonMotdesonST = 6;
                    break;
                case "Item9":
                    motdesonMotdesonST = 9;
                    break;
            }
            return motdesonMotdesonST;
        }

        /// <summary>
        /// Looks at only the first line item and only the first entry of its imposto.Items. Falls
        /// back to a new, empty TNFeInfNFeDetImpostoISSQN when there is no line item, no imposto or
        /// no Items, or when that first entry is some other tax type. Callers therefore cannot tell
        /// "no ISSQN" from an ISSQN group whose fields are all defaults. doc.NFe.infNFe.det itself
        /// must be non-null for FirstOrDefault.
        /// </summary>
        public static TNFeInfNFeDetImpostoISSQN RetornarISSQN(TNfeProc doc)
        {
            TNFeInfNFeDetImpostoISSQN impostoISSQN = new TNFeInfNFeDetImpostoISSQN();
            TNFeInfNFeDet det = doc.NFe.infNFe.det.FirstOrDefault();
            if (det != null && det.imposto != null && det.imposto.Items != null)
            {
                object item = det.imposto.Items.FirstOrDefault();
                // A first entry of another type, for example an ICMS group, ends the method here
                // with an empty object. ISSQN placed in a later position of Items is never found.
                if (item != null && item.GetType() != typeof(TNFeInfNFeDetImpostoISSQN))
                {
                    return new TNFeInfNFeDetImpostoISSQN();
                }
                // The first entry goes through the same Serialize-then-Deserialize step as the
                // ICMS groups, and the result replaces the empty default.
                impostoISSQN = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoISSQN>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoISSQN>(item));
            }
            return impostoISSQN;
        }
        /// <summary>
        /// Only the PISAliq variant is read. Any other PIS group type returns a FatPisAliqModel
        /// with default values. det.imposto.PIS and its Item must be non-null, because GetType is
        /// called on Item directly.
        /// </summary>
        public static FatPisAliqModel ObterPisAliqDaNF(TNFeInfNFeDet det)
        {
            CultureInfo cultura = CultureInfo.InvariantCulture;

            if (det.imposto.PIS.Item.GetType() != typeof(TNFeInfNFeDetImpostoPISPISAliq))
            {
                return new FatPisAliqModel();
            }

            // Each of the four properties runs its own Serialize/Deserialize round trip of the
            // same PIS item and reads one field from it. For example, with vBC "100.00", pPIS
            // "1.65" and vPIS "1.65" held as text, the result is VBc 100.00m, PPis 1.65 and VPis
            // 1.65m. Cst goes through the ICMS CST table, so an unlisted name gives -1.
            return new()
            {
                Cst = RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoPISPISAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoPISPISAliq>(det.imposto.PIS.Item)).CST.ToString()),
                VBc = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoPISPISAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoPISPISAliq>(det.imposto.PIS.Item)).vBC, cultura),
                PPis = Convert.ToDouble(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoPISPISAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoPISPISAliq>(det.imposto.PIS.Item)).pPIS, cultura),
                VPis = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoPISPISAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoPISPISAliq>(det.imposto.PIS.Item)).vPIS, cultura),
            };
        }
        /// <summary>
        /// Mirrors ObterPisAliqDaNF for COFINS. Only the COFINSAliq variant is read, and any other
        /// type gives an empty FatCofinsAliqModel. det.imposto.COFINS.Item must be non-null.
        /// </summary>
        public static FatCofinsAliqModel ObterCofinsAliqDaNF(TNFeInfNFeDet det)
        {
            CultureInfo cultura = CultureInfo.InvariantCulture;

            if (det.imposto.COFINS.Item.GetType() != typeof(TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
            {
                return new FatCofinsAliqModel();
            }

            // Four separate round trips of the same COFINS item supply Cst, VBc, PCofins and
            // VCofins. The rate becomes double and the money values decimal, all read with the
            // invariant culture. Cst uses the ICMS CST table, so an unlisted name gives -1.
            return new()
            {
                Cst = RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(det.imposto.COFINS.Item)).CST.ToString()),
                VBc = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(det.imposto.COFINS.Item)).vBC, cultura),
                PCofins = Convert.ToDouble(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(det.imposto.COFINS.Item)).pCOFINS, cultura),
                VCofins = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(det.imposto.COFINS.Item)).vCOFINS, cultura),
            };
        }
    }
}
