/*
 * Describes one table column by its name, display title and icon-column name.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class EstruturaRelacionamentoColunas
    {
        public string NomeColuna { get; set; }
        public string TituloColuna { get; set; }
        public string NomeColunaIcone { get; set; }
    }
}
