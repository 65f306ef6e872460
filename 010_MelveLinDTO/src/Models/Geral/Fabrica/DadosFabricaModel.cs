/*
 * Carries just two integers, Empresa and Revenda, and no other data.
 */
namespace MelveLin.DTO.Models.Geral.Fabrica
{
    public class DadosFabricaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
