/*
 * Lookup key of an inventory item: public code within company and Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorItemInventarioParametrosModel
    {
        public string ItemEstoquePub { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
