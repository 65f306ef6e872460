/*
 * Sends ListaUsuarios as one string for an int Bonus, which VeiBonusUsuarioResultModel holds as a
 * string.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiRequestInsereUsuariosModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string ListaUsuarios { get; set; }
    }
}
