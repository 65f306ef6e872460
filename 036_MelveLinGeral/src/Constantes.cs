using MelveLin.DTO.Models.Geral.Compartilhado;

namespace MelveLin.Geral
{
    /// <summary>
    /// Fixed values the general functions pass to the fiscal and selection routines.
    /// </summary>
    public static class Constantes
    {
        /// <summary>
        /// Item type of a part in the CFOP lookup (GerRetornaCodigoFiscalDeOperacao.RetornaCFO: "S" is a service).
        /// </summary>
        public const string Peca = "P";

        /// <summary>
        /// The 'N' of the S/N flags.
        /// </summary>
        public const char Nao = 'N';

        /// <summary>
        /// Separators of the SelRegistro keys: field (empresa.revenda) and record.
        /// </summary>
        public const string PONTO = ".";
        public const string VIRGULA = ",";

        /// <summary>
        /// Menus that stand for a whole application in GER_USUARIO_MENU.
        /// </summary>
        public enum TIPOMENU
        {
            /// <summary>
            /// The showroom application (MelveLinGestaoShowroom), by its application code.
            /// </summary>
            GestaoShowroom = (int)BeltaroAppEnum.VendasFAA
        }
    }
}
