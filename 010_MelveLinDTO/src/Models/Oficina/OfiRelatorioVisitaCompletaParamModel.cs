/*
 * Search filter for visit reports: company and Revenda are required, the rest optional, including
 * a flag for reports without a service order, issue and service-order date ranges and approval and
 * email-send situations. Mecanico is a string here, unlike the integer in the report models.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaCompletaParamModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    public bool? SemVinculoOS { get; set; }
    public int? NroOS { get; set; }
    public int? NroRelatorio { get; set; }
    public int? Cliente { get; set; }
    public string Mecanico { get; set; } = null!;
    public DateTime? DtaEmissaoIni { get; set; }
    public DateTime? DtaEmissaoFim { get; set; }
    public DateTime? DtaOsIni { get; set; }
    public DateTime? DtaOsFim { get; set; }
    public int? SitAprovacao { get; set; }
    public int? SitEnvioEmail { get; set; }

}
