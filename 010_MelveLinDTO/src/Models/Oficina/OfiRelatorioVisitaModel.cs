/*
 * Summary row of a visit report for listing: key fields, issue date, client, service order, city,
 * mechanic and the approval and send data, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRelatorioVisitaModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NroRelatorio { get; set; }
    public DateTime? DtaEmissao { get; set; }
    public int Cliente { get; set; }
    public int NroOs { get; set; }
    public string Cidade { get; set; }
    public int Mecanico { get; set; }
    public DateTime? DtaAprovacao { get; set; }
    public int UsuAprovacao { get; set; }
    public DateTime? DtaEnvio { get; set; }
}
