/*
 * Data shapes for the PreOS report. ToyPreOSModel carries the raw customer, vehicle and scheduling
 * row, while the Cabecalho, DadosCliente, DadosVeiculo and DadosOS types hold text already
 * formatted for report sections. ToyPreOSItemModel is the base for request, service and part
 * lines, each adding its own columns. Nothing in this file converts between the raw and formatted
 * shapes.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios
{
    /// <summary>
    /// Nullable members (char?, int?, DateTime?) can be absent. Non-nullable ones such as Fisjur,
    /// Telefone and AtivoPassivo default to '\0' or 0 when not set, which looks the same as a real
    /// zero.
    /// </summary>
    public class ToyPreOSModel
    {
        public string NomeCliente { get; set; }
        public int CodigoCliente { get; set; }
        public string EnderecoEntrega { get; set; }
        public string ComplementoEntrega { get; set; }
        /// <summary>
        /// CepEntrega and the phone numbers are ints, so leading zeros are lost and any display
        /// format must be rebuilt.
        /// </summary>
        public int CepEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        /// <summary>
        /// Flags are single chars, and no allowed letters are enforced here.
        /// </summary>
        public char? AceitaEmail { get; set; }
        public char? AceitaSMS { get; set; }
        public char Fisjur { get; set; }
        public int DddTelefone { get; set; }
        public int Telefone { get; set; }
        public int DddCelular { get; set; }
        public int Celular { get; set; }
        public int? Fax { get; set; }
        public string EmailCasa { get; set; }
        public string EmailTrabalho { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Observacao { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public DateTime? DtaVenda { get; set; }
        public string Motor { get; set; }
        public int MelhorTelefone { get; set; }
        public string Descor { get; set; }
        public long Km { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public int? CodigoVendedorAgendado { get; set; }
        public int CodigoVendedor { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public char? OSRetrabalho { get; set; }
        public long Contato { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public char? ColaboracaoVenda { get; set; }
        public char? ClienteAguarda { get; set; }
        public DateTime? DtaConfirmacaoAgendamento { get; set; }
        public char? TipoVeiculo { get; set; }
        public int? UsuConfirmacaoAgendamento { get; set; }
        public char? TransporteAlternativo { get; set; }
        public DateTime? DtaTransporteAlternativo { get; set; }
        public string ModeloSelrozo { get; set; }
        public string NomeVendedor { get; set; }
        public char AtivoPassivo { get; set; }
    }

    /// <summary>
    /// Header fields are preformatted strings and chars for the report, not dates or numbers, apart
    /// from NroOS.
    /// </summary>
    public class ToyPreOSCabecalhoModel
    {
        public string HoraImpressao { get; set; }
        public long NroOS { get; set; }
        public string Placa { get; set; }
        public string DtaHoraAgendamento { get; set; }
        public string NomeVendedor { get; set; }
        public string Prisma { get; set; }
        public string PrazoPrometido { get; set; }
        public char ClienteAguarda { get; set; }
        public char ClienteRetorno { get; set; }
        public char AgAtivo { get; set; }
        public char ColabVPV { get; set; }
        public string DataImpressao { get; set; }
        /// <summary>
        /// Defaults apply on every new instance: ClienteDT is 'N', and the confirmation and
        /// special-parts fields hold underscore placeholders shaped like a date, time or name line
        /// until overwritten. HoraPecasEspeciais instead starts with the label text "Peças
        /// Recebidas".
        /// </summary>
        public char ClienteDT { get; set; } = 'N';
        public string DtaConfirmaAgenda { get; set; } = "_______/_______/_______";
        public string HoraConfirmaAgenda { get; set; } = "_______:_______";
        public string UsuConfirmaAgenda { get; set; } = "___________________________________";
        public string DtaPecasEspeciais { get; set; } = "_______/_______/_______";
        public string HoraPecasEspeciais { get; set; } = "Peças Recebidas";
        public string UsuPecasespeciais { get; set; } = "___________________________________";

    }

    /// <summary>
    /// Common base for report lines. CodItem, TipoOS and Descricao are shared by the request,
    /// service and part types below.
    /// </summary>
    public class ToyPreOSItemModel
    {
        public string CodItem { get; set; }
        public string TipoOS { get; set; }
        public string Descricao { get; set; }
    }

    public class ToyPreOSSolicitacaoModel : ToyPreOSItemModel
    {
        public string RM { get; set; }
    }

    /// <summary>
    /// Extends the request line with RevisaoExpressa, so it has every ToyPreOSSolicitacaoModel
    /// member plus that flag.
    /// </summary>
    public class ToyPreOSSolicitacaoCompletaModel : ToyPreOSSolicitacaoModel
    {
        public char? RevisaoExpressa { get; set; }
    }

    public class ToyPreOSServicoModel : ToyPreOSItemModel
    {
        public string CodigoOperacao { get; set; }
        public double Valor { get; set; }
    }

    /// <summary>
    /// ValorTotal is stored separately, not computed from Qtde and ValorUnitario. A caller filling
    /// 3 and 10.5 must set 31.5 itself.
    /// </summary>
    public class ToyPreOSPecaModel : ToyPreOSItemModel
    {
        public string Referencia { get; set; }
        public double Qtde { get; set; }
        public double ValorUnitario { get; set; }
        public double ValorTotal { get; set; }
    }

    /// <summary>
    /// All client fields are display strings, except the Tipo* ints that go with each phone number.
    /// </summary>
    public class ToyPreOSDadosClienteModel
    {
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Estado { get; set; }
        public string CEP { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string CgcCpf { get; set; }
        public string Fax { get; set; }
        public string RG { get; set; }
        public string TelComercial { get; set; }
        public string TelResidencial { get; set; }
        public string TelCelular { get; set; }
        public string Email { get; set; }
        public string DistribuidorVendedor { get; set; }
        public string Vendedor { get; set; }
        public string DataVenda { get; set; }
        public string NomeCliente { get; set; }
        public string CgcCpfLbl { get; set; }
        public int TipoTelComercial { get; set; }
        public int TipoTelResidencial { get; set; }
        public int TipoTelCelular { get; set; }
        public string AceitaSMS { get; set; }
        public string AceitaEmail { get; set; }
    }

    /// <summary>
    /// Only Quilometragem stays numeric (long); the other vehicle fields are text.
    /// </summary>
    public class ToyPreOSDadosVeiculoModel
    {
        public string Veiculo { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string AnoFabMod { get; set; }
        public string Cor { get; set; }
        public string NroMotor { get; set; }
        public long Quilometragem { get; set; }
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Totals are strings, so sums must be formatted before they are stored here and cannot be
    /// recomputed from this type.
    /// </summary>
    public class ToyPreOSDadosOSModel
    {
        public string TotalPecas { get; set; }
        public string TotalServicos { get; set; }
        public string TotalGeral { get; set; }
        public string HistoricoServicoOS { get; set; }
        public string CampanhaServico { get; set; }
        public string Observacao { get; set; }
    }
}
