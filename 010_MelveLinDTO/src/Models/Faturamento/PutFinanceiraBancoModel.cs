/*
 * Banco and CodigoFinanceira may be null; Empresa and Revenda are plain ints that default to zero.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PutFinanceiraBancoModel
    {
        public int? Banco { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? CodigoFinanceira { get; set; }
    }
}
