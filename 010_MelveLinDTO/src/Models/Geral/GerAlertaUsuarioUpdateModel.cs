/*
 * Update payload for a user alert that keeps the old key next to the new one.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerAlertaUsuarioUpdateModel : GerAlertaUsuarioModel
    {
        #region Original

        public long OriginalIdAlerta { get; set; }
        
        public int OriginalUsuario { get; set; }
        
        #endregion Original

        /// <summary>
        /// The Original fields take the key from registroOriginal and the plain fields take it from
        /// registroBase; only the key fields are copied.
        /// </summary>
        public GerAlertaUsuarioUpdateModel(GerAlertaUsuarioModel registroBase, GerAlertaUsuarioBaseModel registroOriginal)
        {
            #region Original

            OriginalIdAlerta = registroOriginal.IdAlerta;
        
            IdAlerta = registroBase.IdAlerta;
        
            OriginalUsuario = registroOriginal.Usuario;
        
            Usuario = registroBase.Usuario;
        
            #endregion Original

        }
    }
}
