/*
 * Row for a counter-sale item whose discount is blocked pending approval: item identity, the
 * blocking condition and its description, the item, blocked and extra manager percentages, and the
 * manager and approving user.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ItemBloqueadoAprovacaoBalcaoModel
    {
        public string CodigoItem { get; set; }
        public string CondicaoBloqueio { get; set; }
        public string Contato { get; set; }
        public string DescricaoCondicaoBloqueio { get; set; }
        public string DescricaoItem { get; set; }
        public int Empresa { get; set; }
        /// <summary>
        /// GerenteUsuario is a numeric code while UsuarioAprovador is a string, so mapping between
        /// them needs a conversion.
        /// </summary>
        public int GerenteUsuario { get; set; }
        public string ItemEstoque { get; set; }
        public string NomeGerenteUsuario { get; set; }
        public string NomeUsuarioAprovador { get; set; }
        public string Ordem { get; set; }
        public decimal PercentualBloqueado { get; set; }
        public decimal PercentualDescontoItemAtendimento { get; set; }
        public decimal PercentualPlusGerenteDiretor { get; set; }
        public int Revenda { get; set; }
        public string UsuarioAprovador { get; set; }
    }
}
