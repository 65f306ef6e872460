/*
 * Pairs NomeVendedor with a Nota that is held as a string.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SatisfacaoClienteModel
    {
        public string NomeVendedor { get; set; }
        public string Nota { get; set; }
    }
}
