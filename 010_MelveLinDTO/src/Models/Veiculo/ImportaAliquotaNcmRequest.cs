/*
 * Input and output of an NCM rate lookup. The request sends the NCM, its segment and the
 * imported-product flag. Every rate in the result is nullable, so a rate that is not returned
 * stays null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ImportaAliquotaNcmRequest
    {
        // Input 
        // [dbo].[usp_MelveLin_GetValAliquotaNcm]
        public long? Ncm { get; set; }
        public int? SegmentoNCM { get; set; }
        public bool NotaProdutoImportado { get; set; }
    }

    public class ImportaAliquotaNcmResult
    {
        // Output 
        // [dbo].[usp_MelveLin_GetValAliquotaNcm] 
        public decimal? PctIIVei { get; set; }
        public decimal? AliqPis { get; set; }
        /// <summary>
        /// PctCofinsVeiculo and AliqMajoracaoCofins are double, while the other rates are decimal.
        /// </summary>
        public double? PctCofinsVeiculo { get; set; }
        public decimal? PctBasePis { get; set; }
        public decimal? AliqCofins { get; set; }
        public decimal? PctBaseCofins { get; set; }
        public double? AliqMajoracaoCofins { get; set; }
    }
}
