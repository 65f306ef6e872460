/*
 * One result row that pairs a Departamento and a Usuario with an integer Quantidade.
 */
namespace MelveLin.DTO.Models.Gerencial.Fiscal
{
    public class FiscalNFEmitidasModel
    {
        public string Departamento { get; set; }
        public string Usuario { get; set; }
        public int Quantidade { get; set; }
    }
}
