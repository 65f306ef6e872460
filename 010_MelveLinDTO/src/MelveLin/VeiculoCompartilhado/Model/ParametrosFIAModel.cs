/*
 * Binds a store's CNPJ, a single-character integration flag and a service URL to the named
 * database columns through the Column attribute.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.VeiculoCompartilhado.Model
{
    public class ParametrosFIAModel
    {
        [Column("CNPJ")]
        public string cnpjLoja { get; set; }

        [Column("USA_INTEGRACAO_AVONALE")]
        public char UsaIntegracaoAvonale { get; set; }

        [Column("URL_WS_AVONALE")]
        public string UrlWsAvonale { get; set; }
    }
}
