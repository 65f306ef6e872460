/*
 * Holds one stock record for a romaneio as plain get/set properties. It carries both an int
 * ItemEstoque and a nullable string ItemEstoquePub.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class DadosEstoqueRomaneiosModel
    {
        public int CodigoTributacaoS { get; set; }
        public string? ItemEstoquePub { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int NroOs { get; set; }
        public int ItemEstoque { get; set; }
    }
}
