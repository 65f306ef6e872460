/*
 * Three plain text properties with no validation attributes; any may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SerieVeiculoRennotiaModel
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string CodigoFamilia { get; set; }
    }
}
