/*
 * Request read back for a check-in, extending SolicitacoesModel with deletion, prospection, items
 * and totals. The raw upper-case columns are hidden from Newtonsoft JSON and exposed through
 * converted properties.
 */
using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;

namespace MelveLin.Oficina.CheckinOficina;

public class SolicitacoesVWModel : SolicitacoesModel
{
    [JsonIgnore]
    public string EXCLUIDO { get; set; }
    /// <summary>
    /// True when EXCLUIDO is "S".
    /// </summary>
    public bool Excluida { get; set; }
    [JsonIgnore]
    public string TIPO_PROSPECT { get; set; }
    [JsonIgnore]
    public string DIAS_PROSPECT { get; set; }

    public int TipoClassificacao { get; set; }

    public string TipoProspeccao
    {
        get
        {
            // Maps the stored letter to a code string: "D" gives "0", "S" gives "1", "M" gives
            // "2"; any other value, including null or lower case, gives "-1".
            switch (TIPO_PROSPECT)
            {
                case "D":
                    return "0";
                case "S":
                    return "1";
                case "M":
                    return "2";
                default:
                    return "-1";
            }
        }
    }

    public string DiasProspeccao
    {
        get
        {
            // Passes the stored days through unchanged; null or empty becomes "-1", the same
            // no-value code TipoProspeccao uses.
            if (!string.IsNullOrEmpty(DIAS_PROSPECT))
            {
                return DIAS_PROSPECT;
            }
            else
            {
                return "-1";
            }
        }
    }

    public string? ProspectNroCheckin { get; set; }

    public string? ProspectNroSolicitacao { get; set; }

    public List<ItensSolicitacoesVWModel> Itens { get; set; } = new();

    public int CodigoItemChecklist { get; set; }

    public int CodigoExclusao { get; set; }

    public string DataExclusao { get; set; }


    public string DescricaoExclusao { get; set; }

    public string ValorTotal { get; set; }
    public string Status { get; set; }
}
