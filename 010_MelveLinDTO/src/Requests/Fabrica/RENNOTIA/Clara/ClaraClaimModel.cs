/*
 * Describes a warranty claim and its line items as Newtonsoft.Json writes them: JsonProperty maps
 * each Portuguese-named property to an English key, such as Chassi to finOrVin and NroOs to
 * repairOrderNumber. ClaraClaimModel holds the claim header plus lists of PecaInstaladaModel,
 * ServicoClaraModel, CustoAdicionalClaraModel and ArquivoAnexoClara items.
 * NullValueHandling.Ignore drops a key when its value is null, which can only happen for strings
 * and lists.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class ClaraClaimModel
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("gsId")]
        public string GsId { get; set; }

        /// <summary>
        /// The key differs from the property name: TipoReparo is sent as claimType.
        /// </summary>
        [JsonProperty("claimType")]
        public string TipoReparo { get; set; }

        /// <summary>
        /// A bool cannot be null, so otcPart is written on every claim, as false when unset.
        /// </summary>
        [JsonProperty("otcPart")]
        public bool OtcPart { get; set; }  

        /// <summary>
        /// With Ignore, a null category leaves productCategory out of the JSON instead of sending
        /// null.
        /// </summary>
        [JsonProperty("productCategory", NullValueHandling = NullValueHandling.Ignore)]
        public string CategoriaProduto { get; set; }

        [JsonProperty("finOrVin")]
        public string Chassi { get; set; }

        [JsonProperty("dealerClaimNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string NroSg { get; set; }

        [JsonProperty("repairOrderNumber")]
        public string NroOs { get; set; }

        [JsonProperty("dealerComments", NullValueHandling = NullValueHandling.Ignore)]
        public string ComentariosSg { get; set; }

        [JsonProperty("regularlyMaintained")]
        public bool IndicadorManutRegular { get; set; }  

        [JsonProperty("partNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string DesPecaReposicao { get; set; }

        /// <summary>
        /// Dates travel as plain strings, so their format is whatever the caller puts in; nothing
        /// here converts them.
        /// </summary>
        [JsonProperty("partPurchaseDate", NullValueHandling = NullValueHandling.Ignore)]
        public string DtaPecaReposicao { get; set; }

        [JsonProperty("damageCode")]
        public string CodDefeito { get; set; }

        [JsonProperty("repairStartDate")]
        public string DtaReparo { get; set; }

        [JsonProperty("repairEndDate")]
        public string DtaReparoFinal { get; set; }

        /// <summary>
        /// A long can never be null, so Ignore never drops this key: an unset value goes out as
        /// mileageStartRepair 0, and the same holds for the other two mileage fields.
        /// </summary>
        [JsonProperty("mileageStartRepair", NullValueHandling = NullValueHandling.Ignore)]
        public long QuilometragemInicioReparo { get; set; }

        [JsonProperty("mileageEndRepair", NullValueHandling = NullValueHandling.Ignore)]
        public long QuilometragemFinalReparo { get; set; }

        [JsonProperty("mileageAtPartPurchase", NullValueHandling = NullValueHandling.Ignore)]
        public long QuilometragemRep { get; set; }

        [JsonProperty("causalPart", NullValueHandling = NullValueHandling.Ignore)]
        public string PecaCausadora { get; set; }

        [JsonProperty("breakdownIndicator", NullValueHandling = NullValueHandling.Ignore)]
        public string IndicadorAvaria { get; set; }

        /// <summary>
        /// Both part lists use PecaInstaladaModel; a null list is omitted, while an empty list is
        /// written as [].
        /// </summary>
        [JsonProperty("installedOEMParts", NullValueHandling = NullValueHandling.Ignore)]
        public List<PecaInstaladaModel> ListaPecasFabricaInstaladas { get; set; }

        [JsonProperty("nonOEMParts", NullValueHandling = NullValueHandling.Ignore)]
        public List<PecaInstaladaModel> ListaPecasOutrosInstaladas { get; set; }      

        [JsonProperty("labor", NullValueHandling = NullValueHandling.Ignore)]
        public List<ServicoClaraModel> ListaServicos { get; set; }  

        [JsonProperty("otherCost", NullValueHandling = NullValueHandling.Ignore)]
        public List<CustoAdicionalClaraModel> ListaCustosAdicionais { get; set; }  

        /// <summary>
        /// With no NullValueHandling of its own, a null attachment list is handled as the
        /// serializer settings in use decide.
        /// </summary>
        [JsonProperty("attachments")]
        public List<ArquivoAnexoClara> ListaAnexos { get; set; }

    }


    /// <summary>
    /// One part line; Quantidade is a double, so a fractional amount such as 1.5 is sent as 1.5.
    /// </summary>
    public class PecaInstaladaModel
    {
        [JsonProperty("partNumber")]
        public string CodPeca { get; set; }

        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        /// <summary>
        /// NetPrice is a double and cannot be null, so it is written even when unset, as 0.
        /// </summary>
        [JsonProperty("netPrice", NullValueHandling = NullValueHandling.Ignore)]
        public double NetPrice { get; set; }

        [JsonProperty("serialNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string NroSerie { get; set; }

        [JsonProperty("quantity")]
        public double Quantidade { get; set; }

        /// <summary>
        /// externalId appears on parts, labor and other-cost items alike.
        /// </summary>
        [JsonProperty("externalId", NullValueHandling = NullValueHandling.Ignore)]
        public string IdExterno { get; set; }

    }

    /// <summary>
    /// Labor line; Valor goes out as totalLabor and is written even when 0.
    /// </summary>
    public class ServicoClaraModel 
    {
        [JsonProperty("operationCode")]
        public string CodigoOperacao { get; set; }

        [JsonProperty("totalLabor")]
        public double Valor { get; set; }

        [JsonProperty("additionalLaborDescription", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        [JsonProperty("reasonForAdditionalLabor", NullValueHandling = NullValueHandling.Ignore)]
        public string Motivo { get; set; }
        
        [JsonProperty("externalId", NullValueHandling = NullValueHandling.Ignore)]
        public string IdExterno { get; set; }
    }

    /// <summary>
    /// Other-cost line in which every key carries Ignore, yet CustoTotal, a double, is still
    /// written, as 0 when unset.
    /// </summary>
    public class CustoAdicionalClaraModel
    {
        [JsonProperty("costCategoryType", NullValueHandling = NullValueHandling.Ignore)]
        public string TipoCategoriaCusto { get; set; }

        [JsonProperty("taxCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CodImposto { get; set; }

        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        [JsonProperty("totalCost", NullValueHandling = NullValueHandling.Ignore)]
        public double CustoTotal { get; set; }

        [JsonProperty("externalId", NullValueHandling = NullValueHandling.Ignore)]
        public string IdExterno { get; set; }

    }    

    /// <summary>
    /// Attachment reference holding only a path string, sent as attachmentPath.
    /// </summary>
    public class ArquivoAnexoClara
    {
        [JsonProperty("attachmentPath")]
        public string CaminhoArquivo { get; set; }
    }
}
