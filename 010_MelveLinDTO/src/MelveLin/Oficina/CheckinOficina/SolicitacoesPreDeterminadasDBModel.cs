/*
 * Raw row for a predetermined request, with every text column nullable.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class SolicitacoesPreDeterminadasDBModel
{
    public int Id { get; set; }
    public string? Processo { get; set; }
    public string? Id_Processo { get; set; }
    public string? Descricao { get; set; }
    public string? Campo_Op1 { get; set; }
}
