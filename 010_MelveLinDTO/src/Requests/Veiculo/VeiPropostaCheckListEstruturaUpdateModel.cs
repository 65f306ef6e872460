/*
 * Pairs the new checklist data with the VeiPropostaCheckListBaseModel key of the record being
 * updated.
 */
namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiPropostaCheckListEstruturaUpdateModel
    {
        public VeiPropostaCheckListModel NovosDadosRegistro { get; set; }
        public VeiPropostaCheckListBaseModel IdentificadorRegistro { get; set; }
    }
}
