/*
 * Carries one part line. Quantidade and ValDesconto are double, while ValUnitario is decimal, so
 * arithmetic across them needs explicit conversion.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class DadosPecasRomaneiosModel
    {
        public double Quantidade { get; set; }
        public double ValDesconto { get; set; }
        public int ItemEstoque { get; set; }
        public decimal ValUnitario { get; set; }
        public string? ItemEstoquePub { get; set; }
    }
}
