/*
 * Holds four flags: one enables the Pis and Cofins group and three control visibility. Each flag
 * defaults to false when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VariaveisControleTelaItemNota
    {
        public bool GbxPisCofinsEnabled { get; set; }
        public bool DropDownSomaIcmsretTotalNotaVisible { get; set; }
        public bool ImpostoImportacaoVisible { get; set; }
        public bool ValFreteVisible { get; set; }
    }
}
