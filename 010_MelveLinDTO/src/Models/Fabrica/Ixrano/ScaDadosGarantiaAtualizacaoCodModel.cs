/*
 * Warranty update record variant that carries the situation as a code string of at most two
 * characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaAtualizacaoCodModel : ScaDadosGarantiaAtualizacaoModel
    {
        /// <summary>
        /// Unlike the other properties, a null or empty string does fail Required here.
        /// </summary>
        [Required]
        [MaxLength(2)]
        [Column("COD_SITUACAO_RR")]
        public string CodSituacaoRr { get; set; }

        public ScaDadosGarantiaAtualizacaoCodModel() { }
    }
}
