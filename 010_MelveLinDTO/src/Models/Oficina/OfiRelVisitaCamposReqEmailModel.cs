/*
 * Visit report fields gathered for an email request: service order and report numbers, chassis,
 * inspection place, municipality, client contact, mechanic and the PossuiFicha text.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRelVisitaCamposReqEmailModel
{
    public int NroOs { get; set; }
    public int NroRelatorio { get; set; }
    public string Chassi { get; set; }
    public string LocalInspecao { get; set; }
    public string Municipio { get; set; }
    public string ContatoCliente { get; set; }
    public int? Cliente { get; set; }
    public int? Kilometragem { get; set; }
    public int? Mecanico { get; set; }
    public string PossuiFicha { get; set; }
}
