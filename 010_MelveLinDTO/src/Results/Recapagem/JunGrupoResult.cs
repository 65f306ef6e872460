/*
 * Represents an item group with an ERP integer code, a description and a cdGrupoApollo string
 * code.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunGrupoResult
    {
        public int cdGrupoErp { get; set; }
        public string descricao { get; set; }
        public string cdGrupoApollo { get; set; }
    }
}
