/*
 * One tool with its description and a long quantity.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class GetMovimentoFerramentaResponseModel
    {
        public string DesFerramenta { get; set; }
        public string Ferramenta { get; set; }
        public long Qtd { get; set; }
    }
}
