/*
 * Sends Empresa, Revenda and three flag characters, and gets back AliqIcmsDiferRev, the
 * TipoDiferIcmsMgSp flag and whether that flag stays editable.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DiferencialIcmsClickRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char? TipoDiferIcmsMgSp { get; set; }
        public char? DiferencialIcms { get; set; }
        public char? NotaProdutoImportado { get; set; }
    }

    public class DiferencialIcmsClickResult
    {
        public decimal AliqIcmsDiferRev { get; set; }
        public char? TipoDiferIcmsMgSp { get; set; }
        public bool TipoDiferIcmsMgSpEnabled { get; set; }
    }
}
