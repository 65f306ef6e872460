/*
 * Plain carriers for Revenda data: a numeric Empresa and Revenda key, three optional settings, an
 * origin entry whose Revenda is a string, and a request holding Empresa with two string lists.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerRevendaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class GerRevendaModel
    {
        /// <summary>
        /// All three settings are nullable, so an unset value stays null.
        /// </summary>
        public char? BloqueioVendaAPrazo { get; set; }
        public int? RevendaIntegracaoContabil { get; set; }
        public char? PCCRegimeCaixa { get; set; }
    }

    public class ObterRevendaOrigemRS
    {
        public string Revenda { get; set; }
        public string NomeFantasia { get; set; }
    }

    public class ObterRevenda
    {
        public int Empresa { get; set; }
        public string ListaEmpresas { get; set; }
        public string Selecionados { get; set; }
    }
}
