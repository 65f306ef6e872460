/*
 * Pairs an int CodComissao with its DesComissao text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoCodComissaoModel
    {
        public int CodComissao { get; set; }
        public string DesComissao { get; set; }
    }
}
