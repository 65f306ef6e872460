using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Proposal search result row. Extra columns come through colunasDinamicas instead of fixed
    /// properties.
    /// </summary>
    public class RetornoConsultaPropostaFIModel
    {
        public string Proposta { get; set; }
        public string Neg { get; set; }
        public string S { get; set; }
        public DateTime DtaEmissao { get; set; }
        public string G { get; set; }
        public string F { get; set; }
        public string Cliente { get; set; }
        public string Vendedor { get; set; }

        /// <summary>
        /// The lower-case name is used as is for JSON with default settings, so renaming it changes
        /// the serialized key.
        /// </summary>
        public List<ColunasDinamicasModel> colunasDinamicas { get; set; } 

        public string Chassi { get; set; }

    }

    /// <summary>
    /// A dynamic column given as id, display name and value, all as strings.
    /// </summary>
    public class ColunasDinamicasModel
    {
        public string IdColuna { get; set; }
        public string NomeColuna { get; set; }
        public string ValorColuna { get; set; }
    }

    /// <summary>
    /// Vehicle stock query filter. The string members such as EmpresaRevenda, Departamento and
    /// Marca are passed on as text lists or codes, and nullable members leave a filter off.
    /// </summary>
    public class ConsultaVeiculosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string CodigoVeiculo { get; set; }
        public int? AnoModelo { get; set; }
        public bool ListarBonus { get; set; }
        public bool ListarPedido { get; set; }
        public bool CalcEstoque { get; set; }
        public string EmpresaRevenda { get; set; }
        public string Departamento { get; set; }
        public string Marca { get; set; }
        public string Familia { get; set; }
        public string Modelo { get; set; }
        public string Pacotes { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// This is an int selector rather than the N/U/T char used by the proposal filter.
        /// </summary>
        public int? NovoUsadoTodos { get; set; }
        public bool? VeiculosSemProposta { get; set; }
        public string CorExterna { get; set; }
        public string CorInterna { get; set; }
        public bool ListarVenda { get; set; }
        public int? ConsiderarRevenda { get; set; }
        public string RevendaVendas { get; set; }
        public string TransDevolucaoVenda { get; set; }
        /// <summary>
        /// The sale date range is considered only when sale listing is requested. Both ends are
        /// nullable.
        /// </summary>
        public DateTime? DataInicioVenda { get; set; }
        public DateTime? DataFimVenda { get; set; }
        public bool FiltrarVendaDir { get; set; }
        public bool FiltrarDevolucoes { get; set; }
        public bool FiltrarVendido { get; set; }

        public bool NaoPossuiListarPedido { get; set; }
    }

    /// <summary>
    /// Identifies the user whose field permissions are to be looked up.
    /// </summary>
    public class FiltroPermissaoCamposConsultaVeiculosModel
    {
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Per-user visibility of cost and price columns, plus the function flags 449 and 284. Every
    /// flag defaults to false, which means hidden or denied.
    /// </summary>
    public class PermissaoCamposConsultaVeiculosModel
    {
        public bool CustoVisible { get; set; }
        public bool CustoPresVisible { get; set; }
        public bool ValCompraVisible { get; set; }
        public bool ValCustoContabilVisible { get; set; }
        public bool PrecoMinimoComercializacaoVisible { get; set; }
        public bool PrecoConcessionariaVisible { get; set; }
        public bool Funcao449 { get; set; }
        public bool Funcao284 { get; set; }
    }

    /// <summary>
    /// Identifies the vehicle to reserve. Cliente is optional.
    /// </summary>
    public class FiltroReservarModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Veiculo { get; set; }

        public int? Cliente { get; set; }
    }


    /// <summary>
    /// Adds the salesperson to the reservation filter fields.
    /// </summary>
    public class ReservarVeiculoModel : FiltroReservarModel
    {
        public int Vendedor { get; set; }
    }


    /// <summary>
    /// Outcome of a reservation attempt. DataHoraReserva is null when no reservation time exists.
    /// </summary>
    public class ResultadoReservaModel
    {
        public bool VeiculoReservado { get; set; }

        public DateTime? DataHoraReserva { get; set; }

        public string Mensagem { get; set; }
    }

    /// <summary>
    /// Sets the reservation note of one vehicle for the given user.
    /// </summary>
    public class FiltroObservacaoReservaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Veiculo { get; set; }
        public string ObservacaoReserva { get; set; }
    }

    public class FuncoesNegociacoesModel
    {
        public bool Funcao53 { get; set; }

        public bool Funcao86 { get; set; }
    }

    /// <summary>
    /// Filter for salesperson reservation and negotiation totals. NovoUsado and VerificarVeiculos
    /// are int selectors, and indice is kept lower case as sent.
    /// </summary>
    public class VendedorVeiculosReservadosNegociadosRequest { 
        public string EmpresaRevenda { get; set; }
        public int? Empresa { get; set; }
        public string Departamento { get; set; }
        public int NovoUsado { get; set; }
        public int VerificarVeiculos { get; set; }
        public int indice { get; set; }
    }

    /// <summary>
    /// A reserved or negotiated vehicle of a salesperson. Reservado and Negociado are ints, while
    /// Vendido is decimal.
    /// </summary>
    public class VeiculosReservadosNegociadosModel
    { 
        public int Empresa { get; set; }
        public string Revenda { get; set; }
        public string Vendedor { get; set; }

        public int Proposta { get; set; }
        public string Cliente { get; set; }
        public int Reservado { get; set; }
        public int Negociado { get; set; }
        public decimal Vendido { get; set; }
        public decimal Valor { get; set; }
        public string Modelo { get; set; }
        public string Veiculo { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// Not nullable, so a row with no reservation end date carries DateTime.MinValue.
        /// </summary>
        public DateTime DataFimReserva { get; set; }

        public string Telefone { get; set; }
    }

    /// <summary>
    /// Per-salesperson counts of negotiated, reserved and in-progress reservations, with a
    /// Totalizador field.
    /// </summary>
    public class VendedoresNegociadosReservadosResult
    {
        public string NomeVendedor { get; set; }
        public  int TotalNegociados { get; set; }
        public int TotalReservados { get; set; }
        public  int Empresa { get; set; }
        public  string Revenda { get; set; }
        public int Totalizador { get; set; }
        public  int ReservaEmProgresso { get; set; }
    }

    /// <summary>
    /// Extends the reservation row with order numbers and a combined count.
    /// </summary>
    public class VeiculosReservadosProgresso : VeiculosReservadosNegociadosModel
    {
        public int Pedido { get; set; }
        public int PedidoFabrica { get; set; }
        public int TotalReservadosNegociados { get; set; }
    }

    /// <summary>
    /// Inputs for setting up the intermediate stock screen. ClienteContato and OrigemFluxoContato
    /// apply when the screen is opened from a contact flow.
    /// </summary>
    public class ObterInputsEstoqueIntermediarioRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }   
        public int Usuario { get; set; }   
        public int? ClienteContato { get; set; }
        public bool OrigemFluxoContato { get; set; }
    }

    /// <summary>
    /// Flags for the columns, tabs and buttons of the intermediate stock screen, plus the screen
    /// title.
    /// </summary>
    public class PermissaoCamposConsultaEstoqueIntermediarioModel {
        public bool ListarValoresReferesAVenda { get; set; }
        public bool ListarValoresReferenteAoBonus { get; set; }
        public bool PermissaoSelregistroEmpresaRevenda { get; set; }
        public bool ColunaCustoHist { get; set; }
        public bool ColunaValorCompra { get; set; }
        public bool ColunaCustoPres { get; set; }
        public bool ColunaCustoContabil { get; set; }
        public bool ColunaPrecoMinComercializacao { get; set; }
        public bool ColunaPrecoRevenda { get; set; }
        public bool ColunaBonificacao { get; set; }
        public bool TabFichaAvaliacao { get; set; }
        public bool TabFichaSeguimento { get; set; }
        public bool ColunaValLiquido { get; set; }
        public bool ExibeBtnReservaEPreReserva { get; set; }
        public bool BotaoPropostaSemVeiculo { get; set; }
        public string TituloTela { get; set; }
    }
}
