/*
 * Holds a user number, a name, a seller code and reception hours. All four are nullable, so any of
 * them may be missing.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class UsuarioGetAux
    {
        public int? Usuario { get; set; }
        public string? Nome { get; set; }
        public string? Vendedor { get; set; }
        public int? HorarioRecepcao { get; set; }
    }
}
