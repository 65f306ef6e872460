/*
 * Identifies the Empresa, Revenda and Bandeira whose check-in form fields are loaded.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CarregarCamposCheckinApolloModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Bandeira { get; set; }
    }
}
