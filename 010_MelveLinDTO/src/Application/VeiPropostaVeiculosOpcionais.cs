/*
 * Holds one record of property values with no behaviour; the three price-like fields are nullable
 * decimals, while the int and long fields are non-nullable and default to 0 when absent.
 */
namespace MelveLin.DTO.Application
{
    public class VeiPropostaVeiculosOpcionais
    {
        public int OPCIONAL { get; set; }
        public string DES_OPCIONAL { get; set; }
        public int OPCIONAL_WEB_USADOS { get; set; }
        public string TORRE { get; set; }
        public long ID_ICARROS { get; set; }
        public int EMPRESA { get; set; }
        public string MODELO { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null and is kept distinct from 0.
        /// </summary>
        public decimal? VAL_OPCIONAL { get; set; }
        public string OPCIONAL_PUB { get; set; }
        public decimal? VAL_WEB { get; set; }
        public decimal? PRECO_INDEXADO { get; set; }
        public int OPCIONAL_USADO { get; set; }
        public int OPCIONAL_NOVO { get; set; }
        public int OPCIONAL_FVA_VW { get; set; }
        public string EDICAO { get; set; }
        public int ANO_MODELO { get; set; }
        public int REVENDA { get; set; }
        public int PROPOSTA { get; set; }
    }
}
