/*
 * Extends the BuscaSelRegistro search request with a company and a flag that allows choosing
 * several records.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaBuscaSelregistro : BuscaSelRegistro
    {
        [Required]
        public bool MultiplaEscolha { get; set; }
        [Required]
        public int Empresa { get; set; }
    }
}
