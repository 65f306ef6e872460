using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Filter of the selection of the WMS shipping strategies of one branch; Selecionados (from
    /// the base) holds the keys already chosen.
    /// </summary>
    public class SelRegistroWms : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
