/*
 * Describes where one label field's data comes from and how it is sized and printed, including an
 * optional field type and a barcode type.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class CamposEtiquetasModel
    {
        public int IdCampo { get; set; }
        public string Nome { get; set; }
        public string Tabela { get; set; }
        public string Campo { get; set; }
        public TipoCamposEtiqueta? Tipo { get; set; }
        public int Tamanho { get; set; }
        public int Decimais { get; set; }
        public TipoCodigoBarras TipoBarras { get; set; }
        public string PropertyName { get; set; }

    }
}
