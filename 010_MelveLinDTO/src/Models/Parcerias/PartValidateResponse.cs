/*
 * PartSearchModel is a flat row describing a stocked item: company, branch, distributor, category,
 * price, description, substitute and balance. The other types form the search response tree:
 * Header, then DataArea.ComponentList.Parts.Part, a list of PartResponseModel. PartResponseModel
 * has one constructor, which copies each argument to the matching property, so every instance is
 * created with all seven values. The response header defaults to a SUCCESS status with an empty
 * description, so only a failure needs to change it.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class PartSearchModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Distribuidor { get; set; }
        public string Categoria { get; set; }
        public int? ItemEstoque { get; set; }
        /// <summary>
        /// ItemEstoque and ItemEstoqueSubstituto are nullable, so an item with no substitute holds
        /// null rather than 0.
        /// </summary>
        public int? ItemEstoqueSubstituto { get; set; }
        public string ItemSubstituto { get; set; }
        public string ItemEstoquePublico { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public string DescricaoItemEstoque { get; set; }
        public int Quantidade { get; set; }
        public decimal Saldo { get; set; }
    }
    public class PartSearchResponseModel
    {
        // Level 1
        public PartSearchHeaderResModel Header { get; set; }
        // Level 1
        public PartSearchAreaResponseModel DataArea { get; set; }
    }
    public class PartSearchHeaderResModel
    {
        /// <summary>
        /// A header left untouched reports success; code that meets an error overwrites both
        /// fields.
        /// </summary>
        public string Status { get; set; } = "SUCCESS";
        public string ReturnCodeDescription { get; set; } = "";
    }
    public class PartSearchAreaResponseModel
    {
        /// Level 0
        public ComponentListModel ComponentList { get; set; }
    }
    public class ComponentListModel
    {
        public string RegionCode { get; set; }
        public string DistributorCode { get; set; }
        public PartModel Parts { get; set; }
    }
    public class PartModel
    {
        public List<PartResponseModel> Part { get; set; }
    }
    public class PartResponseModel
    {
        public PartResponseModel(string supersedeItem, decimal unitNetPrice, string description, string partNumber, string lineId, string productCode, int packageQuantity)
        {
            SupersedeItem = supersedeItem;
            UnitNetPrice = unitNetPrice;
            Description = description;
            PartNumber = partNumber;
            LineId = lineId;
            ProductCode = productCode;
            PackageQuantity = packageQuantity;
        }

        public string SupersedeItem { get; set; }
        public decimal UnitNetPrice { get; set; }
        public string Description { get; set; }
        public string PartNumber { get; set; }
        public string LineId { get; set; }
        public string ProductCode { get; set; }
        public int PackageQuantity { get; set; }
    }
}
