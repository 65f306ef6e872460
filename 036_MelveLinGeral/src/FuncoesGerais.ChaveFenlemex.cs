namespace MelveLin.Geral
{
    public partial class FuncoesGerais
    {
        /// <summary>
        /// The FENLEMEX name of SQLChaveCompostaCNPUtilsV2 (as FENLEMEXUtils names the CNPUtils
        /// helpers): the condition over PCampos for the records of PLista.
        /// </summary>
        public string SQLChaveCompostaFENLEMEXUtilsV2(string PLista, string PCampos, string SeparadorCampos = ".", string SeparadorRegistros = ",", string PFormato = "")
        {
            return SQLChaveCompostaCNPUtilsV2(PLista, PCampos, SeparadorCampos, SeparadorRegistros, PFormato);
        }
    }
}
