/*
 * Describes a stock part with its brand, category, group, entry and exit tax codes, unit of
 * measure and manufacturer. Most codes are paired with a field for their description.
 */
namespace MelveLin.DTO.Results.Pecas
{
    public class PecFabricanteItemResult
    {
        /// <summary>
        /// This is the integer stock-item key, separate from the string ItemEstoquePub that
        /// follows.
        /// </summary>
        public int ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public string DesItemEstoque { get; set; }

        public string CodEanGtin { get; set; }

        public string UtilizacaoItem { get; set; }

        public string Marca { get; set; }

        public string NomeMarca { get; set; }

        public int Categoria { get; set; }

        public string DesCategoria { get; set; }

        public int Grupo { get; set; }

        public string DesGrupo { get; set; }

        public string GrupoDesconto { get; set; }

        public int CodigoTributacaoE { get; set; }

        public string DesCodigoTributacaoE { get; set; }

        public int CodigoTributacaoS { get; set; }

        public string DesCodigoTributacaoS { get; set; }

        public string UnidadeMedida { get; set; }

        public string DesUnidadeMedida { get; set; }

        /// <summary>
        /// This is the only nullable code, so a part can lack a manufacturer code while the other
        /// int codes default to 0.
        /// </summary>
        public int? CodigoFabricante { get; set; }       

        public string NomeFabricante { get; set; }

        public string CodigoTopmotive { get; set; }
    }
}
