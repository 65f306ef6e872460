/*
 * Carries the Empresa and Revenda ids, with the selection passed as one Selecionados string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecAgrupaItensRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
