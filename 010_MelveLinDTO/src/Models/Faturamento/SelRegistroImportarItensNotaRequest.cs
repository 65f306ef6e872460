/*
 * Adds a devolution flag and the selected records as one string to the transfer import request.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroImportarItensNotaRequest : ImportarItensNotaTransferenciaRequest
    {
        public bool NotaDevolvida { get; set; }
        /// <summary>
        /// The selection arrives as a single string, and nothing here checks its format.
        /// </summary>
        public string Selecionados { get; set; }
    }
}
