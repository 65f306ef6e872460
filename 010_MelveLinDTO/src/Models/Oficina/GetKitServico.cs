/*
 * Flat row linking a service kit to one service, with model year, the CodMo and CodMs codes,
 * DetEng, time unit, an authorization character and description fields.
 */
namespace MelveLin.DTO.Models.Oficina;
public class GetKitServico
{
    public int Empresa { get; set; }
    public int KsKit { get; set; }
    public int Servico { get; set; }
    public int AnoModelo { get; set; }
    public string CodMo { get; set; }
    public string CodMs { get; set; }
    public string DetEng { get; set; }
    public int UniTempo { get; set; }
    public int DesMo { get; set; }
    public char Autorizacao { get; set; }
    public string DesMs { get; set; }

}
