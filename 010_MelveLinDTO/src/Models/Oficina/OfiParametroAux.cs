/*
 * Holds four optional workshop settings: three single-character flags and a transaction-type code
 * of up to three characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiParametroAux
    {
        public char? UtilizaGarRecall { get; set; }
        public char? EmitirNFDescLivrGarantia { get; set; }
        [MaxLength(3)] public string TipoTransacaoNfDescLgar { get; set; }
        public char? GeraNfPecasCliBaixaEst { get; set; }
    }
}
