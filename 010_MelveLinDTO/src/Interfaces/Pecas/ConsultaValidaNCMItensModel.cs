/*
 * One item row for an Ncm check; every field, Ncm and PosicaoFiscal included, is a string that
 * stays null until set.
 */
namespace MelveLin.DTO.Interfaces.Pecas
{
    public class ConsultaValidaNCMItensModel
    {
        public string DesItemEstoque { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string Ncm { get; set; }
        public string PosicaoFiscal { get; set; }
    }
}
