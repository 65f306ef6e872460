/*
 * Gives one item's accounting quantity at one Empresa, with that Empresa's NomeFantasia.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EstoqueFiliaisModel
    {
        public int Empresa { get; set; }

        public int ItemEstoque { get; set; }

        public string NomeFantasia { get; set; }

        public double QtdContabil { get; set; }
    }
}
