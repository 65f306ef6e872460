/*
 * Checklist category with its description, image URL and items, as offered on the check-in form;
 * Itens starts empty.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace MelveLin.Oficina.CheckinOficina;

public class ItemChecklistCategoriaVWModel
{
    public int CodigoCategoria { get; set; }
    public string DescricaoCategoria { get; set; }
    public string UrlImagem { get; set; }
    public List<ItemChecklistVWModel> Itens { get; set; } = new();
}
