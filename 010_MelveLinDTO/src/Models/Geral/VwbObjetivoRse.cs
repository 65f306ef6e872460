/*
 * Adds the required Id to VwbObjetivoRseBase, as FatObjetivoGas does for FatObjetivoGasBase.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class VwbObjetivoRse : VwbObjetivoRseBase
    {
        [Required]
        public int Id { get; set; }
    }
}
