/*
 * Holds one importable model row, built by ObterListaImportarModelo and ImportarModelo, whose
 * properties bind by name to insert parameters.
 */
namespace MelveLin.Oficina.Modulo
{
    public class ImportarModelo
    {
        public string Marca { get; set; }
        public string DesFamilia { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
    }
}
