/*
 * Data shapes for OfiAtendimento records and the requests and results built around them.
 * OfiAtendimento is the full flat record; the request classes carry the Empresa, Revenda, Contato
 * or Chassi values that name a record, together with a selection string or filter values.
 * CalcularValoresEDescontosAtendimentoResult derives its net and gross totals from the stored
 * amounts and discounts, and BuscaHistoricoVeiculoOficinaResult groups four history lists for one
 * vehicle. DadosClienteAtendimentoOficina holds a client's tax profile as single-character flags
 * and numbers.
 */
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Utils.Model;
using System;
using MelveLin.Utils;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Flat record with one property per column, named by Empresa, Revenda and Contato, the same
    /// three values ExcluirAgendamentoRequest uses. Value-typed members such as Situacao, Usuario
    /// and BrirazoSolicitacao read 0 when nothing sets them, while the nullable ones stay null, so
    /// only for those can an absent value be told apart from zero.
    /// </summary>
    public class OfiAtendimento
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// Origem is the only member of this class marked [Required].
        /// </summary>
        [Required]
        public char Origem { get; set; }

        public int Situacao { get; set; }                

        public int? Seguradora { get; set; }

        public int? ClienteEmissaoNf { get; set; }

        public int? ClienteFaturamento { get; set; }

        public string Chassi { get; set; }

        public string Placa { get; set; }

        public int? AnoFabricacao { get; set; }

        public int? AnoModelo { get; set; }

        public string CodFrota { get; set; }

        public int? Vendedor { get; set; }

        public int? VendedorAgendado { get; set; }

        public int? PoliticaPreco { get; set; }
        public string Modelo { get; set; }

        public int? Condicao { get; set; }

        public int? Departamento { get; set; }

        public int? NroVirada { get; set; }

        public int? Kilometragem { get; set; }

        public string ServicoExterno { get; set; }

        public string ServicoInterno { get; set; }

        public string ServicoGarantia { get; set; }

        public string ServicoRevisao { get; set; }

        public DateTime? DtaAgendamento { get; set; }

        public DateTime? DtaValidade { get; set; }

        public DateTime? DtaPrevista { get; set; }

        public DateTime? DtaLiberacao { get; set; }

        public DateTime? DtaEntrega { get; set; }

        public DateTime? DtaTermino { get; set; }

        public string Condutor { get; set; }

        public string Destino { get; set; }

        public string Procedencia { get; set; }

        /// <summary>
        /// ValFranquia is a double, as are the money fields of the totals result below, so its sums
        /// carry binary rounding.
        /// </summary>
        public double? ValFranquia { get; set; }

        public string Status { get; set; }

        public string Retorno { get; set; }

        public string Inspecao { get; set; }

        public string Requisicao { get; set; }

        public string Revisao { get; set; }

        public string Explicado { get; set; }

        public string Recall { get; set; }

        public int Usuario { get; set; }

        public string Observacao { get; set; }

        public double? QtdTempos { get; set; }

        /// <summary>
        /// BrirazoSolicitacao is a non-nullable long, unlike the other numeric references around
        /// it, so it reads 0 when unset.
        /// </summary>
        public long BrirazoSolicitacao { get; set; }

        public string TipoAtendimento { get; set; }

        public string Localizacao { get; set; }

        public int? Mecanico { get; set; }

        public string NomeContato { get; set; }

        public string Regiao { get; set; }

        public string SituacaoAgendamento { get; set; }

        public long? NroAtendimentoExterno { get; set; }

        public string MaquinaParada { get; set; }

        public long? NroCnhCondutor { get; set; }

        public string DescricaoAgrupada { get; set; }

        public int? MotivoCancelamentoAgenda { get; set; }

        public int? ContatoAnterior { get; set; }

        public char? TransporteAlternativo { get; set; }

        public int? MotivoExclusaoAgendamento { get; set; }

        public int? ClienteRennotia { get; set; }

        public int? EnderecoRecolha { get; set; }

        public int? EnderecoEntrega { get; set; }

        public char? TipoRecepcao { get; set; }

        public char? TipoEntrega { get; set; }

        public DateTime? HorarioEspecial { get; set; }

        public string ObsCustos { get; set; }

        public string ObsPecas { get; set; }

        public string ObsOutros { get; set; }

        public DateTime? DtaConfirmacaoAgendamento { get; set; }

        public int? UsuConfirmacaoAgendamento{ get; set; }

        public DateTime? DtaEntradaVeiculo { get; set; }

        public int? UsuEntradaVeiculo { get; set; }

        public string LocalizacaoVeiculo { get; set; }

        public string MotivoAtraso { get; set; }

        public DateTime? HorarioEspecialRecepcao { get; set; }

        public DateTime? HorarioRecolha { get; set; }

        public int? ServicoFordagenda { get; set; }

        public long? NumeracaoNfos { get; set; }

        public char? Atendimento { get; set; }

        public int? UsuarioAtendimento { get; set; }

        public long? AgendamentoFabrica { get; set; }

        public DateTime? DtaTransAlternativo { get; set; }

        public char? LavarCarro { get; set; }

        public char? LevaPecasSubst { get; set; }

        public char? ClienteAguarda { get; set; }

        public char? AgendaFordEnviada { get; set; }

        public string SgPadrao { get; set; }

        public int? Exemplo { get; set; }

        public int? DepartamentoDebito { get; set; }

        public int? RevendaDebito { get; set; }

        public string PedidoCumpas { get; set; }

        public string PedidoPartnet { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole string, so only S or N passes, and a
        /// null value is skipped by the check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? ContatoBoutique { get; set; }

        public char? AgendamentoEntrega { get; set; }

        public string TipoTransacaoInt { get; set; }

        public string TipoTransacaoExt { get; set; }

        public string TipoTransacaoGar { get; set; }

        public DateTime? DtaInicioAtendimento { get; set; }

        public int? ClienteCondutor { get; set; }

        public int? CodRelacProprietario { get; set; }

        public int? TipoAgendamento { get; set; }

        public char? EnviadoEtka { get; set; }

        public char? RevisarEntrega { get; set; }

        public string TipoGarantia { get; set; }

        public char? PrecisaTesteRodagem { get; set; }

        public char? SituacaoLavagemCarro { get; set; }

        public char? SituacaoXentry { get; set; }

        public int? ClienteEmissaoNfS { get; set; }

        public int? ClienteFaturamentoS { get; set; }

        public int? ContatoOrigem { get; set; }

        public string AgendamentoOssGm { get; set; }
        
        public int? DepartamentoFranquiaPecas { get; set; }
        
        public int? DepartamentoFranquiaOficina { get; set; }
        
        public DateTime? DtaAgendamentoSugerido { get; set; }
        
        public int? MunServExt { get; set; }
        
        public string AgendaOnlineLeadId { get; set; }
        
        public string AgendaOnlineProtocolo { get; set; }
        
        public string AgendaOnlineSituacao { get; set; }
        
        /// <summary>
        /// Same S or N rule as ContatoBoutique; ParceiroFlychat and the other char flags carry no
        /// such check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? AgendamentoFlychat { get; set; }
        
        public int? OsOrigem { get; set; }
        
        public int? ServicoOrigem { get; set; }
        
        public char? OsRetrabalho { get; set; }
        
        public char? ColaboracaoVenda { get; set; }
        
        public string OssConsultadas { get; set; }
        
        public char? PossuiRecall { get; set; }

        public int? FichaColaboracaoVenda { get; set; }

        public char? AgendamentoInspecao { get; set; }

        public char? OficDedicadaAtendCampo { get; set; }

        public char? ParceiroFlychat { get; set; }

        public string IdAgendamentoSB { get; set; }

        public char? VeiculoRebocado { get; set; }
        
        /// <summary>
        /// The fields down to CepLocalServico describe one address, each nullable so a visit may
        /// leave it empty.
        /// </summary>
        public char? TipoLogradouroLocalServico { get; set; }
        
        public string LogradouroLocalServico { get; set; }
        
        public int? NroLocalServico { get; set; }
        
        public string ComplementoLocalServico { get; set; }
        
        public string BairroLocalServico { get; set; }
        
        public string MunicipioLocalServico { get; set; }
        
        public string UfLocalServico { get; set; }
        
        /// <summary>
        /// CepLocalServico is an int, so leading zeros are lost: 01001000 is stored as 1001000.
        /// </summary>
        public int? CepLocalServico { get; set; }
        
        public int? ContatoProposta { get; set; }

        public int? Box { get; set; }

        public char? AgendamentoExpresso { get; set; }

        public long? IdAgendaOnlineLanreria { get; set; }

        public char? OrigemAgendaOnlineLanreria { get; set; }

        public string DesMotivoBloqueio { get; set; }
    }

    /// <summary>
    /// Carries just the two colaboracao fields that OfiAtendimento also holds under the same names
    /// and types, so they can be passed without the full record.
    /// </summary>
    public class OfiAtendimentoColaboracaoVenda
    {
        public char? ColaboracaoVenda { get; set; }

        public int? FichaColaboracaoVenda { get; set; }
    }

    /// <summary>
    /// Either list may hold any number of items; the two are kept apart so that the totals for
    /// parts and services come out separately.
    /// </summary>
    public class CalcularValoresEDescontosAtendimentoRequest 
    {
        public IList<ManutencaoAtendimentoPecasItem> Pecas { get; set; }

        public IList<ManutencaoAtendimentoServicosItem> Servicos { get; set; }
    }

    /// <summary>
    /// Stores the gross amounts and each discount; the four read-only properties derive the rest on
    /// every read, and nothing clamps them, so discounts larger than a total give a negative net
    /// value.
    /// </summary>
    public class CalcularValoresEDescontosAtendimentoResult
    {
        public double TotalServicos { get; set; }

        /// <summary>
        /// Net services is the gross minus all three discounts: 100 − 10 − 5 − 2 = 83 for
        /// TotalServicos 100, DescontoServicos 10, DescontoFranquiaServicos 5 and
        /// DescontoServicosBeltaroPromo 2.
        /// </summary>
        public double TotalLiquidoServicos { get { return this.TotalServicos - this.DescontoServicos - this.DescontoFranquiaServicos - this.DescontoServicosBeltaroPromo; } }

        public double DescontoServicos { get; set; }

        public double DescontoServicosBeltaroPromo { get; set; }

        public double DescontoFranquiaServicos { get; set; }

        public double TotalPecas { get; set; }

        /// <summary>
        /// Net parts follows the same rule: TotalPecas 200 with DescontoPecas 20 and the other two
        /// discounts at 0 gives 180.
        /// </summary>
        public double TotalLiquidoPecas { get { return this.TotalPecas - this.DescontoPecas - this.DescontoFranquiaPecas - this.DescontoPecasBeltaroPromo; } }

        public double DescontoPecas { get; set; }

        public double DescontoPecasBeltaroPromo { get; set; }

        public double DescontoFranquiaPecas { get; set; }

        /// <summary>
        /// The four Per* percentage fields are stored only; none of the computed properties reads
        /// them, so they must be kept in step with the amounts by whoever fills this object.
        /// </summary>
        public double PerDescontoPecas { get; set; }

        public double PerDescontoPecasBeltaroPromo { get; set; }

        public double PerDescontoServicos { get; set; }

        public double PerDescontoServicosBeltaroPromo { get; set; }

        /// <summary>
        /// Total is the gross sum before any discount: 200 + 100 = 300 in the example above.
        /// </summary>
        public double Total { get { return this.TotalPecas + this.TotalServicos; } }

        /// <summary>
        /// TotalLiquido adds the two net values: 180 + 83 = 263 in the example above.
        /// </summary>
        public double TotalLiquido { get { return this.TotalLiquidoPecas + this.TotalLiquidoServicos; } }
        
    }

    /// <summary>
    /// Names a record by Empresa, Revenda and Chassi, with Selecionados as a plain string carried
    /// alongside.
    /// </summary>
    public class SelRegistroOfiAtendimento
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Chassi { get; set; }

        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Both filters are nullable, so each one is optional; each attribute carries the column text
    /// OOS.NRO_OS or OOS.DTA_EMISSAO for its property.
    /// </summary>
    public class SelRegistroOfiAtendimentoFiltroModel
    {        
        [SQLPaginacaoFiltro("OOS.NRO_OS")]
        public int? NroOs { get; set; }
        [SQLPaginacaoFiltro("OOS.DTA_EMISSAO")]
        public DateTime? DtaEmissao { get; set; }
    }

    /// <summary>
    /// Both fields are optional strings with no validation, so a caller can send a plate, a chassis
    /// or both.
    /// </summary>
    public class BuscaHistoricoVeiculoOficinaRequest
    {
        public string Placa { get; set; }

        public string Chassi { get; set; }
    }

    public class AtualizaProprietarioFichaRequest
    {
        public int Empresa{ get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }

    }
    /// <summary>
    /// Contato is a long as in OfiAtendimento; only Motivo is nullable, so an exclusion can be sent
    /// without a reason code.
    /// </summary>
    public class ExcluirAgendamentoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public int FormaContato { get; set; }
        
        public int Usuario { get; set; }
        
        public int? Motivo { get; set; }
        
        public string Observacao { get; set; }
    }

    /// <summary>
    /// Four independent lists; rows in each carry Empresa, Revenda and an OS number, which is how
    /// they relate to one another.
    /// </summary>
    public class BuscaHistoricoVeiculoOficinaResult
    {
        public List<HistoricoContatoVeiculo> HistoricoContato { get; set; }

        public List<HistoricoSolicitacoesVeiculo> Solicitacoes { get; set; }
        
        public List<HistoricoServicosVeiculo> Servicos { get; set; }

        public List<HistoricoPecasVeiculo> Pecas { get; set; }
    }

    /// <summary>
    /// NroOS is nullable here but non-nullable in the other three history types, and Situacao is a
    /// string while SituacaoAgendamento is a single nullable char.
    /// </summary>
    public class HistoricoContatoVeiculo
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long Contato { get; set; }
        
        public int? NotaQuestionario { get; set; }
        
        public DateTime DtaContato { get; set; }
        
        public DateTime? DtaAgendamento { get; set; }
        
        public string Situacao { get; set; }

        public char? SituacaoAgendamento { get; set; }

        public string Chassi { get; set; }

        public string Placa { get; set; }

        public long? NroOS { get; set; }
    }

    /// <summary>
    /// Shares Empresa, Revenda and Contato with HistoricoContatoVeiculo; NroSolicitacao numbers the
    /// requests within a contact.
    /// </summary>
    public class HistoricoSolicitacoesVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public string DesSolicitacao { get; set; }
        public long NroOS { get; set; }
        public string Observacao { get; set; }
    }

    public class HistoricoServicosVeiculo
    {
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public long NroOS { get; set; }
        public string Descricao { get; set; }
        
        public string Maodeobra { get; set; }
    }

    public class HistoricoPecasVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NroOS { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
    }

    /// <summary>
    /// All flags are non-nullable chars with no validation, so an unset flag reads as the null
    /// character; PctCargaTribMedia is the only decimal here.
    /// </summary>
    public class DadosClienteAtendimentoOficina
    {
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string UfEntrega { get; set; }
        public string InscricaoEstadual { get; set; }
        public char EnquadradoNoSimples { get; set; }
        public decimal PctCargaTribMedia { get; set; }
        public char ProdutorRural { get; set; }
        public char FisicaJuridica { get; set; }
        public char EhOrgaoPublico { get; set; }
        public char IcmsStPelaDifal { get; set; }
        public char CalculaIcmRetidoVendaDe { get; set; }
        public int IndicadorJuridico { get; set; }
        public string IeProdutor { get; set; }
        public int IndicadorProdutor { get; set; }
    }
}
