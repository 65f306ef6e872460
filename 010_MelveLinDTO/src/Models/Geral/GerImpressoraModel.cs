/*
 * Printer settings: company, dealer, printer name, Comando text, NroViasRomaneio copy count, and
 * single-char ImpressoraEtiqueta and ComandoCorte flags.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerImpressoraModel
    {
        public char ImpressoraEtiqueta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Impressora { get; set; }
        public string Comando { get; set; }
        public int NroViasRomaneio { get; set; }
        public char ComandoCorte { get; set; }
    }
}
