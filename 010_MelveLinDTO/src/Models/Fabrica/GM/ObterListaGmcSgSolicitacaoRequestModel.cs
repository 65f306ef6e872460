/*
 * Filter for listing requests of one NroOs, given Empresa, Revenda and the ScLinha text.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterListaGmcSgSolicitacaoRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string ScLinha { get; set; }
    }
}
