/*
 * Labels a BuscaResgateItemResult counter set with a string level identifier and its description.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateNivelResult: BuscaResgateItemResult
    {
        public string IdNivel { get; set; }

        public string DesNivel { get; set; }
    }
}
