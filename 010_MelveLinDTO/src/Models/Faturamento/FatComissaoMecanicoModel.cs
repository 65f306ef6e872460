/*
 * Adds a formula, a one-char Padrao flag and a commission code to the six-field rule key.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoModel : FatComissaoMecanicoBaseModel
    {
        public string Formula { get; set; }
        public char Padrao { get; set; }
        public int CodComissao { get; set; }
    }
}
