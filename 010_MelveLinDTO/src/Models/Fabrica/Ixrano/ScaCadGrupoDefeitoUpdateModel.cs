using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class ScaCadGrupoDefeitoUpdateModel : ScaCadGrupoDefeitoModel
    {
        public int OriginalIdGrupoDefeito { get; set; }

        public ScaCadGrupoDefeitoUpdateModel(ScaCadGrupoDefeitoModel registroBase, ScaCadGrupoDefeitoBaseModel registroOriginal)
        {
            OriginalIdGrupoDefeito = registroOriginal.IdGrupoDefeito;
            IdGrupoDefeito = registroBase.IdGrupoDefeito;
            CodGrupoDefeito = registroBase.CodGrupoDefeito;
            Situacao = registroBase.Situacao;
            Descricao = registroBase.Descricao;
            DtaInativacao = registroBase.DtaInativacao;
        }
    }
}
