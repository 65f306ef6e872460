/*
 * Holds the same fields as FatCfopUfModel, but with lower-case names, decimal instead of double
 * for the six optional values, and no Column, Range or MaxLength attributes, so only the Required
 * checks apply.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class FatCfopUfModelOld
    {
        [Required]
        public int empresa { get; set; }

        [Required]
        public int revenda { get; set; }

        [Required]
        public int codfiscalOperacao { get; set; }

        [Required]
        public string uf { get; set; }

        public decimal? aliqIcmsUfDestino { get; set; }

        public decimal? aliqIcmsUfEnvolvi { get; set; }

        public decimal? aliqIcmsCombPobre { get; set; }

        public decimal? pctBase { get; set; }

        public decimal? perAcrescimoPartilha { get; set; }

        public decimal? aliqFcpSt { get; set; }
    }
}
