/*
 * Check-in data submitted for saving: vehicle, consultant, fuel level, mileage, prisma number and
 * color, notes, requests, checklist results and evidence. Most scalar fields are nullable, and the
 * annotations bound their lengths and ranges.
 */
using MelveLin.DTO.Models.Mobile;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Oficina.CheckinOficina;

public class ManterCheckinModel
{
    [Range(0, 9999999999)]
    public int CodigoCheckin { get; set; }

    [Range(0, 99999999999)]
    public long? CodigoTipoVeiculo { get; set; }

    [MaxLength(8)]
    public string? PlacaVeiculo { get; set; }

    [MaxLength(50)]
    public string? Veiculo { get; set; }

    [MaxLength(100)]
    public string? Proprietario { get; set; }

    public string? CodigoConsultor { get; set; }
    
    public string? NomeConsultor { get; set; }

    /// <summary>
    /// The attribute checks the value's text and needs a full match, so only single digits 0 to 8
    /// pass; 9 or 10 fail, and null is accepted.
    /// </summary>
    [RegularExpression("[0-8]", ErrorMessage = "0 -> Vazio  1 -> 1/4  2 -> 1/2  3 -> 3/4  4 -> Cheio  5 -> 1/8  6 -> 3/8  7 -> 5/8  8 -> 7/8")]
    public int? NivelCombustivel { get; set; }

    [Range(0, 99999999)]
    public int? Quilometragem { get; set; }

    [Range(0, 999)]
    public int? NumeroPrisma { get; set; }

    [MaxLength(8)]
    public string? CorPrisma { get; set; }

    public string? DataHora { get; set; }

    [MaxLength(150)]
    public string? Observacao { get; set; }

    public VeiculoClienteManterCheckinModel? VeiculoCliente { get; set; }

    public List<SolicitacaoManterCheckinModel> Solicitacoes { get; set; } = new();

    /// <summary>
    /// Checklist results arrive in two forms, a flat list of code strings and a per-category list;
    /// evidence likewise comes both as a list and as the raw string in JsonEvidencia.
    /// </summary>
    public List<string> CodigosItemChecklist { get; set; } = new List<string>();
    
    public List<CodigoItemChecklistCategoriaModel> CodigosItemChecklistCategoria { get; set; } = new List<CodigoItemChecklistCategoriaModel>();

    public List<EvidenciaManterCheckinModel> Evidencias { get; set; } = new List<EvidenciaManterCheckinModel>();
    public string? JsonEvidencia { get; set; }
}
