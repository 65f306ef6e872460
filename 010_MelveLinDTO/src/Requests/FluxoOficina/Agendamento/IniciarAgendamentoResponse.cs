/*
 * Carries what is needed to open an appointment form: Empresa and Revenda keys, contact, phone and
 * vehicle details, appointment options, and a large set of per-control switches. The only
 * constructor takes Empresa and Revenda and also creates Recepcao, Entrega and an empty
 * UltimasAlteracoesDeptoList, so these three start non-null. Every other reference member starts
 * null, and every value member starts at its type default. ControleInputVisivelAgendamentoModel,
 * reached through ControleInputVisiveis, groups the per-control visibility, enablement, captions
 * and indexes; the constructor does not create it. Optional choices use nullable types, so an
 * unset choice stays distinct from a real value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento
{
    public class IniciarAgendamentoResponse
    {
        /// <summary>
        /// No parameterless constructor is declared, so every instance must be created with Empresa
        /// and Revenda. The parameters shadow the properties, which is why the left-hand sides use
        /// this.; without it, each line would assign a parameter to itself and leave the property
        /// at 0.
        /// </summary>
        public IniciarAgendamentoResponse(int Empresa, int Revenda)
        {
            this.Empresa                 = Empresa;
            this.Revenda                 = Revenda;
            // Recepcao and Entrega get empty instances here, so callers can set their members
            // immediately without a null check. The public setters still allow replacing them
            // later.
            this.Recepcao                = new IniciarAgendamentoResponseRecepcao();
            this.Entrega                 = new IniciarAgendamentoResponseEntrega();
            // Starts as an empty list, so code can Add or iterate at once. DescricoesDropDown, the
            // other list on this type, gets no such initialization and stays null until assigned.
            this.UltimasAlteracoesDeptoList = new List<ObterUltimasAlteracoesDepartamentoModel>();
        }
        public int                                      Empresa                         { get; set; }
        public int                                      Revenda                         { get; set; }
        public bool                                     IniciativaEnabled               { get; set; }
        /// <summary>
        /// FormaContato and Origem are nullable, while Departamento is a plain int, so an unset
        /// Departamento reads as 0 rather than null.
        /// </summary>
        public int?                                     FormaContato                    { get; set; }
        public int                                      Departamento                    { get; set; }
        public int?                                     Origem                          { get; set; }
        /// <summary>
        /// TipoContato and SubTipoContato are nullable doubles, so an unset value is null and a set
        /// one may carry a fractional part.
        /// </summary>
        public double?                                  TipoContato                     { get; set; }
        public double?                                  SubTipoContato                  { get; set; }
        /// <summary>
        /// ElsaProVisible and the ClassificaCondicao and CondicaoUso switches sit directly on the
        /// response. They are separate from the flags grouped in ControleInputVisiveis;
        /// BtnClassificaCondicaoEnabled and BtnClassificaCondicaoVisible there are distinct
        /// properties with their own values.
        /// </summary>
        public bool                                     ElsaProVisible                  { get; set; }
        public bool                                     ClassificaCondicaoEnabled       { get; set; }
        public bool                                     ClassificaCondicaoVisible       { get; set; }
        public bool                                     CondicaoUsoEnabled              { get; set; }
        public bool                                     CondicaoUsoVisible              { get; set; }
        /// <summary>
        /// A nullable item index: null leaves room for no selection, which index 0 could not
        /// express.
        /// </summary>
        public int?                                     CondicaoUsoItemIndex            { get; set; }
        public string                                   ObservacoesAdicionais           { get; set; }
        public string                                   StatusAgendamento               { get; set; }
        public string                                   NomeContato                     { get; set; }
        /// <summary>
        /// A plain TimeSpan, so an unset MelhorHorario reads as TimeSpan.Zero (00:00:00).
        /// HoraTermino below is nullable and can stay empty instead.
        /// </summary>
        public TimeSpan                                 MelhorHorario                   { get; set; }
        public int?                                     MelhorTelefone                  { get; set; }
        /// <summary>
        /// Each phone is split into a DddTelefoneN int and a TelefoneN long. A long holds values
        /// past the int limit of 2,147,483,647, for example an eleven-digit 99999999999.
        /// </summary>
        public int?                                     DddTelefone1                    { get; set; }
        public long?                                    Telefone1                       { get; set; }
        public int?                                     DddTelefone2                    { get; set; }
        public long?                                    Telefone2                       { get; set; }
        public int?                                     DddTelefone3                    { get; set; }
        public long?                                    Telefone3                       { get; set; }
        /// <summary>
        /// The char? options in this block hold one character each and stay null when nothing is
        /// set, so null rather than a blank marks an unanswered option.
        /// </summary>
        public char?                                    PrecisaTesteRodagem             { get; set; }
        public string                                   Retorno                         { get; set; }
        public char?                                    ClienteAguarda                  { get; set; }
        public char?                                    LavarCarro                      { get; set; }
        public int?                                     TipoRevisao                     { get; set; }
        public char?                                    AgendamentoInspecao             { get; set; }
        /// <summary>
        /// Unlike the char? options around it, AtivoPassivo is a non-nullable char and defaults to
        /// '\0' when never assigned.
        /// </summary>
        [MaxLength(1)]
        public char                                     AtivoPassivo                    { get; set; }
        public char?                                    MelhorPeriodo                   { get; set; }
        public bool                                     Spmc                            { get; set; }
        /// <summary>
        /// Non-nullable, so a DataContato that is never set reads as DateTime.MinValue.
        /// </summary>
        public DateTime                                 DataContato                     { get; set; }
        public string                                   ObservacaoOs                    { get; set; }
        public string                                   Custos                          { get; set; }
        public string                                   Pecas                           { get; set; }
        public int?                                     EnderecoRecolha                 { get; set; }
        public string                                   Placa                           { get; set; }
        public string                                   Chassi                          { get; set; }
        public string                                   Modelo                          { get; set; }
        /// <summary>
        /// A nullable int, so an unknown mileage stays null. The control model carries a separate
        /// KmAtualCaption string.
        /// </summary>
        public int?                                     KmAtual                         { get; set; }
        public char?                                    ColaboracaoVenda                { get; set; }
        public char?                                    VeiculoRebocado                 { get; set; }
        public char?                                    ServicoExpresso                 { get; set; }
        public char?                                    OficinaDedicadaAtendimentodeCampo { get; set; }
        public int?                                     EnderecoEntrega                 { get; set; }
        public TimeSpan?                                HoraTermino                     { get; set; }
        public IniciarAgendamentoResponseRecepcao       Recepcao                        { get; set; }
        public IniciarAgendamentoResponseEntrega        Entrega                         { get; set; }
        /// <summary>
        /// NotificaCadastroDesatualizado, ControleInputVisiveis, AvisoPassagem and MostraRecall are
        /// not created by the constructor, so readers must expect null until a caller assigns them.
        /// </summary>
        public FatNotificacaoCadastroDesatualizadoModel NotificaCadastroDesatualizado   { get; set; }
        public ControleInputVisivelAgendamentoModel     ControleInputVisiveis           { get; set; }
        
        public AvisoPassagemModel                       AvisoPassagem                   { get; set; }
        public MostraRecallModel                        MostraRecall                    { get; set; }
        public List<ObterUltimasAlteracoesDepartamentoModel> UltimasAlteracoesDeptoList { get; set; }
        public string                                   MensagemAlerta                  { get; set; }
        public bool                                     ForcarSalvarAgendamento         { get; set; }

        public List<GerTabelasLista>     DescricoesDropDown      { get; set; }
        /// <summary>
        /// A visibility switch kept directly on the response rather than in ControleInputVisiveis;
        /// it defaults to false.
        /// </summary>
        public bool                      DropDownDescVwVisivel   { get; set; }


    }
    /// <summary>
    /// Holds one setting per screen control in flat form: bool Visible, Enabled and Checked
    /// switches, string captions, and a few ints. No defaults are set here, so every bool starts
    /// false, every string null and every int 0 until the producer assigns them.
    /// </summary>
    public class ControleInputVisivelAgendamentoModel
    {
        /// <summary>
        /// An int rather than a flag; no range is enforced on it here.
        /// </summary>
        public int  TipoInformacoesAdicionais                    { get; set; }
        public bool BtnChecklistVisible                          { get; set; }
        public bool BtnFichaEnabled                              { get; set; }
        public bool CkbStatusEnabled                             { get; set; }
        public bool BtnRevisoesVisible                           { get; set; }
        public bool BtnChamarClienteVisible                      { get; set; }
        public bool BtnConferenciaVisible                        { get; set; }
        public bool BtnElsaVisible                               { get; set; }
        public bool BtnPpsVwVisible                              { get; set; }
        public bool BtnPreOsVisible                              { get; set; }
        public bool TabelaDraroroVisible                             { get; set; }
        public bool SolicitacoesColunaCccVisible                 { get; set; }
        /// <summary>
        /// Captions such as MiRevisaoExpressaCaption, KmAtualCaption and BtnGwmCaption are strings
        /// that start null when not set.
        /// </summary>
        public string MiRevisaoExpressaCaption                   { get; set; }
        public bool MiRevisaoExpressaVisible                     { get; set; }
        public bool CkkRevisaoExpressaVisible                    { get; set; }
        public bool CkbRevisaoNaMedidaVisible                    { get; set; }
        public bool RetrabalhoTabVisible                         { get; set; }
        public bool CkbRetrabalhoVisible                         { get; set; }
        public bool CkbLqsVisible                                { get; set; }
        public bool SelOsServicoVisible                          { get; set; }
        public bool SelOsOrigemVisible                           { get; set; }
        public bool OsOrigemVisible                              { get; set; }
        public bool OsServicoOrigemVisible                       { get; set; }
        public bool BtnSelOSOrigemVisible                        { get; set; }
        public bool BtnSelServicoOrigemVisible                   { get; set; }
        public bool ReclameClienteRenaultVisible                 { get; set; }
        /// <summary>
        /// Defaults to 0 when not set; no positive minimum is enforced on this type.
        /// </summary>
        public int  ObservacaoMaxLength                          { get; set; }
        public string KmAtualCaption                             { get; set; }
        public bool BtnAlocacaoVisible                           { get; set; }
        public bool PesquisaContatoVisible                       { get; set; }
        public bool CkbHoraTerminoVisible                        { get; set; }
        public bool BtnAlteraClienteEnabled                      { get; set; }
        public bool BtnConfirmarEnabled                          { get; set; }
        public bool BtnAgendadoPorEnabled                        { get; set; }
        public bool BtnReagendarEnabled                          { get; set; }
        public bool BtnExcluirEnabled                            { get; set; }
        public bool BtnSalvarEnabled                             { get; set; }
        public bool BtnGravaSolicitacaoEnabled                   { get; set; }
        public bool BtnExluirSolEnabled                          { get; set; }
        public bool BtnRegistraEnabled                           { get; set; }
        public bool BtnClassificaCondicaoEnabled                 { get; set; }
        public bool RadIniciativaEnabled                         { get; set; }
        public bool BtnClassificaCondicaoVisible                 { get; set; }
        public bool GrupoManutencaoVWVisible                     { get; set; }
        public string BtnGwmCaption                              { get; set; }
        public bool BtnPergAdicGWMVisible                        { get; set; }
        public bool CkbRecCliGWMVisible                          { get; set; }
        public bool BtnGwmVisible                                { get; set; }
        public bool BtnClienteVisible                            { get; set; }
        /// <summary>
        /// A non-nullable int, so unlike CondicaoUsoItemIndex on the response it cannot use null
        /// for no selection, and it defaults to 0.
        /// </summary>
        public int  CkbPoliticaItemIndex                         { get; set; }
        public bool CkbPoliticaEnabled                           { get; set; }
        public bool QuestionariodeDiagnosticoZentemexVisible          { get; set; }
        public bool N1Visible                                    { get; set; }
        /// <summary>
        /// btnSalvarEnabled and btnReagendarEnabled are separate properties from BtnSalvarEnabled
        /// and BtnReagendarEnabled above, differing only in letter case; setting one leaves the
        /// other unchanged.
        /// </summary>
        public bool btnSalvarEnabled                             { get; set; }
        public bool GroupBox1Enabled                             { get; set; }
        public bool GroupBox2Enabled                             { get; set; }
        public bool btnReagendarEnabled                          { get; set; }
        public bool EntregaEnabled                               { get; set; }
        public bool LevaeTrazEnabled                             { get; set; }
        public bool SolicitacaoTopEnabled                        { get; set; }
        public bool BtnInfAdicionaisEnabled                      { get; set; }
        public bool CkbHoraTerminoEnabled                        { get; set; }
        /// <summary>
        /// BtnExcluirSolEnabled is a separate property from BtnExluirSolEnabled above, and each
        /// keeps its own value.
        /// </summary>
        public bool BtnExcluirSolEnabled                         { get; set; }
        public bool SolicitacoesEnabled                          { get; set; }
        public bool PecasServicosEnabled                         { get; set; }
        public bool InfAdicionaisEnabled                         { get; set; }
        public bool DadosAgendamentoEnabled                      { get; set; }
        public string MntAgendaOficinaCaption                    { get; set; }
        public bool CkbLavarCarroVisible                         { get; set; }
        public bool BtnCancelaAgenEnabled                        { get; set; }
        public bool MenudeSintomas1Visible                       { get; set; }
        public bool CkbAgendamentoVisible                        { get; set; }
        public string StatusAgendamentoCaption                   { get; set; }
        public bool CkbStatusVisible                             { get; set; }
        public bool CkbStatusRennotiaVisible                          { get; set; }
        /// <summary>
        /// Holds a checked state rather than visibility or enablement, and defaults to false.
        /// </summary>
        public bool CkbAgendamentoChecked                        { get; set; }
        public bool BtnPpsRevisaoVisible                         { get; set; }
        public bool CkbVeiculoRebocadoVisible                    { get; set; }
        public string CkbServicoExpressoCaption                  { get; set; }
        public bool DescrioDetalhada4911Visible                  { get; set; }
        public bool Mdiafotoudioevdeo1Visible                    { get; set; }
        public bool BtnConsultaRecallDrabetixVisible               { get; set; }
        public bool BtnConfirmacaoSbVisible                      { get; set; }
        public bool BtnConfirmacaoSbEnabled                      { get; set; }
        public bool CbbSolicitacaoLanreriaVisible                     { get; set; }
        public bool SolicitacaoLANRERIAVisible                        { get; set; }
        /// <summary>
        /// IntegraAgendaLanreria has no Visible or Enabled suffix but is a bool like its neighbours
        /// and defaults to false.
        /// </summary>
        public bool IntegraAgendaLanreria                             { get; set; }
        public bool MelhorPeriodoVisible                         { get; set; }
        public bool RetornoVisible                               { get; set; }
        public bool CkbTesteRodagemVisible                       { get; set; }
        public bool CheckspmcVisible                             { get; set; }
        public bool CkbTipoContatoVisible                        { get; set; }
        public bool CkbSubTipoContatoVisible                     { get; set; }
        public bool TipoRevisaoVisible                           { get; set; }
        public bool AlteracoesDeptoVisible                       { get; set; }
        public bool StatusAgendamentoVisible                     { get; set; }
        public bool CkbPoliticaVisible                         { get; set; }
    }


}
