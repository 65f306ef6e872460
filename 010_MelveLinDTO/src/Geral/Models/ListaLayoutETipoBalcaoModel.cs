/*
 * Pairs a list of GerLayoutDocumentosBalcaoModel layouts with a list of ListaSelectModel entries
 * for document types.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Geral.Models
{
    public class ListaLayoutETipoBalcaoModel
    {
        public List<GerLayoutDocumentosBalcaoModel> ListaLayouts { get; set; }
        public List<ListaSelectModel> ListaTiposDocumento { get; set; }
    }
}
