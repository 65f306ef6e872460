/*
 * Reads an NFe processed document (TNfeProc) and its item details, and turns selected tax groups
 * into flat models. ObtemICMSNF finds the ICMS element of one item, tests the exact runtime type
 * of its inner group and passes it to one of nine helpers, each of which maps that group's fields
 * onto a FatIcmsModel. Every helper re-reads its group through SerializarDeserializarXml, parses
 * numeric text with the invariant culture, and turns enum member names into integers through small
 * switch lookups that answer -1 for names they do not know. The PIS and COFINS readers handle only
 * the rate-based variant, while the remaining two methods pull the referenced note key and the
 * ISSQN group from the whole document. The class keeps no state between calls, so the methods can
 * be called in any order.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml.Serialization;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using System.Globalization;

using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.COFINS;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.ICMS;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.PIS;

namespace MelveLin.Faturamento.Modulo.NFe
{
    /// <summary>
    /// Has no fields, so every method works only on the arguments it receives.
    /// ObterChaveNfeReferencia is an instance method and needs an object; the rest are static.
    /// </summary>
    public class FatFuncoesXmlNotaFiscalUtils
    {
        #region NotaReferenciada

        /// <summary>
        /// Metodo para retornar a chave da NFe que deu origem a esta NFe (NFref) 
        /// </summary>
        /// <param name="doc">Objeto tipo TNfeProc da Nota Fiscal</param>
        public string ObterChaveNfeReferencia(TNfeProc doc)
        {
            // The empty string is the answer both when there is no NFref list and when no entry
            // carries a key, so a caller should test for empty rather than for null.
            string nfref = string.Empty;

            // NFref is optional in the document; when it is absent the loop is skipped and the
            // empty string comes back.
            if (doc.NFe.infNFe.ide.NFref != null)
            {
                foreach (var nfr in doc.NFe.infNFe.ide.NFref)
                {
                    // Item is the chosen NFref element, whatever its kind. Only a string element
                    // carries a key. Other kinds give null and are skipped.
                    var ch = nfr.Item as string;
                    if (!string.IsNullOrEmpty(ch))
                    {
                        nfref = ch;
                        // The first non-empty key wins. With two referenced notes, only the one
                        // that comes first in document order is returned and the rest are never
                        // read.
                        break;
                    }
                }
            }

            return nfref;
        }

        #endregion

        #region ReAddRemoveProdutos

        /// <summary>
        /// Metodo para retornar o Codigo da tributacao do Produto Item00 = 0 | Item01 = 1 |  .....
        /// </summary>
        public static int RetornarCodigoTributacao(string item)
        {
            // The same mapping as FatFuncoesXmlModulo.RetornarCodigoTributacao: the enum member
            // name's digits as a number ("Item41" gives 41, "Item01" gives 1), and -1 for a name
            // that is not listed.
            return FatFuncoesXmlModulo.RetornarCodigoTributacao(item);
        }
        #endregion

        #region ReAddRemoveImpostosPISeCOFINS
        
        /// <summary>
        /// Metodo para obter o ICMS do item da nota fiscal
        /// </summary>
        public static FatIcmsModel ObtemICMSNF(TNFeInfNFeDet det)
        {
            // The invariant culture makes the dot the decimal separator whatever the machine
            // locale. For example, "1500.75" becomes 1500.75, whereas under a pt-BR culture the
            // dot would be read as a group separator and give 150075.
            var cultura    = CultureInfo.InvariantCulture;

            // Items holds the item's tax groups of mixed kinds. Only the element whose runtime
            // type is exactly TNFeInfNFeDetImpostoICMS is used here.
            foreach (var item in det.imposto.Items)
            {
                if (item.GetType() == typeof(TNFeInfNFeDetImpostoICMS))
                {
                    // Stays null when the inner group is none of the nine kinds tested below, and
                    // that null is what the method then returns.
                    var icmsModel  = (FatIcmsModel)null;
                    // The branches below read only from this rebuilt object, never from item
                    // itself.
                    var objXmlNota = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMS>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMS>(item));

                    // Item holds a single ICMS group variant, chosen by exact type comparison
                    // rather than by an is test. A subclass of a listed group, or a variant not
                    // listed here, therefore matches no branch and yields null.
                    if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS00))
                    {
                        icmsModel = ValidarTipoImpostoICMS00(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS10))
                    {
                        icmsModel = ValidarTipoImpostoICMS10(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS20))
                    {
                        icmsModel = ValidarTipoImpostoICMS20(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS30))
                    {
                        icmsModel = ValidarTipoImpostoICMS30(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS40))
                    {
                        icmsModel = ValidarTipoImpostoICMS40(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS51))
                    {
                        icmsModel = ValidarTipoImpostoICMS51(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS60))
                    {
                        icmsModel = ValidarTipoImpostoICMS60(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS70))
                    {
                        icmsModel = ValidarTipoImpostoICMS70(cultura, objXmlNota);
                    }
                    else if (objXmlNota.Item.GetType() == typeof(TNFeInfNFeDetImpostoICMSICMS90))
                    {
                        icmsModel = ValidarTipoImpostoICMS90(cultura, objXmlNota);
                    }

                    // Returns at the first ICMS element found, so any later ICMS element in Items
                    // is never examined.
                    return icmsModel;
                }
            }

            // Reached only when Items contains no ICMS element at all.
            return null;
        }

        #region AuxiliaresICMS

        /// <summary>
        /// Variant 00 maps origin, CST and base mode to integers, and the base, rate, tax and FCP
        /// amounts to numbers. Convert returns 0 for a null value, so an absent optional field such
        /// as pFCP ends up as 0 instead of raising an error.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS00(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            // Each helper starts with the same round trip, which rebuilds item.Item as its
            // concrete group class so the fields can be read by name.
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS00>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS00>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(tipoItem.modBC.ToString()),
                VBC = Convert.ToDecimal(tipoItem.vBC, cultura),
                PIcms = Convert.ToDouble(tipoItem.pICMS, cultura),
                VIcms = Convert.ToDecimal(tipoItem.vICMS, cultura),
                PFCP = Convert.ToDouble(tipoItem.pFCP, cultura),
                VFCP = Convert.ToDecimal(tipoItem.vFCP, cultura),
            };
        }

        /// <summary>
        /// Variant 10 is the 00 set plus VBCFCP and the substitution fields: ST base mode, MVA and
        /// reduction percents, ST base, rate and value, the FCP ST trio, and VIcmsSTDeson with its
        /// reason code MotDesICMSST.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS10(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS10>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS10>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(tipoItem.modBC.ToString()),
                VBC = Convert.ToDecimal(tipoItem.vBC, cultura),
                PIcms = Convert.ToDouble(tipoItem.pICMS, cultura),
                VIcms = Convert.ToDecimal(tipoItem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(tipoItem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(tipoItem.pFCP, cultura),
                VFCP = Convert.ToDecimal(tipoItem.vFCP, cultura),
                ModBCST = RetornarModBCeModBCST(tipoItem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(tipoItem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(tipoItem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(tipoItem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(tipoItem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(tipoItem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(tipoItem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(tipoItem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(tipoItem.vFCPST, cultura),
                VIcmsSTDeson = Convert.ToDecimal(tipoItem.vICMSSTDeson, cultura),
                MotDesICMSST = RetornarMotDesonMotDesonST(tipoItem.motDesICMSST.ToString())
            };
        }

        /// <summary>
        /// Variant 20 is the 00 set plus PRedBC, VBCFCP, and the VIcmsDeson and MotDesICMS pair. It
        /// sets no ST fields, so those are left unset in the model.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS20(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS20>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS20>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(tipoItem.modBC.ToString()),
                PRedBC = Convert.ToDouble(tipoItem.pRedBC, cultura),
                VBC = Convert.ToDecimal(tipoItem.vBC, cultura),
                PIcms = Convert.ToDouble(tipoItem.pICMS, cultura),
                VIcms = Convert.ToDecimal(tipoItem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(tipoItem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(tipoItem.pFCP, cultura),
                VFCP = Convert.ToDecimal(tipoItem.vFCP, cultura),
                VIcmsDeson = Convert.ToDecimal(tipoItem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(tipoItem.motDesICMS.ToString())
            };
        }

        /// <summary>
        /// Variant 30 has no base of its own: ModBC, VBC, PIcms and VIcms are not set. Only the ST
        /// fields, the FCP ST trio and the VIcmsDeson pair are filled.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS30(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS30>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS30>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBCST = RetornarModBCeModBCST(tipoItem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(tipoItem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(tipoItem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(tipoItem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(tipoItem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(tipoItem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(tipoItem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(tipoItem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(tipoItem.vFCPST, cultura),
                VIcmsDeson = Convert.ToDecimal(tipoItem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(tipoItem.motDesICMS.ToString())
            };
        }

        /// <summary>
        /// Variant 40 fills only origin, CST and the VIcmsDeson and MotDesICMS pair. Every base,
        /// rate and value field is left unset.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS40(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS40>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS40>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                VIcmsDeson = Convert.ToDecimal(tipoItem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(tipoItem.motDesICMS.ToString())
            };
        }

        /// <summary>
        /// Variant 51 is the only variant that fills VIcmsOp, PDif, VIcmsDif and the FCP deferral
        /// fields PFCPDif, VFCPDif and VFCPEfet, in addition to the usual base and FCP fields.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS51(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS51>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS51>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(tipoItem.modBC.ToString()),
                PRedBC = Convert.ToDouble(tipoItem.pRedBC, cultura),
                VBC = Convert.ToDecimal(tipoItem.vBC, cultura),
                PIcms = Convert.ToDouble(tipoItem.pICMS, cultura),
                VIcmsOp = Convert.ToDecimal(tipoItem.vICMSOp, cultura),
                PDif = Convert.ToDouble(tipoItem.pDif, cultura),
                VIcmsDif = Convert.ToDecimal(tipoItem.vICMSDif, cultura),
                VIcms = Convert.ToDecimal(tipoItem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(tipoItem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(tipoItem.pFCP, cultura),
                VFCP = Convert.ToDecimal(tipoItem.vFCP, cultura),
                PFCPDif = Convert.ToDouble(tipoItem.pFCPDif, cultura),
                VFCPDif = Convert.ToDecimal(tipoItem.vFCPDif, cultura),
                VFCPEfet = Convert.ToDecimal(tipoItem.vFCPEfet, cultura)
            };
        }

        /// <summary>
        /// Variant 60 sets no ModBC or own base. It fills the retained ST fields (VBCSTRet, PST,
        /// VIcmsSubstituto, VIcmsSTRet and the FCP ST Ret trio) and the effective set PRedBCEfet,
        /// VBCEfet, PICMSEfet and VICMSEfet.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS60(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS60>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS60>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                VBCSTRet = Convert.ToDecimal(tipoItem.vBCSTRet, cultura),
                PST = Convert.ToDecimal(tipoItem.pST, cultura),
                VIcmsSubstituto = Convert.ToDecimal(tipoItem.vICMSSubstituto, cultura),
                VIcmsSTRet = Convert.ToDecimal(tipoItem.vICMSSTRet, cultura),
                VBCFCPSTRet = Convert.ToDecimal(tipoItem.vBCFCPSTRet, cultura),
                PFCPSTRet = Convert.ToDouble(tipoItem.pFCPSTRet, cultura),
                VFCPSTRet = Convert.ToDecimal(tipoItem.vFCPSTRet, cultura),
                PRedBCEfet = Convert.ToDouble(tipoItem.pRedBCEfet, cultura),
                VBCEfet = Convert.ToDecimal(tipoItem.vBCEfet, cultura),
                PICMSEfet = Convert.ToDouble(tipoItem.pICMSEfet, cultura),
                VICMSEfet = Convert.ToDecimal(tipoItem.vICMSEfet, cultura)
            };
        }

        /// <summary>
        /// Variant 70 fills the widest set: the fields of variant 20 plus every ST field, the FCP
        /// ST trio, and both reason pairs, MotDesICMS and MotDesICMSST.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS70(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS70>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS70>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(tipoItem.modBC.ToString()),
                PRedBC = Convert.ToDouble(tipoItem.pRedBC, cultura),
                VBC = Convert.ToDecimal(tipoItem.vBC, cultura),
                PIcms = Convert.ToDouble(tipoItem.pICMS, cultura),
                VIcms = Convert.ToDecimal(tipoItem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(tipoItem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(tipoItem.pFCP, cultura),
                VFCP = Convert.ToDecimal(tipoItem.vFCP, cultura),
                ModBCST = RetornarModBCeModBCST(tipoItem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(tipoItem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(tipoItem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(tipoItem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(tipoItem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(tipoItem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(tipoItem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(tipoItem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(tipoItem.vFCPST, cultura),
                VIcmsDeson = Convert.ToDecimal(tipoItem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(tipoItem.motDesICMS.ToString()),
                VIcmsSTDeson = Convert.ToDecimal(tipoItem.vICMSSTDeson, cultura),
                MotDesICMSST = RetornarMotDesonMotDesonST(tipoItem.motDesICMSST.ToString())
            };
        }

        /// <summary>
        /// Variant 90 maps the same fields as variant 70. Only the order of VBC and PRedBC differs,
        /// and that has no effect on the resulting model.
        /// </summary>
        private static FatIcmsModel ValidarTipoImpostoICMS90(CultureInfo cultura, TNFeInfNFeDetImpostoICMS item)
        {
            var tipoItem = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoICMSICMS90>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoICMSICMS90>(item.Item));

            return new FatIcmsModel
            {
                Orig = Convert.ToInt32(RetornarOrigemMercadoria(tipoItem.orig.ToString())),
                Cst = RetornarCodigoTributacao(tipoItem.CST.ToString()),
                ModBC = RetornarModBCeModBCST(tipoItem.modBC.ToString()),
                VBC = Convert.ToDecimal(tipoItem.vBC, cultura),
                PRedBC = Convert.ToDouble(tipoItem.pRedBC, cultura),
                PIcms = Convert.ToDouble(tipoItem.pICMS, cultura),
                VIcms = Convert.ToDecimal(tipoItem.vICMS, cultura),
                VBCFCP = Convert.ToDecimal(tipoItem.vBCFCP, cultura),
                PFCP = Convert.ToDouble(tipoItem.pFCP, cultura),
                VFCP = Convert.ToDecimal(tipoItem.vFCP, cultura),
                ModBCST = RetornarModBCeModBCST(tipoItem.modBCST.ToString()),
                PMVAST = Convert.ToDouble(tipoItem.pMVAST, cultura),
                PRedBCST = Convert.ToDouble(tipoItem.pRedBCST, cultura),
                VBCST = Convert.ToDecimal(tipoItem.vBCST, cultura),
                PIcmsST = Convert.ToDouble(tipoItem.pICMSST, cultura),
                VIcmsST = Convert.ToDecimal(tipoItem.vICMSST, cultura),
                VBCFCPST = Convert.ToDecimal(tipoItem.vBCFCPST, cultura),
                PFCPST = Convert.ToDouble(tipoItem.pFCPST, cultura),
                VFCPST = Convert.ToDecimal(tipoItem.vFCPST, cultura),
                VIcmsDeson = Convert.ToDecimal(tipoItem.vICMSDeson, cultura),
                MotDesICMS = RetornarMotDesonMotDesonST(tipoItem.motDesICMS.ToString()),
                VIcmsSTDeson = Convert.ToDecimal(tipoItem.vICMSSTDeson, cultura),
                MotDesICMSST = RetornarMotDesonMotDesonST(tipoItem.motDesICMSST.ToString())
            };
        }

        /// <summary>
        /// Turns an origin enum member name into its digit, so "Item5" gives 5 and "Item0" gives 0.
        /// Only Item0 to Item8 are recognized, and any other name gives -1, which the helpers store
        /// in Orig as it is.
        /// </summary>
        private static int RetornarOrigemMercadoria(string item)
        {
            // -1 marks an unrecognized name, since none of the cases below produces it.
            var retorno = -1;

            switch (item)
            {
                case "Item0":
                    retorno = 0;
                    break;

                case "Item1":
                    retorno = 1;
                    break;

                case "Item2":
                    retorno = 2;
                    break;

                case "Item3":
                    retorno = 3;
                    break;

                case "Item4":
                    retorno = 4;
                    break;

                case "Item5":
                    retorno = 5;
                    break;

                case "Item6":
                    retorno = 6;
                    break;

                case "Item7":
                    retorno = 7;
                    break;

                case "Item8":
                    retorno = 8;
                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Shared by ModBC and ModBCST. The names Item0 to Item6 map to 0 to 6, so "Item3" gives 3,
        /// and any other name gives -1.
        /// </summary>
        private static int RetornarModBCeModBCST(string item)
        {
            var retorno = -1;

            switch (item)
            {
                case "Item0":
                    retorno = 0;
                    break;

                case "Item1":
                    retorno = 1;
                    break;

                case "Item2":
                    retorno = 2;
                    break;

                case "Item3":
                    retorno = 3;
                    break;

                case "Item4":
                    retorno = 4;
                    break;

                case "Item5":
                    retorno = 5;
                    break;

                case "Item6":
                    retorno = 6;
                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Reason codes for both MotDesICMS and MotDesICMSST. Only "Item3", "Item6" and "Item9" are
        /// recognized, giving 3, 6 and 9; a name such as "Item7" or "Item1" gives -1.
        /// </summary>
        private static int RetornarMotDesonMotDesonST(string item)
        {
            var retorno = -1;

            switch (item)
            {
                case "Item3":
                    retorno = 3;
                    break;

                case "Item6":
                    retorno = 6;
                    break;

                case "Item9":
                    retorno = 9;
                    break;
            }

            return retorno;
        }

        #endregion

        /// <summary>
        /// Retorna o objeto referente ao elemento ISSQN da nota fiscal
        /// </summary>
        public static TNFeInfNFeDetImpostoISSQN RetornarISSQN(TNfeProc doc)
        {
            // Stays null when no item of the note carries an ISSQN group.
            TNFeInfNFeDetImpostoISSQN correto = null;

            // Walks every item of the note, not just one. When several items have ISSQN, each
            // match overwrites correto, so the group of the last such item in det order is the one
            // returned.
            foreach (var imposto in doc.NFe.infNFe.det.Select(x => x.imposto))
            {
                foreach (var item in imposto.Items)
                {
                    // An exact type comparison, as in ObtemICMSNF. The other tax groups in Items,
                    // such as ICMS or IPI, are skipped.
                    if (item.GetType() == typeof(TNFeInfNFeDetImpostoISSQN))
                    {
                        var objXml = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoISSQN>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoISSQN>(item));

                        // Builds a new object that holds only these six fields. Any other field of
                        // the ISSQN group stays at its default in the returned object.
                        correto = new TNFeInfNFeDetImpostoISSQN
                        {
                            cServico  = objXml.cServico,
                            vBC       = objXml.vBC,
                            vISSQN    = objXml.vISSQN,
                            cMunFG    = objXml.cMunFG,
                            vAliq     = objXml.vAliq,
                            cListServ = objXml.cListServ
                        };
                    }
                }
            }

            return correto;
        }

        #endregion

        /// <summary>
        /// Metodo para obter o Imposto PIS Aliquota
        /// </summary>
        public static FatPisAliqModel ObterPisAliqDaNF(TNFeInfNFeDet det)
        {
            // Same invariant-culture parsing as ObtemICMSNF, so amounts written with a dot decimal
            // separator read correctly on any machine.
            var cultura = CultureInfo.InvariantCulture;

            // Only the PISAliq variant is mapped. Any other PIS variant gets an empty model rather
            // than null, so an empty model means either "not the Aliq variant" or a group with no
            // values. PIS and its Item must be non-null, because GetType is called on Item.
            if (det.imposto.PIS.Item.GetType() != typeof(TNFeInfNFeDetImpostoPISPISAliq))
            {
                return new FatPisAliqModel();
            }

            var objXmlNota = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoPISPISAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoPISPISAliq>(det.imposto.PIS.Item));

            // Cst goes through the shared enum-name mapping, so "Item01" gives 1. The amounts use
            // the invariant culture, so a vPIS of "12.34" gives 12.34, and a missing value gives
            // 0.
            return new FatPisAliqModel
            {
                Cst = RetornarCodigoTributacao(objXmlNota.CST.ToString()),
                VBc = Convert.ToDecimal(objXmlNota.vBC, cultura),
                PPis = Convert.ToDouble(objXmlNota.pPIS, cultura),
                VPis = Convert.ToDecimal(objXmlNota.vPIS, cultura)
            };
        }

        /// <summary>
        /// Metodo para obter o Imposto Cofins Aliquota
        /// </summary>
        public static FatCofinsAliqModel ObterCofinsAliqDaNF(TNFeInfNFeDet det)
        {
            // Mirrors ObterPisAliqDaNF for COFINS, with the same culture handling.
            var cultura = CultureInfo.InvariantCulture;

            // Only the COFINSAliq variant is mapped, and every other variant returns an empty
            // FatCofinsAliqModel. COFINS and its Item must be present, since GetType is called on
            // Item.
            if (det.imposto.COFINS.Item.GetType() != typeof(TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
            {
                return new FatCofinsAliqModel();
            }

            var objXmlNota = SerializarDeserializarXml.Deserialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(SerializarDeserializarXml.Serialize<TNFeInfNFeDetImpostoCOFINSCOFINSAliq>(det.imposto.COFINS.Item));

            // Field for field the same mapping as the PIS model, with pCOFINS read as double and
            // vBC and vCOFINS read as decimal. For example, a pCOFINS of "7.6" gives 7.6.
            return new FatCofinsAliqModel
            {
                Cst = RetornarCodigoTributacao(objXmlNota.CST.ToString()),
                VBc = Convert.ToDecimal(objXmlNota.vBC, cultura),
                PCofins = Convert.ToDouble(objXmlNota.pCOFINS, cultura),
                VCofins = Convert.ToDecimal(objXmlNota.vCOFINS, cultura)
            };
        }
    }
}
