/*
 * Input parameters: Empresa and Revenda bounded by Range, an optional date window, and a code
 * naming which date the window uses.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoVeiculoNfVendaCigParametrosModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public DateTime? PeriodoDataInicial { get; set; }
        public DateTime? PeriodoDataFinal { get; set; }
        /// <summary>
        /// The pattern must match the whole text of the number, so 1 passes while 12 fails, because
        /// only "1" matches.
        /// </summary>
        [Required]
        [RegularExpression(@"[012]", ErrorMessage = "Apenas números entre [0...2]: 0 -> Entrega do veículo 1 -> Venda do veículo 2 -> Transferência do veículo")]
        public int PeriodoDataUtilizar { get; set; }
    }
}
