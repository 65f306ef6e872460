/*
 * Selection request by Empresa and Revenda, with optional preselected values, a MultiplaEscolha
 * flag and a ConsideraProdutivoWhere character.
 */
namespace MelveLin.DTO.Models.Oficina;

public class SelRegistroTipoServicoEmpRev
{
    public int Empresa { get; set; }
  
    public int Revenda { get; set; }

    public string? Selecionados { get; set; }
    public bool MultiplaEscolha { get; set; }
    public char ConsideraProdutivoWhere { get; set; }
    public string? EmpresaRevenda { get; set; }
}
