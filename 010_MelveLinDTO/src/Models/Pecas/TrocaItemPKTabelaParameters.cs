/*
 * Describes an item key swap in one table for a part substitution.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class TrocaItemPKTabelaParameters {
        public RealizaSubstituicaoPecasRequest InfoSubstituicaoPeca { get; set; }
        public string Tabela { get; set; }
        public string NomeCampoItem { get; set; }
        public string CampoChave { get; set; }
        public char UsaRevenda { get; set; }
        public string[] SomarCampos { get; set; }
        /// <summary>
        /// Kept apart from SomarCampos; nothing here keeps it equal to that array's length.
        /// </summary>
        public int NumSomarCampos { get; set; }
    }
}
