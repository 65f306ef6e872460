/*
 * Checklist item result read back for display.
 */
using Newtonsoft.Json;

namespace MelveLin.Oficina.CheckinOficina;

public class CodigoItemChecklistApolloVWModel
{
    [JsonIgnore]
    public int ID_CATEGORIA { get; set; }

    [JsonIgnore]
    public string REPARAR_DB { get; set; }

    [JsonIgnore]
    public string ITEM_OK { get; set; }
    public int CodigoItemChecklist { get; set; }
    /// <summary>
    /// Ok and Reparar are derived from the hidden ITEM_OK and REPARAR_DB columns; only an exact,
    /// case-sensitive "S" gives true, so "N", "s" or null all give false.
    /// </summary>
    public bool Ok { get => ITEM_OK == "S"; }
    public bool Reparar { get => REPARAR_DB == "S"; }
    public int IdOpcaoNOK { get; set; }
    public List<EvidenciaVWModel> Evidencias { get; set; } = new();
}
