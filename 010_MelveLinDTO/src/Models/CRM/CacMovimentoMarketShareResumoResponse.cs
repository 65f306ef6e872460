/*
 * Builds the market share summary responses: a per-seller response holding a list of items, and
 * per-market and per-family responses, each carrying a Total, an MKS share figure and a set of
 * nine column labels. Each response and item constructor creates MKS and Colunas, either directly
 * or through the base parameterless constructor, so callers can fill label titles and totals
 * without null checks. The MKS share is computed from a count over a grand total and kept both as
 * a rounded percentage number and as formatted percent text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse
    {
        public string Nome { get; set; }
        public int Total { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoResponseMks MKS { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos Colunas { get; set; }
        /// <summary>
        /// Dados starts as an empty list in both constructors, so items can be added straight away;
        /// this Total is a plain int kept apart from each item's own Total.
        /// </summary>
        public List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem> Dados { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse()
        {
            Dados = new List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem>();
            MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks();
            Colunas = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos();
        }

        /// <summary>
        /// Same initialization as the parameterless constructor, plus the display name.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse(string nome)
        {
            Dados = new List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem>();
            MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks();
            Colunas = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos();
            Nome = nome;
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem : CacMovimentoMarketShareConsultaMovimentoResumoResponse
    {
        [MaxLength(30)]
        public string Tipo { get; set; }
        [MaxLength(40)]
        public string Fabrica { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem() : base()
        {
        }

        /// <summary>
        /// No base call is written, but the base parameterless constructor still runs first, so MKS
        /// and Colunas exist before Tipo and Fabrica are set.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem(string tipo, string fabrica)
        { 
            Tipo = tipo;
            Fabrica = fabrica;
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos
    {
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao1 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao2 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao3 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao4 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao5 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao6 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao7 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Posicao8 { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem Outros { get; set; }

        /// <summary>
        /// The nine slots, Posicao1 to Posicao8 and Outros, each start as a hidden label with an
        /// empty title and a zero total, so a position stays invisible until a caller sets Visivel.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos()
        {
            Posicao1 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao2 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao3 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao4 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao5 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao6 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao7 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Posicao8 = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
            Outros = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem();
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem
    {
        public string Titulo { get; set; }
        public int Total { get; set; }
        public bool Visivel { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem()
        {
            Titulo = "";
            Total = 0;
            Visivel = false;
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoResponseMks
    {
        public decimal Valor { get; set; }
        public string Descricao { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoResponseMks()
        {
        }

        /// <summary>
        /// Computes total's share of totalGeral. Dividing an int by a decimal gives a decimal:
        /// total 25 over totalGeral 200 gives 0.125, so Valor becomes 12.5 after Math.Round to two
        /// places, which rounds midpoints to even. Descricao is 0.125 formatted with P2, about
        /// 12.50 % depending on the current culture. A totalGeral of zero makes the decimal
        /// division throw DivideByZeroException, so totalGeral must be non-zero.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(int total, decimal totalGeral)
        {
            Valor = Math.Round(total / totalGeral * 100, 2);
            Descricao = (Convert.ToDecimal(total) / totalGeral).ToString("P2");
        }

        /// <summary>
        /// Stores an already computed value and text as given, with no rounding or formatting.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(decimal valor, string descricao)
        {
            Valor = valor;
            Descricao = descricao;
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoResponse
    {
        public int Total { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseMks MKS { get; set; }
        public CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos Colunas { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoResponse()
        {
            // Total starts at zero and MKS uses its parameterless form, so Valor is 0 and
            // Descricao is null until they are set.
            Total = 0;
            MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks();
            Colunas = new CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos();
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse : CacMovimentoMarketShareConsultaMovimentoResumoResponse
    {
        public string Empresa { get; set; }

        /// <summary>
        /// The base parameterless constructor runs implicitly, so Total, MKS and Colunas are
        /// initialized before Empresa is stored.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse(string Empresa)
        { 
            this.Empresa = Empresa; 
        }
    }

    public class CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse : CacMovimentoMarketShareConsultaMovimentoResumoResponse
    {
        public string Empresa { get; set; }

        [Required]
        [MaxLength(30)]
        public string DesFamilia { get; set; }

        [MaxLength(40)]
        public string DesMarca { get; set; }

        public string Concorrente { get; set; }

        public CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse() : base()
        {
            Empresa = "";
            DesFamilia = "";
            DesMarca = "";
            Concorrente = "";
        }

        /// <summary>
        /// This overload also runs the base initialization, but unlike the parameterless one it
        /// leaves Concorrente null instead of an empty string.
        /// </summary>
        public CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse(string Empresa, string DesFamilia, string DesMarca)
        { 
            this.Empresa = Empresa;
            this.DesFamilia = DesFamilia;
            this.DesMarca = DesMarca;
        }
    }

}
