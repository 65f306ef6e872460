/*
 * Plain selection input: an Empresa number and a Selecionados string, with no validation
 * attributes.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroFiltroTiposModel
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }

    }
}
