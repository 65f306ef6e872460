namespace MelveLin.DTO.Models.Oficina;

/// <summary>
/// Member order follows the dashboard layout, not the numbers; the numeric value matches the suffix
/// and is the stored key.
/// </summary>
public enum EnumGestaoQuadroMapeamentoItemOrdem : int
{
    SQLTotalEventos001 = 1,
    /// <summary>
    /// Number 44 sits here so last month's total shows next to the current total.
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
    /// <summary>
    /// Later additions (36, 43, 39, 40) were placed by meaning, so never sort this enum by value.
    /// </summary>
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
    /// Items from 20 to 35 and 41, 42 are percentages built from the counts above; show them with
    /// the Percentual format.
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
    /// <summary>
    /// 20 comes last although its number is lower; the position is the display order.
    /// </summary>
    SQLPercPassantesPassagens020 = 20,
    SQLItensSolicitados046 = 46,
    SQLAtendidos047 = 47,
    SQLNaoAtendidos045 = 45,
}

/// <summary>
/// Zero is Geral, so a column with no type set counts as a general column.
/// </summary>
public enum EnumGestaoQuadroMapeamentoTipoColuna : int
{
    Geral = 0,
    Campanha = 1
}

/// <summary>
/// Zero is Simples, so an unset format prints the plain number.
/// </summary>
public enum EnumGestaoQuadroMapeamentoFormatoColuna : int
{
    Simples = 0,
    Financeiro = 1,
    Percentual = 2
}
