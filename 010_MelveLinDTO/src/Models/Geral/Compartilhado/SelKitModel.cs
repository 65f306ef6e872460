namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    /// <summary>
    /// Holds the kit status codes.
    /// </summary>
    public class SelKitModel
    {
        /// <summary>
        /// Each member's numeric value is its letter's character code, e.g. 'O' is 79, so a cast to
        /// char gives the status letter back.
        /// </summary>
        public enum TipoKit
        {
            ProcessadoOK = 'O' /*79*/,
            EnviadoComErro = 'E' /*69*/,
            NaoEnviadoPorProblemaDeConectividade = 'F' /*70*/,
            PendenteDeEnvio = 'P' /*80*/,
            Todos = 'T' /*84*/
        }
    }
}
