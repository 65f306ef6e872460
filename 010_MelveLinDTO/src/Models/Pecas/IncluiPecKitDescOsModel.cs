/*
 * Request to add an order description to a kit of one company.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class IncluiPecKitDescOsModel
    {
        public int Empresa { get; set; }
        public int Kit { get; set; }
        public string DescricaoOs { get; set; }
    }
}
