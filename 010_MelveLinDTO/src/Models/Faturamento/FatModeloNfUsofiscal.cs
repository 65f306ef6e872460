/*
 * Maps the COD_MODELO_NF_USOFISCAL code and related columns: the base type holds only the Required
 * code, and the response type inherits it and adds the description and two integration flags, all
 * as strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatModeloNfUsofiscalBaseModel
    {
        [Required]
        [Column("COD_MODELO_NF_USOFISCAL")]
        public string CodModeloNfUsofiscal { get; set; }
    }

    public class FatModeloNfUsofiscalResponseModel : FatModeloNfUsofiscalBaseModel
    {
        [Column("DES_MODELO")]
        public string DesModelo { get; set; }

        [Column("INTEGRACAO_LIVRO_FISCAL")]
        public string IntegracaoLivroFiscal { get; set; }

        [Column("INTEGRA_SPED_PIS_COFINS")]
        public string IntegraSpedPisCofins { get; set; }
    }
}
