namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public partial class ToyPlanilhaDiasEstoqueTaxaAtendimentoModel
    {
        /// <summary>
        /// Generated spreadsheet. Arquivo holds the Base64 text of the file or its raw bytes,
        /// depending on which module method filled it.
        /// </summary>
        public class ToyPlanilhaDiasEstoqueTaxaAtendimentoArquivo
        {
            public string NomeArquivo { get; set; }
            public object Arquivo { get; set; }
        }
    }
}
