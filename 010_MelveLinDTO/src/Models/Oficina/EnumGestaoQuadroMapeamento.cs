/*
 * Numbers the rows of a management board and the kind and format of its columns.
 * EnumGestaoQuadroMapeamentoItemOrdem gives each row one int from 1 to 47, then adds two sets of
 * alias names that reuse those numbers, so several names can stand for one row. The column-type
 * enum gives its values extra names in the same way. Because aliases share values, comparisons,
 * casts and switch labels see only the number, never which name was written.
 */
namespace MelveLin.DTO.Models.Oficina;

/// <summary>
/// The 47 base members cover every value from 1 to 47 exactly once, and each numeric suffix equals
/// its value, for example SQLFaturamento019 is 19. No member is 0, so the default value has no
/// name.
/// </summary>
public enum EnumGestaoQuadroMapeamentoItemOrdem : int
{
    SQLTotalEventos001 = 1,
    /// <summary>
    /// Members are listed out of numeric order: 44 follows 1, and 36, 43, 39 and 40 sit after 15.
    /// Enum.GetValues returns values sorted by number, not in this order, so code that needs row
    /// order must sort by value.
    /// </summary>
    SQLTotalEventosMesAnterior044 = 44,
    SQLEventosDescartados002 = 2,
    SQLEventosAproveitados003 = 3,
    SQLLigacoesEfetivas004 = 4,
    SQLLigacoesNaoProdutivas005 = 5,
    SQLAtivoContatosSemSucesso006 = 6,
    SQLAtivoContatosComSucesso007 = 7,
    SQLAtivoContatosClienteNaoAgendou008 = 8,
    SQLAtivoContatosClienteAgendou009 = 9,
    SQLReceptivoTotal010 = 10,
    SQLReceptivoOutros011 = 11,
    SQLReceptivoNaoAgendado012 = 12,
    SQLReceptivoAgendado013 = 13,
    SQLAgendamentosProduzMesAtivoRecep014 = 14,
    SQLAgendamentosProgramMesAtivoRecep015 = 15,
    SQLReagendamentos036 = 36,
    SQLExclusoesAgendamento043 = 43,
    SQLComparecidosOrigemAtivo039 = 39,
    SQLComparecidosOrigemReceptivo040 = 40,
    SQLComparecidosTotaisComOsSemOs016 = 16,
    SQLPassantes017 = 17,
    SQLPassagensComOsSemOs018 = 18,
    SQLFaturamento019 = 19,
    SQLAgendadosPecas037 = 37,
    SQLPendentes038 = 38,
    /// <summary>
    /// Values 20 to 35, 41 and 42 are the members whose names begin with SQLPerc.
    /// </summary>
    SQLPercComparecidosPassagens021 = 21,
    SQLPercComparecidosSobreAgendProgramMes022 = 22,
    SQLPercClienteAgendouAgendProduzMes023 = 23,
    SQLPercReceptivoAgendadoProduzMes024 = 24,
    SQLPercReceptivoAgendadoTotalReceptivo025 = 25,
    SQLPercReceptivoNaoAgendadoTotalReceptivo026 = 26,
    SQLPercReceptivoOutrosTotalReceptivo027 = 27,
    SQLPercAtivoClienteAgendouContatosComSucesso028 = 28,
    SQLPercAtivoClienteNaoAgendouContatosComSucesso029 = 29,
    SQLPercAtivoContatosComSucessoTodasTentativas030 = 30,
    SQLPercAtivoContatosSemSucessoTodasTentativas031 = 31,
    SQLPercAprovTentLigSobreQtdEventosAproveitados032 = 32,
    SQLPercClienteAgendadosAtivoClienteAgendouSobreEventosAprov033 = 33,
    SQLPercEventosAproveitados034 = 34,
    SQLPercEventosDescartados035 = 35,
    SQLPercComparecidosAtivosPassagens041 = 41,
    SQLPercComparecidosReceptivosPassagens042 = 42,
    SQLPercPassantesPassagens020 = 20,
    /// <summary>
    /// Values 45 to 47 come last, in the order 46, 47, 45.
    /// </summary>
    SQLItensSolicitados046 = 46,
    SQLAtendidos047 = 47,
    SQLNaoAtendidos045 = 45,
    /// <summary>
    /// The names CacContatoModulo reads; each stands for the item whose SQL its case runs.
    /// </summary>
    TOTAL_EVENTOS = SQLTotalEventos001,
    /// <summary>
    /// This second set has 24 aliases, for rows 1, 2, 4 to 9, 11 to 13, 15 to 17, 19, 36, 37, 39,
    /// 40 and 43 to 47. The SQLPerc rows and rows 3, 10, 14, 18 and 38 have no name here. A switch
    /// cannot list two names of one row as separate case labels, because the compiler rejects
    /// duplicate case values.
    /// </summary>
    TOTAL_EVENTOS_MESANTERIOR = SQLTotalEventosMesAnterior044,
    /// <summary>
    /// AGENDAMENTOS_ADESMARCADOS resolves to 2, the same number as SQLEventosDescartados002 and
    /// SQLEventosDescartados.
    /// </summary>
    AGENDAMENTOS_ADESMARCADOS = SQLEventosDescartados002,
    LIGACOES_EFETIVAS = SQLLigacoesEfetivas004,
    LIGACOES_NAOPRODUTIVAS = SQLLigacoesNaoProdutivas005,
    ATIVO_CONTATOS_SEM_SUCESSO = SQLAtivoContatosSemSucesso006,
    ATIVO_CONTATOS_COM_SUCESSO = SQLAtivoContatosComSucesso007,
    ATIVO_CONTATOS_CLIENTE_NAO_AGENDOU = SQLAtivoContatosClienteNaoAgendou008,
    ATIVO_CONTATOS_CLIENTE_AGENDOU = SQLAtivoContatosClienteAgendou009,
    RECEPTIVO_OUTROS = SQLReceptivoOutros011,
    RECEPTIVO_AGENDADO_NAO = SQLReceptivoNaoAgendado012,
    RECEPTIVO_AGENDADO_SIM = SQLReceptivoAgendado013,
    AGENDAMENTOS_PROGRAMADOS_ATIVO_RECEPTIVO = SQLAgendamentosProgramMesAtivoRecep015,
    REAGENDAMENTOS = SQLReagendamentos036,
    EXCLUSAO_AGENDAMENTO = SQLExclusoesAgendamento043,
    COMPARECIDOS_ORIGEM_ATIVO = SQLComparecidosOrigemAtivo039,
    COMPARECIDOS_ORIGEM_RECEPTIVO = SQLComparecidosOrigemReceptivo040,
    COMPARECIDOS_TOTAIS_COM_OSSEM_OS = SQLComparecidosTotaisComOsSemOs016,
    PASSANTES = SQLPassantes017,
    FATURAMENTO = SQLFaturamento019,
    AGENDADOS_PECAS = SQLAgendadosPecas037,
    ITENS_SOLICITADOS = SQLItensSolicitados046,
    ATENDIDOS = SQLAtendidos047,
    NAO_ATENDIDOS = SQLNaoAtendidos045,
    /// <summary>
    /// The names GestaoQuadroModulo reads; each stands for the row of the same title above.
    /// </summary>
    TotalEventos = SQLTotalEventos001,
    /// <summary>
    /// The third set names rows 1 to 44, each once; rows 45 to 47 have no name in it. Enum.ToString
    /// on a shared value may return any of its names, so text written from these values should not
    /// be assumed to be the base name.
    /// </summary>
    TotalEventosMesAnterior = SQLTotalEventosMesAnterior044,
    /// <summary>
    /// A name here can equal a base name without its suffix: SQLEventosDescartados and
    /// SQLEventosDescartados002 are both 2.
    /// </summary>
    SQLEventosDescartados = SQLEventosDescartados002,
    SQLEventosAproveitados = SQLEventosAproveitados003,
    SQLLigacoesEfetivas = SQLLigacoesEfetivas004,
    SQLLigacoesNaoProdutivas = SQLLigacoesNaoProdutivas005,
    SQLContatosSemSucesso = SQLAtivoContatosSemSucesso006,
    SQLContatosComSucesso = SQLAtivoContatosComSucesso007,
    SQLContatosClienteNaoAgendou = SQLAtivoContatosClienteNaoAgendou008,
    SQLContatosClienteAgendou = SQLAtivoContatosClienteAgendou009,
    SQLContatosReceptivos = SQLReceptivoTotal010,
    SQLContatosReceptivosOutros = SQLReceptivoOutros011,
    SQLContatosReceptivoNaoAgendou = SQLReceptivoNaoAgendado012,
    SQLContatosReceptivoAgendou = SQLReceptivoAgendado013,
    SQLAgendamentosProdNoMes = SQLAgendamentosProduzMesAtivoRecep014,
    SQLAgendamentoProgMesAtual = SQLAgendamentosProgramMesAtivoRecep015,
    SQLReagendamentos = SQLReagendamentos036,
    /// <summary>
    /// SQLExclusãoDeAgendamento uses ã, which C# accepts in identifiers. Its value is 43, like
    /// EXCLUSAO_AGENDAMENTO.
    /// </summary>
    SQLExclusãoDeAgendamento = SQLExclusoesAgendamento043,
    SQLComparecidosOrigemEvenAtivo = SQLComparecidosOrigemAtivo039,
    SQLComparecidosOrigemEvenRecep = SQLComparecidosOrigemReceptivo040,
    SQLComparecidosTotais = SQLComparecidosTotaisComOsSemOs016,
    SQLPassantes = SQLPassantes017,
    SQLPassagens = SQLPassagensComOsSemOs018,
    SQLFaturamento = SQLFaturamento019,
    SQLAgendadosPecas = SQLAgendadosPecas037,
    SQLPendentes = SQLPendentes038,
    SQLPercComparecidosNasPassagens = SQLPercComparecidosPassagens021,
    SQLPercCompaComPasAgendProgMesAtu = SQLPercComparecidosSobreAgendProgramMes022,
    SQLPercCliAgenProMesNoProdMes = SQLPercClienteAgendouAgendProduzMes023,
    SQLPercReceptAgenProMesNoProMes = SQLPercReceptivoAgendadoProduzMes024,
    SQLPercReceptAgenNoTotalRecep = SQLPercReceptivoAgendadoTotalReceptivo025,
    SQLPercReceptNaoAgenNoTotalRecep = SQLPercReceptivoNaoAgendadoTotalReceptivo026,
    SQLPercReceptOutrosNoTotalRecep = SQLPercReceptivoOutrosTotalReceptivo027,
    SQLPercCliAgenSobreCont = SQLPercAtivoClienteAgendouContatosComSucesso028,
    SQLPercCliNaoAgenSobreCont = SQLPercAtivoClienteNaoAgendouContatosComSucesso029,
    SQLPercTentalVenSobreTodasTent = SQLPercAtivoContatosComSucessoTodasTentativas030,
    SQLPercTentalAtendConxObSobreTodasTent = SQLPercAtivoContatosSemSucessoTodasTentativas031,
    SQLPercAprovTentLigSobreQtdEventosAproveitados = SQLPercAprovTentLigSobreQtdEventosAproveitados032,
    SQLPercCliAgendadosSobreEventosAproc = SQLPercClienteAgendadosAtivoClienteAgendouSobreEventosAprov033,
    SQLPercEventosAproveitados = SQLPercEventosAproveitados034,
    SQLPercEventosDescartados = SQLPercEventosDescartados035,
    SQLPercCompaAtivoNasPassagens = SQLPercComparecidosAtivosPassagens041,
    SQLPercCompaReceptivoNasPassagens = SQLPercComparecidosReceptivosPassagens042,
    SQLPercPassantesPassagens = SQLPercPassantesPassagens020,
}

/// <summary>
/// Two distinct values, 0 and 1, each with three names. The default is 0, so an unset column type
/// reads as Geral.
/// </summary>
public enum EnumGestaoQuadroMapeamentoTipoColuna : int
{
    Geral = 0,
    Campanha = 1,
    /// <summary>
    /// The monthly board (one column a month plus the average) is the general one; the campaign board
    /// has the single total column.
    /// </summary>
    MENSAL = Geral,
    /// <summary>
    /// TOTAL is 1 like Campanha, so a test for TOTAL also matches a value stored as Campanha.
    /// </summary>
    TOTAL = Campanha,
    /// <summary>
    /// The names GestaoQuadroModulo reads for the two boards.
    /// </summary>
    QuadroMapeamentoMensal = Geral,
    QuadroMapeamentoCampanhaEspecial = Campanha
}

/// <summary>
/// Formats run from 0 to 2 with no aliases, so an unset value is Simples.
/// </summary>
public enum EnumGestaoQuadroMapeamentoFormatoColuna : int
{
    Simples = 0,
    Financeiro = 1,
    Percentual = 2
}
