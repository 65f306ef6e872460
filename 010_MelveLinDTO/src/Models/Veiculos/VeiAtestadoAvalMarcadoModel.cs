/*
 * Marks one record, found by Empresa and Codigo, with a single-char Ativo value.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiAtestadoAvalMarcadoModel
    {
        public char Ativo { get; set; }
        public int Empresa { get; set; }
        public int Codigo { get; set; }
    }
}
