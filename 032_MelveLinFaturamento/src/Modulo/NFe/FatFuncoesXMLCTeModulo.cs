/*
 * Turns the tax data of a processed CT-e XML (cteProc) into a flat FatImpostosCTeModel and maps
 * unit-of-measure item names to labels. ObtemICMSCTe checks the runtime type of the ICMS group's
 * Item and hands it to one private builder per supported variant. Each builder serializes the
 * untyped item and deserializes it back as its concrete schema type, then copies the fields it
 * needs into a new model, converting values with Convert.ToDecimal under the invariant culture.
 * Every call works only on its arguments, so no state is shared between calls and they may run in
 * any order.
 */
using System;
using System.Globalization;
using MelveLin.DTO.Models.Faturamento.BELRORIX;
using MelveLin.DTO.Models.Faturamento.SchemaCte_v400.procCTe;
using MelveLin.ExceptionManager;

namespace MelveLin.Faturamento.Modulo.NFe
{
    public static class FatFuncoesXMLCTeModulo
    {
        /// <summary>
        /// Exact, case-sensitive lookup, for example "Item01" gives "KG". Any other string,
        /// including null, matches no case and leaves retorno null, so callers must handle a null
        /// result for unknown codes.
        /// </summary>
        public static string RetornarUnidadeDeMedidaItem(string item)
        {
            string retorno = null;
            switch (item)
            {
                case "Item00":
                    retorno = "M3";
                    break;
                case "Item01":
                    retorno = "KG";
                    break;
                case "Item02":
                    retorno = "TON";
                    break;
                case "Item03":
                    retorno = "UNIDADE";
                    break;
                case "Item04":
                    retorno = "LITROS";
                    break;
                case "Item05":
                    retorno = "MMBTU";
                    break;
            }
            return retorno;
        }
        public static FatImpostosCTeModel ObtemICMSCTe(cteProc doc)
        {
            // The invariant culture makes decimal conversion independent of the server's regional
            // settings when the values are text, so "150.25" is read as 150.25 even on a machine
            // whose culture uses a comma as the decimal separator.
            var cultura = CultureInfo.InvariantCulture;
            // A missing ICMS group or an empty Item is rejected before any type test with a
            // BeltaroException carrying 412. The message lists the groups the dispatch below
            // accepts.
            if (doc.CTe.infCte.imp.ICMS == null || doc.CTe.infCte.imp.ICMS.Item == null)
            {
                throw new BeltaroException("[Erro belrorix0007] O XML processado não possui o grupo de ICMS correto. Favor, verifique se o grupo corresponde aos seguintes: [ICMS00, ICMS20, ICMS45, ICMS60, ICMS90, ICMSOutraUF ou ICMSSN]", "", null, 412, "", null);
            }
            // Each branch compares types with exact equality, so a subclass of one of these types
            // matches no branch. Each branch returns at once, so at most one builder runs.
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMS00))
            {
                return ValidarTipoImpostoICMS00(cultura, doc.CTe.infCte.imp.ICMS);
            }
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMS20))
            {
                return ValidarTipoImpostoICMS20(cultura, doc.CTe.infCte.imp.ICMS);
            }
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMS45))
            {
                return ValidarTipoImpostoICMS45(doc.CTe.infCte.imp.ICMS);
            }
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMS60))
            {
                return ValidarTipoImpostoICMS60(cultura, doc.CTe.infCte.imp.ICMS);
            }
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMS90))
            {
                return ValidarTipoImpostoICMS90(cultura, doc.CTe.infCte.imp.ICMS);
            }
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMSOutraUF))
            {
                return ValidarTipoImpostoICMSOutraUF(cultura, doc.CTe.infCte.imp.ICMS);
            }
            if (doc.CTe.infCte.imp.ICMS.Item.GetType() == typeof(TImpICMSSN))
            {
                return ValidarTipoImpostoICMSSN(doc.CTe.infCte.imp.ICMS);
            }
            // Reached only when Item is of a type not listed above. The caller gets a model with
            // all default values rather than an exception.
            return new FatImpostosCTeModel();
        }
        /// <summary>
        /// Each property initializer does its own serialize/deserialize round trip on item.Item, so
        /// the same item is converted four times here. CST goes through RetornarCodigoTributacao as
        /// text, and vBC, pICMS and vICMS are copied as decimals.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMS00(CultureInfo cultura, TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMS00>(SerializarDeserializarXml.Serialize<TImpICMS00>(item.Item)).CST.ToString()),
                vBC = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS00>(SerializarDeserializarXml.Serialize<TImpICMS00>(item.Item)).vBC, cultura),
                pICMS = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS00>(SerializarDeserializarXml.Serialize<TImpICMS00>(item.Item)).pICMS, cultura),
                vICMS = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS00>(SerializarDeserializarXml.Serialize<TImpICMS00>(item.Item)).vICMS, cultura)
            };
        }
        /// <summary>
        /// Same pattern as the ICMS00 builder, plus pRedBC. A value that cannot be converted to
        /// decimal throws from Convert.ToDecimal and stops the whole mapping.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMS20(CultureInfo cultura, TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMS20>(SerializarDeserializarXml.Serialize<TImpICMS20>(item.Item)).CST.ToString()),
                pRedBC = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS20>(SerializarDeserializarXml.Serialize<TImpICMS20>(item.Item)).pRedBC, cultura),
                vBC = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS20>(SerializarDeserializarXml.Serialize<TImpICMS20>(item.Item)).vBC, cultura),
                pICMS = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS20>(SerializarDeserializarXml.Serialize<TImpICMS20>(item.Item)).pICMS, cultura),
                vICMS = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS20>(SerializarDeserializarXml.Serialize<TImpICMS20>(item.Item)).vICMS, cultura)
            };
        }
        /// <summary>
        /// This variant carries only CST, so no culture is needed and every other field of the
        /// returned model keeps its default.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMS45(TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMS45>(SerializarDeserializarXml.Serialize<TImpICMS45>(item.Item)).CST.ToString())
            };
        }
        /// <summary>
        /// Fills only CST, vBCSTRet, vICMSSTRet, pICMSSTRet and vCred. vBC, pICMS and vICMS stay at
        /// their defaults for this variant.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMS60(CultureInfo cultura, TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMS60>(SerializarDeserializarXml.Serialize<TImpICMS60>(item.Item)).CST.ToString()),
                vBCSTRet = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS60>(SerializarDeserializarXml.Serialize<TImpICMS60>(item.Item)).vBCSTRet, cultura),
                vICMSSTRet = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS60>(SerializarDeserializarXml.Serialize<TImpICMS60>(item.Item)).vICMSSTRet, cultura),
                pICMSSTRet = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS60>(SerializarDeserializarXml.Serialize<TImpICMS60>(item.Item)).pICMSSTRet, cultura),
                vCred = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS60>(SerializarDeserializarXml.Serialize<TImpICMS60>(item.Item)).vCred, cultura),
            };
        }
        /// <summary>
        /// Combines the fields of the ICMS20 builder with vCred, giving the widest model of all the
        /// variants.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMS90(CultureInfo cultura, TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMS90>(SerializarDeserializarXml.Serialize<TImpICMS90>(item.Item)).CST.ToString()),
                pRedBC = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS90>(SerializarDeserializarXml.Serialize<TImpICMS90>(item.Item)).pRedBC, cultura),
                vBC = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS90>(SerializarDeserializarXml.Serialize<TImpICMS90>(item.Item)).vBC, cultura),
                pICMS = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS90>(SerializarDeserializarXml.Serialize<TImpICMS90>(item.Item)).pICMS, cultura),
                vICMS = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS90>(SerializarDeserializarXml.Serialize<TImpICMS90>(item.Item)).vICMS, cultura),
                vCred = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMS90>(SerializarDeserializarXml.Serialize<TImpICMS90>(item.Item)).vCred, cultura)
            };
        }
        /// <summary>
        /// Values go into the OutraUF-specific properties instead of vBC, pICMS and vICMS, which
        /// stay at their defaults. Code that reads the model must look at these properties for this
        /// variant.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMSOutraUF(CultureInfo cultura, TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMSOutraUF>(SerializarDeserializarXml.Serialize<TImpICMSOutraUF>(item.Item)).CST.ToString()),
                pRedBCOutraUF = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMSOutraUF>(SerializarDeserializarXml.Serialize<TImpICMSOutraUF>(item.Item)).pRedBCOutraUF, cultura),
                vBCOutraUF = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMSOutraUF>(SerializarDeserializarXml.Serialize<TImpICMSOutraUF>(item.Item)).vBCOutraUF, cultura),
                pICMSOutraUF = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMSOutraUF>(SerializarDeserializarXml.Serialize<TImpICMSOutraUF>(item.Item)).pICMSOutraUF, cultura),
                vICMSOutraUF = Convert.ToDecimal(SerializarDeserializarXml.Deserialize<TImpICMSOutraUF>(SerializarDeserializarXml.Serialize<TImpICMSOutraUF>(item.Item)).vICMSOutraUF, cultura)
            };
        }
        /// <summary>
        /// indSN is copied as text through ToString rather than converted to decimal, which is why
        /// this builder takes no culture.
        /// </summary>
        private static FatImpostosCTeModel ValidarTipoImpostoICMSSN(TImp item)
        {
            return new FatImpostosCTeModel()
            {
                CST = FatFuncoesXmlModulo.RetornarCodigoTributacao(SerializarDeserializarXml.Deserialize<TImpICMSSN>(SerializarDeserializarXml.Serialize<TImpICMSSN>(item.Item)).CST.ToString()),
                indSN = SerializarDeserializarXml.Deserialize<TImpICMSSN>(SerializarDeserializarXml.Serialize<TImpICMSSN>(item.Item)).indSN.ToString()
            };
        }
    }
}
