/*
 * Adds a fractional sold quantity; RetornoAtriaPecasModel inherits it too.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoAtriaServicosModel : RetornoAtriaBaseModel
    {
        public double QtdVendido { get; set; }
    }
}
