/*
 * Carries an IdRetornoGarantia of at least 1 and its item lines, each holding codes, descriptions,
 * the QtdeReclamado, QtdePago and QtdeDiferenca amounts, a Tipo, two return-item ids and an
 * optional Acao.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaReconsideracaoRequest
    {
        [Required(ErrorMessage = "O IdRetornoGarantia é obrigatório.")]
        [Range(1, 9999999999, ErrorMessage = "Campo IdRetornoGarantia pode ter no máximo 10 digitos")]
        public long IdRetornoGarantia { get; set; }
        /// <summary>
        /// Unattributed, so a null or empty list passes.
        /// </summary>
        public List<ScaDadosGarantiaReconsideracaoItensRequest> ItensReconsideracao { get; set; }
    }

    public class ScaDadosGarantiaReconsideracaoItensRequest
    {
        public int Linha { get; set; }
        public string DescLinha { get; set; }
        public string Item { get; set; }
        public string DescItem { get; set; }
        public double QtdeReclamado { get; set; }
        public double QtdePago { get; set; }
        /// <summary>
        /// Taken as sent; nothing here derives it from QtdeReclamado and QtdePago.
        /// </summary>
        public double QtdeDiferenca { get; set; }
        public char Tipo { get; set; }
        public long IdRetornoGarantiaItensPec { get; set; }
        public long IdRetornoGarantiaItensMo { get; set; }
        public char? Acao { get; set; }
    }
}
