/*
 * Adds to the base key an optional Saldo, a public item code, a description, a suggested quantity
 * and a Status.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecEqualizadorModel : PecEqualizadorBaseModel
    {
        public int? Saldo { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public int QtdSugerida { get; set; }
        public string Status { get; set; }
    }
}
