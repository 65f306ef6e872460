/*
 * Pairs a required code of at most three characters with a description of at most 100, both mapped
 * to named columns. SelregistroModeloNfFiscal adds MultiplaEscolha to the base search type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Geral
{
    public class ModeloNFModel
    {
        [Required]
        [MaxLength(3)]
        [Column("COD_MODELO_NF_USOFISCAL")]
        public string CodModeloNfUsofiscal { get; set; }
        [MaxLength(100)]
        [Column("DES_MODELO")]
        public string DesModelo { get; set; }
    }
    public class SelregistroModeloNfFiscal : BuscaSelRegistro
    {
        public bool MultiplaEscolha { get; set; }
    }
}
