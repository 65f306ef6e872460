/*
 * Uses the same key as the save request, but here Passo is an int instead of a
 * PassoCheckListMecanicoResponse.
 */
using MelveLin.DTO.Requests.Mobile;

namespace MelveLin.DTO.Requests.Oficina
{
  public class ObterChecklistMecanicoRequest
  {
    public FilialRequest Filial { get; set; }
    public int OrdemServico { get; set; }
    public int NroCheckin { get; set; }
    public int Passo { get; set; }
    public string CodUser { get; set; }
  }
}
