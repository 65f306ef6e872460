/*
 * Flattens a CacSelecaoModel of new values and a CacSelecaoBaseModel key into one object, so the
 * new key and the old key travel together.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row.
    /// </summary>
    public class CacSelecaoUpdateModel : CacSelecaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalPastaSelecao { get; set; }
        public long OriginalSelecao { get; set; }

        /// <summary>
        /// Both arguments must be non-null, or reading them throws a NullReferenceException; there
        /// is no parameterless constructor.
        /// </summary>
        public CacSelecaoUpdateModel(CacSelecaoModel registro, CacSelecaoBaseModel identificadorRegistro)
        {
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            PastaSelecao = registro.PastaSelecao;
            Selecao = registro.Selecao;
            DesSelecao = registro.DesSelecao;
            TipoSelecao = registro.TipoSelecao;
            DtaSelecao = registro.DtaSelecao;
            CartaEnviada = registro.CartaEnviada;
            EmailEnviado = registro.EmailEnviado;
            Usuario = registro.Usuario;
            PossibilidadeSms = registro.PossibilidadeSms;
            // For example registro.Selecao 8 with identificadorRegistro.Selecao 5 gives Selecao 8
            // and OriginalSelecao 5, so a change of key is carried.
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalPastaSelecao = identificadorRegistro.PastaSelecao;
            OriginalSelecao = identificadorRegistro.Selecao;
        }
    }
}
