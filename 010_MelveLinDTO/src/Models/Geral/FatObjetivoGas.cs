/*
 * Adds the required Id to FatObjetivoGasBase; Required on an int is met by any value, including 0.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatObjetivoGas : FatObjetivoGasBase
    {
        [Required]
        public int Id { get; set; }
    }
}
