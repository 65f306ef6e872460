/*
 * Selection request with keys, a TipoServico string and a Selecionados string.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class SelRegistroOrcamentoComplemento
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public int Contato { get; set; }
        public string TipoServico { get; set; }
        public string Selecionados { get; set; }
    }
}
