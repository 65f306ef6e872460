using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe utilizada para consulta que retorna os valores da procedure uspFAT_RETORNA_PCT_PIS_PCT_COFINS
    /// </summary>
    public class ConsultaRetornaPctPisPctCofins
    {
        /// <summary>
        /// Cód fiscal da operação
        /// </summary>
        [Required][Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CODFISCAL_OPERACAO")]
        public int CodfiscalOperacao { get; set; }

        /// <summary>
        /// Porcentagem PIS
        /// </summary> 
        [Column("PCT_PIS")]
        public double? PctPis { get; set; }

        /// <summary>
        /// Porcentagem COFINS
        /// </summary> 
        [Column("PCT_COFINS")]
        public double? PctCofins { get; set; }
    }
}
