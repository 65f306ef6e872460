/*
 * A request made of four ints, Empresa, Revenda, Ano and Mes, with no range checks.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class CarregaQuesitoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
    }
}
