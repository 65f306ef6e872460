/*
 * Builds an update record for EtqLayoutCapa from new values and the original identifier. It keeps
 * the old IdLayout in OriginalIdLayout, so both the previous and the new IdLayout travel together
 * even when the key itself changes.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EtqLayoutCapaUpdateModel : EtqLayoutCapaModel
    {
        public int OriginalIdLayout { get; set; }


        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException.
        /// </summary>
        public EtqLayoutCapaUpdateModel(EtqLayoutCapaModel registroBase, EtqLayoutCapaBaseModel registroOriginal)
        {
            OriginalIdLayout = registroOriginal.IdLayout;

            IdLayout = registroBase.IdLayout;
            Nome = registroBase.Nome;
            ResolucaoZebra = registroBase.ResolucaoZebra;
            DtaAlteracao = registroBase.DtaAlteracao;
            UsuarioAlteracao = registroBase.UsuarioAlteracao;
            LarguraRolo = registroBase.LarguraRolo;
            MargemEsquerda = registroBase.MargemEsquerda;
            EspacoEtiquetas = registroBase.EspacoEtiquetas;
            QtdColunas = registroBase.QtdColunas;
            LarguraEtiqueta = registroBase.LarguraEtiqueta;
            AlturaEtiqueta = registroBase.AlturaEtiqueta;
        }

    }

}
