/*
 * Selects one request by Empresa, Revenda, NroOs and NroSolicitacao, with NroSolicitacao sent as a
 * string.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class ObterRegistroHdSgSolicitacaoRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string NroSolicitacao { get; set; }
    }
}
