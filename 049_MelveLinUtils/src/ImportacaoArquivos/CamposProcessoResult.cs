/*
 * Plain property bag of three text values and one boolean, with no behavior of its own.
 */
namespace MelveLin.Utils.ImportacaoArquivos
{
    public class CamposProcessoResult
    {
        public string Descricao { get; set; }
        public string ColunaTabela { get; set; }
        public string CampoRef { get; set; }
        public bool Atualizavel { get; set; }
    }
}
