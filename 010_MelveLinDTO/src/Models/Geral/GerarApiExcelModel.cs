/*
 * One row of API metadata: name, group, summary, route and description, all optional strings
 * without validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerarApiExcelModel
    {
        public string NomeAPI { get; set; }
        public string GrupoAPI { get; set; }
        public string Summary { get; set; }
        public string Route { get; set; }
        public string Description { get; set; }
    }
}
