/*
 * Describes one payment terminal registration for an Empresa and Revenda: id, description, printer
 * brand, model, serial number, software version and sellers.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class CadastroMaquininhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Vendedores is one string here, whereas FatCadastroPosVendedoresModel links one seller
        /// per row to an IdPos.
        /// </summary>
        public string Vendedores { get; set; }
        public int IdPos { get; set; }
        public int CodigoMd5 { get; set; }
        public string DesPos { get; set; }
        public string MarcaImpressora { get; set; }
        public string ModeloPos { get; set; }
        public int NumeroSerie { get; set; }
        public string VersaoSoftwareBasico { get; set; }
    }
}
