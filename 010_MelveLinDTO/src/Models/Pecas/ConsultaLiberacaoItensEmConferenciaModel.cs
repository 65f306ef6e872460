/*
 * Models for querying, checking and closing items em conferência on notas fiscais.
 * ConsultaLiberacaoItensEmConferenciaModel filters a query whose rows come back as
 * ConsultaLiberacaoItensEmConferenciaResult inside RetornoConsultaLiberaItens, together with grid
 * display flags. ObtemRegsitroItensEmConferenciaModel identifies one note by Empresa, Revenda,
 * NotaFiscal, Serie, TipoTransacao and Contador, and its subclasses add an Ordem, grid rows or a
 * counted quantity. ObtemRegistroItensEmConferenciaResult is the per-item row reused by the grid,
 * the closing request and RegistroCompletoModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ConsultaLiberacaoItensEmConferenciaModel
    {
        /// <summary>
        /// Revenda and Empresa are plain ints and always present; the remaining filters are
        /// nullable so a caller can leave them unset.
        /// </summary>
        public int Revenda { get; set; }
        public int Empresa { get; set; }
        public int? CodigoFornecedor { get; set; }
        /// <summary>
        /// NumeroInicialNF and NumeroFinalNF bound a range of note numbers, as DataInicial and
        /// DataFinal do for dates.
        /// </summary>
        public int? NumeroInicialNF { get; set; }
        public int? NumeroFinalNF { get; set; }
        public int? NrCaixa { get; set; }
        public bool? SomenteNotasComItensALiberar { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }

    public class RetornoConsultaLiberaItens
    {
        public List<ConsultaLiberacaoItensEmConferenciaResult> Resultado { get; set; }
        public string CodigoItemCaption { get; set; }
        public bool ColunaItemEstoquePubVisible { get; set; }
        /// <summary>
        /// These two column flags start true, while the other flags start false, so a result shows
        /// both totals unless whoever builds it turns them off.
        /// </summary>
        public bool ColunaTotalMercadoriaVisible { get; set; } = true;
        public bool ColunaTotalNotaVisible { get; set; } = true;
        public bool TrocaPontoVirgulaPorBarra { get; set; }
    }

    public class ConsultaLiberacaoItensEmConferenciaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// NotaFiscal is a long here but an int in ObtemRegsitroItensEmConferenciaModel, so a
        /// number above 2,147,483,647 fits this result but not that request.
        /// </summary>
        public long NotaFiscal { get; set; }
        public string Serie { get; set; }
        public DateTime DataDocumento { get; set; }
        public DateTime DataEntradaSaida { get; set; }
        public string Cancelar { get; set; }
        /// <summary>
        /// float keeps about seven significant digits, so a value such as 12345678.91 is held only
        /// approximately.
        /// </summary>
        public float ValorMercadorias { get; set; }
        public float ValorTotal { get; set; }
        public int Contador { get; set; }
        public string TipoTransacao { get; set; }
        public string CodigoItem { get; set; }
        public int? QuantidadeItensEmConferencia { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{
    public class ObtemRegsitroItensEmConferenciaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NotaFiscal { get; set; }
        public string Serie { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        /// <summary>
        /// Caixa starts as false rather than null, so a request that omits it reads as false unless
        /// it is explicitly set to null.
        /// </summary>
        public bool? Caixa { get; set; } = false;
    }

    /// <summary>
    /// Adds Ordem to the inherited note keys.
    /// </summary>
    public class VerificaConferenciaItemModel : ObtemRegsitroItensEmConferenciaModel
    {
        public int Ordem { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Carries the note keys together with the grid's current rows and two string options.
    /// </summary>
    public class VerificaConferenciaItensGridModel : ObtemRegsitroItensEmConferenciaModel
    {
        public List<ObtemRegistroItensEmConferenciaResult> Itens { get; set; }
        public string CodEntrada { get; set; }
        public string OpcaoItemEmbalagem { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{

    /// <summary>
    /// The strings start as string.Empty, so unset codes read as empty rather than null.
    /// </summary>
    public class ResultGetItemEstoque
    {
        public double Quantidade { get; set; }
        public string CodItem { get; set; } = string.Empty;
        public bool ComLetra { get; set; }
        public string Letra { get; set; } = string.Empty;
        public string CodCor { get; set; } = string.Empty;
    }
}

namespace MelveLin.DTO.Models.Pecas
{

    public class ItemEmConferenciaModel
    {
        public string ItemEstoquePub { get; set; }
        public double QtdConferida { get; set; }
        public double QuantidadeNf { get; set; }
        public string Conferido { get; set; }
        public string Conferencia { get; set; }
    }

    public class ConfereItensModel
    {
        public List<ItemEmConferenciaModel> ItensEmConferencia { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Inherits the note keys and Ordem and adds the quantity counted for that line;
    /// ItensConferidosModel batches several of them.
    /// </summary>
    public class ItenConferidoModel : VerificaConferenciaItemModel
    {
        public double QtdConferida { get; set; }
    }

    public class ItensConferidosModel
    {
        public List<ItenConferidoModel> Itens { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// EncerraItensEmConferenciaModel bundles the item rows with the Empresa, Revenda and Usuario
    /// for the operation.
    /// </summary>
    public class EncerraItensEmConferenciaModel
    {
        public List<ObtemRegistroItensEmConferenciaResult> ListaItens { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{
    public class ObtemRegistroItensEmConferenciaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contador { get; set; }
        public int Ordem { get; set; }
        public decimal ValorIPI { get; set; }
        public string CodigoItem { get; set; }
        public string EdicaoItem { get; set; }
        public int NotaFiscal { get; set; }
        public string Serie { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Formats with a thousands group and two decimals, so 1234.5 displays as 1,234.50; the
        /// separators follow the current culture.
        /// </summary>
        [DisplayFormat(DataFormatString = "{0:#,##0.00}")]
        public decimal ValorMercadorias { get; set; }
        [DisplayFormat(DataFormatString = "{0:#,##0.00}")]
        public decimal ValorTotal { get; set; }
        public string DescricaoItem { get; set; }
        public double QtdEmbalagem { get; set; }
        public int ItemEstoque { get; set; }
        public double ItensEmConferencia { get; set; }
        /// <summary>
        /// Caixa is a string here, whereas the request models hold it as bool?.
        /// </summary>
        public string Caixa { get; set; }
        public double QtdConferida { get; set; }
        public string CorGrid { get; set; }
        public string Conferencia { get; set; }
        public int? IdEventoHyu { get; set; }
        public string DocumentIdHyu { get; set; }
        public string Pedido { get; set; }
        public string SemQuantidade { get; set; }
        public string Conferido { get; set; }
        public string ItemEstoquePub { get; set; }
        public double Quantidade { get; set; }
        public string CodBarra { get; set; }
        public string CodBarraCaixa { get; set; }
    }
}
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioNotaSerieResult
    {
        public string NotaSerie { get; set; }
        public string Caixa { get; set; }
    }

    public class RelatorioItensEmConferenciaDadosIniciais
    {
        public string NomeFantasia { get; set; }
        public string Usuario { get; set; }
    }
}

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Extends the item row with two sets of location fields, the second set marked by an A suffix,
    /// plus ClassAbc.
    /// </summary>
    public class RegistroCompletoModel : ObtemRegistroItensEmConferenciaResult
    {
        public string LocacaoZona { get; set; }
        public int? LocacaoRua { get; set; }
        public int? LocacaoEstante { get; set; }
        public string LocacaoPrateleira { get; set; }
        public int? LocacaoNumero { get; set; }
        public string LocacaoZonaA { get; set; }
        public int? LocacaoRuaA { get; set; }
        public int? LocacaoEstanteA { get; set; }
        public string LocacaoPrateleiraA { get; set; }
        public int? LocacaoNumeroA { get; set; }
        public string ClassAbc { get; set; }
    }
}
