using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Selection filter for the special-needs list; only the already selected codes are sent.
    /// </summary>
    public class SelRegistroNecessidadesEspeciais : BuscaSelRegistro
    {
    }
}
