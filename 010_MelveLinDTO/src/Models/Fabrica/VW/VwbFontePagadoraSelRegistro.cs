/*
 * Search-selection record that adds Empresa and Revenda to the inherited BuscaSelRegistro fields.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbFontePagadoraSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
    }
}
