using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Row of a contact record. Properties marked with Column are filled from the column of that
    /// name; properties without it stay unset by the mapping and are filled separately.
    /// </summary>
    public class ConsultaContatosInteressesResult
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("CONTATO")]
        public long Contato { get; set; }

        [Column("DTA_CONTATO")]
        public DateTime DtaContato { get; set; }

        [Column("USUARIO_ABRIU")]
        public int UsuarioAbriu { get; set; }

        /// <summary>
        /// Single-character code; a non-nullable char, so the column must never come back null for
        /// this mapping.
        /// </summary>
        [Column("SITUACAO")]
        public Char Situacao { get; set; }

        /// <summary>
        /// Null while the contact is still open.
        /// </summary>
        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        /// <summary>
        /// Insere o registro da consulta no campo: "edtnomecliente.Text."
        /// </summary>
        public string Nomecliente { get; set; }
        [Column("CLIENTE")]
        public int? Cliente { get; set; }
        [Column("SEXO")]
        public Char? Sexo { get; set; }
        [Column("PESSOA_CONTATO")]
        public string PessoaContato { get; set; }
        [Column("USUARIO_ENCAMINHADO_ORIGINAL")]
        public int? UsuarioEncaminhadoOriginal { get; set; }
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }
        [Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }
        /// <summary>
        /// Insere o registro da consulta no campo: "edtdesformacontato.Text."
        /// </summary>
        public string DesFormaContato { get; set; }
        [Column("ORIGEM_TRAFEGO")]
        public int? OrigemTrafego { get; set; }
        [Column("SUBTIPO_TRAFEGO")]
        public int? SubtipoTrafego { get; set; }
        [Column("ATIVO_PASSIVO")]
        public Char? AtivoPassivo { get; set; }
        /// <summary>
        /// Non-nullable, so both type columns must hold a value for every row read into this model.
        /// </summary>
        [Column("TIPO_CONTATO")]
        public long TipoContato { get; set; }
        [Column("SUB_TIPO_CONTATO")]
        public long SubTipoContato { get; set; }
        [Column("TIPO_ATENDIMENTO")]
        public long? TipoAtendimento { get; set; }
        [Column("ORIGEM")]
        public Char? Origem { get; set; }
        [Column("CANAL_ACESSO")]
        public int? CanalAcesso { get; set; }
        [Column("CAMPANHA")]
        public long? Campanha { get; set; }
        [Column("TIPO_TRAFEGO")]
        public int? TipoTrafego { get; set; }
        [Column("STATUS_CONTATO")]
        public int? StatusContato { get; set; }
        [Column("CONTATO_SINCRONIZACAO")]
        public long? ContatoSincronizacao { get; set; }
        [Column("MOTIVO_CONTATO")]
        public Char? MotivoContato { get; set; }
        [Column("DES_CONTATO")]
        public string DesContato { get; set; }
        [Column("SITUACAO_CONTEMPLACAO")]
        public Char? SituacaoContemplacao { get; set; }
        [Column("STATUS_LEADS")]
        public int? StatusLeads { get; set; }
        [Column("EH_CLIENTE_RENAULT")]
        public Char? EhClienteRenault { get; set; }
        [Column("HORARIO_ATENDIMENTO")]
        public string HorarioAtendimento { get; set; }
        [Column("BOLSAO")]
        public Char? Bolsao { get; set; }
        [Column("PROSPECTADO")]
        public Char? Prospectado { get; set; }
        [Column("NAO_AGENDADA")]
        public Char? NaoAgendada { get; set; }
        [Column("AXOR")]
        public Char? Axor { get; set; }
        [Column("TIPO_FROTA")]
        public long? TipoFrota { get; set; }
        [Column("DTA_ORIGINAL")]
        public DateTime? DtaOriginal { get; set; }
        [Column("TIPO_SISTEMATICA")]
        public Char? TipoSistematica { get; set; }
        [Column("PENDENCIAS_BRIRAZO")]
        public string PendenciasBrirazo { get; set; }
        [Column("SMS")]
        public int? Sms { get; set; }
        [Column("PAIS_CELULAR_SMS")]
        public int? PaisCelularSms { get; set; }
        [Column("DDD_CELULAR_SMS")]
        public int? DddCelularSms { get; set; }
        [Column("CELULAR_SMS")]
        public long? CelularSms { get; set; }
        [Column("DTA_ENVIO_SMS")]
        public DateTime? DtaEnvioSms { get; set; }
        [Column("STATUS_SMS")]
        public string StatusSms { get; set; }
        [Column("DTA_TEST_DRIVE_AGE")]
        public DateTime? DtaTestDriveAge { get; set; }
        [Column("TIPO_SMS")]
        public Char? TipoSms { get; set; }
        [Column("IDENTIFICADOR_SMS")]
        public string IdentificadorSms { get; set; }
        /// <summary>
        /// Conteúdo vindo do Webservice do Simple Share da GM.
        /// </summary>
        [Column("CODIGO_LEAD_NA_RENAULT")]
        public string CodigoLeadNaRenault { get; set; }
        [Column("CLIENTE_MARCA")]
        public Char? ClienteMarca { get; set; }
        [Column("POSSUI_FINANCIAMENTO")]
        public Char? PossuiFinanciamento { get; set; }
        /// <summary>
        /// Double, so instalment amounts carry binary rounding; do not compare them for exact
        /// equality.
        /// </summary>
        [Column("VAL_PARCELA_FINANCIAMENTO")]
        public double? ValParcelaFinanciamento { get; set; }
        [Column("FINANCIAMENTO_PRE_APROVADO")]
        public Char? FinanciamentoPreAprovado { get; set; }
        [Column("POSSUI_CONSORCIO")]
        public Char? PossuiConsorcio { get; set; }
        [Column("REALIZOU_TEST_DRIVE")]
        public Char? RealizouTestDrive { get; set; }
        [Column("LOCAL_TEST_DRIVE")]
        public string LocalTestDrive { get; set; }
        [Column("DATA_PRE_AGENDADA_LEAD")]
        public DateTime? DataPreAgendadaLead { get; set; }
        [Column("DTA_LEADS_ORIGEM")]
        public DateTime? DtaLeadsOrigem { get; set; }
        [Column("PERIODO_PRE_AGENDADA")]
        public int? PeriodoPreAgendada { get; set; }
        /// <summary>
        /// Conteúdo vindo da propriedade: "EdtObsNeg.Lines.GetText."
        /// </summary>
        [Column("OBS_NEGOCIACAO")]
        public string ObsNegociacao { get; set; }
        [Column("DTA_NEGOCIACAO")]
        public DateTime? DtaNegociacao { get; set; }
        [Column("DTA_ENTREGA_AGEN")]
        public DateTime? DtaEntregaAgen { get; set; }
        /// <summary>
        /// Conteúdo vindo da propriedade: "EdtObsEnt.Lines.GetText."
        /// </summary>
        [Column("OBS_ENTREGA")]
        public string ObsEntrega { get; set; }
        [Column("DTA_ENTREGA_REAL")]
        public DateTime? DtaEntregaReal { get; set; }
        [Column("CONTATO_REPARO_PEND")]
        public long? ContatoReparoPend { get; set; }
        [Column("EMPRESA_REPARO_PEND")]
        public int? EmpresaReparoPend { get; set; }
        [Column("REVENDA_REPARO_PEND")]
        public int? RevendaReparoPend { get; set; }
        /// <summary>
        /// No Column attribute, so the mapping never fills it; the three REPARO_PEND columns above
        /// hold the raw parts.
        /// </summary>
        public string ReparoPend { get; set; }
    }

    /// <summary>
    /// Screen state returned when the routine tab opens; the defaults keep the group box hidden and
    /// the checkbox caption fixed unless the service changes them.
    /// </summary>
    public class InicializaAbaSistematicaContatosInteressesResult
    {
        public bool GroupBoxTipoSistematicaVisivel { get; set; } = false;
        public string CheckboxEspecialistaAxorCaption { get; set; } = "Especialista Axor?";
    }
    /// <summary>
    /// Both flags default to hidden, so a result left untouched hides the checkbox and the tab.
    /// </summary>
    public class AlteraRadioButtonSistematicaResult
    {
        public bool CheckboxEspecialistaAxorVisivel { get; set; } = false;
        public bool TabPageStarClassVisivel { get; set; } = false;
    }
    /// <summary>
    /// Service-line details for the labour tab. Every amount is nullable, so null means not loaded,
    /// which is different from zero.
    /// </summary>
    public class InicializaAbaMaoDeObraModel
    {
        // -  CONSULTAMDO - tblFat_CanalVendaPad CanalPad
        //
        // Item - Onde Aparece
        // 1    - GrdServClick - Inicializa Campos.
        // 2    - GrdServClick - Opções dos Combos.
        //
        //  -  Para "edtquantidade.Text" - Linha 8979 - Da function: "buttonDeleteProvidenciaClientOnClick"
        /// <summary>
        /// Insere o registro da consulta no campo: "edtquantidade.Text." Obs.: Converta para decimal.
        /// </summary>
        public decimal? Quantidade { get; set; }
        /// <summary>
        /// Insere o retorno da variável: "sDesResum" da consulta Função: "consultaOSPad()".
        /// Inicializa Campos. - Tela Contato. - linha 1146 - 2189
        /// edtdesResumida.Text = Trim(LxResult("DES_RESUMIDA"))
        /// </summary>
        public string DesResumida { get; set; }
        /// <summary>
        /// Insere o retorno da variável: "sCodTributO" da consulta Função: "consultaOSPad()".
        /// Inicializa Campos. - Tela Contato. - linha 1146 - 2189
        /// Valor decimal. Consultar no banco "DES_REDUZIDA_CANALM".
        /// </summary>
        public int? CodTribut { get; set; }
        //
        //  #########################################  /AbaMaoDeObra/ListViewServico/  ######################################### 
        //
        //  -  GrdServClick - linha 1612
        //  -  Gera 3 seleções de Tipo de serviço:
        //       1 - Mão de Obra - AdicionaServico == 'R'
        //       2 - Serviço - AdicionaServico != 'A' and AdicionaServico != 'R'
        //       3 - Engenharia - AdicionaServico == 'A'
        /// <summary>
        /// Insere valores distintos (MaoDeObra, Servico, Engenharia).
        /// O campo é referente ao nó do xml: "Col3"
        /// </summary>
        public string AdicionaServico { get; set; }
        //
        // - Função: "buttonEngenaClick" - linha 13387
        // sDetalhaEngenharia
        /// <summary>
        /// Insere o retorno da variável: "sDetalhaEngenharia" da consulta Função: "buttonEngenaClick()".
        /// Os registros são obtidos do AddLog da Grade no Contato. - ".PVC_Log" e ".PVC_NroLanc".
        /// O retorno da variável: "sDetalhaEngenharia", serve para alterar os valores da grade.
        /// </summary>
        public string DetalhamentoEngenharia { get; set; }
        //
        // - Função: "GrdServClick()" - linha 1726
        // - Obtém o retorno: "LxArqPeca.AddCol('CONT', GrdServ.Cell[c3] & '-' )".
        //
        // - Função: "buttonEngenaClick" - linha 13387
        // - Obtém o retorno: "LxArqPeca.AddCol('CONT', LxArqPecaAux.GetCol( 'COD_OCM' ) & '-')".
        /// <summary>
        /// Insere o retorno da variável: "LxArqPeca.AddCol('LN1',.......)" da consulta Função: "GrdServClick()".
        /// A função consulta as seguintes colunas das variáveis: (Multipla: "CRMPEC2"- Unica: "CRMPEC").
        /// "LxArqPeca.AddCol('CONT', GrdServ.Cell[c3] & '-' )" e a coluna: "CRMPEC2.RESERVA_LIMITE".
        /// A tabela com os dados do PorService é a variável: "CONSULTAOS". 
        /// </summary>
        public string MaoDeObra { get; set; }
        /// <summary>
        /// Insere informações na tag: ("Col5") do Xml da grade.
        /// Insere o retorno da variável: "LxArqPeca.AddCol('LN5',.......)" da consulta Função: "GrdServClick()".
        /// Consulta o campo: "SUBSTR(PADPEESVS.DESCRICAO,1,30) AS DES_MODELO_SERVICO" da variável: "CRMPEC2".
        /// - Obtém o retorno: "LxArqPeca.AddCol('CONT', GrdServ.Cell[c3] & '-' )".
        /// </summary>
        public string ModeloServico { get; set; }
        // GrdServ.Cell[Valor] 
        // LxArqPeca.AddCol('CONT', GrdServ.Cell[c3] & '-' )
        public int NroLancamento { get; set; }
        /// <summary>
        /// Insere o retorno da variável: "LxArqPeca.AddCol('CONT',.......)" da consulta Função: "GrdServClick()".
        /// Valores Disponíveis: "'P' - Peça" e "'S'- Serviço". Consulta o campo: "PADPEESVS.TIPO_CODIGO" da variável: "CRMPEC2".
        /// </summary>
        public string TipoServico { get; set; }
        /// <summary>
        /// Insere o retorno da variável: "LxArqPeca.AddCol('LN1',.......)" da consulta Função: "GrdServClick()".
        /// A função consulta as seguintes colunas das variáveis: (Multipla: "CRMPEC2"- Unica: "CRMPEC").
        /// "LxArqPeca.AddCol('CONT', GrdServ.Cell[c3] & '-' )" e a coluna: "CRMPEC2.VALOR_TOTAL_SERVICO".
        /// A tabela com os dados do PorService é a variável: "CONSULTAOS". 
        /// </summary>
        public decimal? ValTotal { get; set; }
        /// <summary>
        /// Insere o retorno da variável: "LxArqPeca.AddCol('LN9',.......)" da consulta Função: "GrdServClick()".
        /// A função consulta as seguintes colunas das variáveis: (Multipla: "CRMPEC2"- Unica: "CRMPEC").
        /// "LxArqPeca.AddCol('CONT', GrdServ.Cell[c3] & '-' )" e a coluna: "CRMPEC2.VALOR_SERVICO".
        /// A tabela com os dados do PorService é a variável: "CONSULTAOS".
        /// </summary>
        public decimal? ValServico { get; set; }
        /// <summary>
        /// Insere o retorno a mostra no campo: "Atribuir ao Campo: Combobox - edtDescPerc" e Calcula o valor do campo: "Value.W1".
        /// "Value.W1 := edtdescperc.Value * valoraux /100" - Campo de valor: "valoraux".
        /// Valores do Combobox: "edtdescperc": "((vvalor-ValServSD)/vvalor) * 100"
        /// </summary>
        public decimal? PerDesconto { get; set; }
        /// <summary>
        /// Valor desconto: "Inicializados para 0.
        /// Value.W1 := edtdescperc.Value * valoraux /100" - Campo de valor: "valoraux".
        /// Valores do Combobox: "edtdescperc": "((vvalor-ValServSD)/vvalor) * 100"
        /// </summary>
        public decimal? ValDesconto { get; set; }
    }

    /// <summary>
    /// Each part defaults to null and stays null when its section has no data, so callers must
    /// check before use.
    /// </summary>
    public class InicializaAbaStarclassContatosInteresseModel
    {
        public MelveLin.DTO.Models.Faturamento.RetornaRegistrosStarclassModel RegistrosAbaClientes { get; set; } = null;
        public CacContatoRecepcaoModel RegistrosAbaRecepcao { get; set; } = null;
        public RegistroAbaStarclassVeiculosContatosInteresseResult RegistrosAbaVeiculo { get; set; } = null;
        public List<MelveLin.DTO.Models.Veiculo.RetornaRegistrosCheckListStarclassModel> RegistrosChecklist { get; set; } = null;
    }

    /// <summary>
    /// Generic description/value pair for a combo box; both are strings, so numeric codes arrive as
    /// text.
    /// </summary>
    public class ComboBoxContatosInteressesModel
    {
        //  -  Retorna registros com APENAS 2 Itens: NRO_OS, PVO_DTA_EMIS.
        //  -  Nessa caso, PVO_DTA_EMIS sempre será nulo.
        public string Descricao { get; set; }
        public string Valor { get; set; }
    }

    public class SaidaCampoNroOsModel
    {
        /// <summary>
        /// Insere o resultado no AUX2, do campo: "edtempresa.Text"
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Insere o resultado no AUX2, do campo: "edtrevenda.Text"
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Insere o resultado no AUX2, do campo: "edtnroos.Text"
        /// </summary>
        public int? NroOs { get; set; }
        /// <summary>
        /// Insere o resultado no AUX2, do campo: "edtcliente.Text"
        /// </summary>
        public int? Cliente { get; set; }
    }

    public class CamposIdadeModel
    {
        /// <summary>
        /// Insere o retorno no campo "lblnaonasccad" controller do function "exitEditData" 
        /// - AcesCOB01.PAS - Linha 2082.
        /// </summary>
        public bool LabelNascNaoCadastradaVisivel { get; set; }
        public int? Idade { get; set; }
    }

    /// <summary>
    /// Visibility and enabled flags for the maintenance tab. The bools default to false, so
    /// anything not set on purpose comes back hidden or disabled.
    /// </summary>
    public class InicializaAbaManutencaoContatosInteresseResult
    {
        public bool TabPageStarClassVisivel { get; set; }
        public bool TabPageSMSManutencaoVisivel { get; set; }
        public string IdentificadorSms { get; set; }
        public bool ButtonExcluirProvidenciaEnabled { get; set; }
        public bool ButtonIncluirProvidenciaEnabled { get; set; }
        public bool ButtonAlterarProvidenciaEnabled { get; set; }
        public bool ButtonAlterarInteresseEnabled { get; set; }
        public bool ButtonReenviarSmsEnabled { get; set; }
        public bool TabPageLeadsVwVisivel { get; set; }
        public string LabelStatusSmsAdicionalCaption { get; set; } = "Mensagem Adicional.";
        public string ButtonIncluirProvidenciaHint { get; set; } = "Inclui providência (Função: 872)";
    }

    public class InicializaAbaStarClassModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public long Contato { get; set; }
        public int? DiasRecepcao { get; set; }
    }

    /// <summary>
    /// Input for building the maintenance tab: the current user, the initialised local state and
    /// the contact already read.
    /// </summary>
    public class InicializaAbaManutencaoContatosInteresseModel
    {
        public int Usuario { get; set; }
        public VariaveisLocaisInicializadas VariaveisLocais { get; set; }
        public ConsultaContatosInteressesResult ContatoEscolhido { get; set; }
    }

    public class InicializaAbaInteresseResult
    {
        public long Interesse { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public int? Ano { get; set; }
        public string PossibilidadeFechar { get; set; }
        public string Placa { get; set; }
        public string Marca { get; set; }
        public int? Familia { get; set; }
        public char? InteresseEm { get; set; }
        public int Quantidade { get; set; }
        public double? Preco { get; set; }
        public DateTime? PrevisaoDaCompra { get; set; }
        public char? TipoMoeda { get; set; }
    }

    public class RealizaInsertContatosInteressesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public ConsultaContatosInteressesResult NovosRegistros { get; set; }
    }

    /// <summary>
    /// Carries the new values through the inherited fields and the key values from before the edit,
    /// so a row can be found even when its own key columns change.
    /// </summary>
    public class RealizaUpdateContatosInteressesModel : ConsultaContatosInteressesResult
    {
        public int EmpresaOriginal { get; set; }
        public int RevendaOriginal { get; set; }
        public long ContatoOriginal { get; set; }
    }

    public class DeleteRegistroInteresseContatoResult
    {
        public char? MotivoContato { get; set; }
    }
    /// <summary>
    /// Identifies one interest row by company, dealer, contact and interest number.
    /// </summary>
    public class DeleteRegistroInteresseContatoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long Interesse { get; set; }
        public char? Prospectado { get; set; }
        public char? MotivoContato { get; set; }
    }

    /// <summary>
    /// Keys here are int, while the contact number elsewhere is long; values outside the int range
    /// cannot be held.
    /// </summary>
    public class DadosCampanhaAtualizacaoModel
    {
        public string Tipo { get; set; }
        public int Contato { get; set; }
        public int Cliente { get; set; }
        public int Campanha { get; set; }
        public int NumeroContato { get; set; }
        public string Recebeu { get; set; }
        public string NaoRecebeu { get; set; }
    }
}
