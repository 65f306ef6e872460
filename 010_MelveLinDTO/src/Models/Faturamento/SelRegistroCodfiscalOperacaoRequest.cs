/*
 * Empresa and Revenda with the Selecionados string, the same shape as the category request.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroCodfiscalOperacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
