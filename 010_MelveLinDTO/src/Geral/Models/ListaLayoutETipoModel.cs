/*
 * Pairs GerLayoutDocumentosModel layouts with ListaSelectModel document-type entries; both lists
 * are null until assigned.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Geral.Models
{
    public class ListaLayoutETipoModel
    {
        public List<GerLayoutDocumentosModel> ListaLayouts { get; set; }
        public List<ListaSelectModel> ListaTiposDocumento { get; set; }
    }
}
