/*
 * One checklist item row; it also carries its category code, description and image URL, which are
 * hidden from Newtonsoft JSON output.
 */
using Newtonsoft.Json;

namespace MelveLin.Oficina.CheckinOficina;

public class ItemChecklistVWModel
{
    [JsonIgnore]
    public int CodigoCategoria { get; set; }

    [JsonIgnore]
    public string DescricaoCategoria { get; set; }

    [JsonIgnore]
    public string UrlImagem { get; set; }
    public int CodigoItemChecklist { get; set; }
    public string DescricaoItem { get; set; }
}
