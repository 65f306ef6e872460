/*
 * Holds only the company and dealership pair.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class OfiCategoriaOsDadosAdicionais
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
    }
}
