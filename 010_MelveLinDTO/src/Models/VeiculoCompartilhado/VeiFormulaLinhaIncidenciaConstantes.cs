namespace MelveLin.DTO.Models.VeiculoCompartilhado;

/// <summary>
/// Constate que indica se a linha da formula não possui incidencia.
/// </summary>
public static class VeiFormulaLinhaIncidenciaConstantes
{
    /// <summary>
    /// Sem Incidência
    /// </summary>
    public const string SemIncidencia = "*";

    /// <summary>
    /// Incidência do Valor da Nota Fiscal de Saída
    /// </summary>
    public const string ValorNotaFiscalSaida = "V";

    /// <summary>
    /// Incidência do Valor da Nota Fiscal de Entrada
    /// </summary>
    public const string ValorNotaFiscalEntrada = "C";

    /// <summary>
    /// Incidência da base de calculo ICMS Encargo Financeiro
    /// </summary>
    public const string BaseCustoFinanceiro = "B";

    /// <summary>
    /// Incidência do Lucro Bruto (VendMD.Preço - PreçoRecompra) / PreçoAtualizado
    /// </summary>
    public const string LucroBruto = "L";

    /// <summary>
    /// Incidência do Lucro Liquído VendMD.Preço - PreçoNotaFiscal
    /// </summary>
    public const string LucroLiquido = "K";

    /// <summary>
    /// Incidêcia da Base de Calculo do PIS COFINS Substituicao Tributaria(Valores Calculados)
    /// </summary>
    public const string PisCofinsSubstituicaoTributaria = "S";

    /// <summary>
    /// Incidência do Preço Tabela (PreçoTabela e Preco Atualizado) (para cálculos da correção)
    ///</summary>
    public const string PrecoTabela = "T";

    /// <summary>
    /// Incidência do Plano de Capitalização
    /// </summary>
    public const string PlanoCapitalizacao = "P";

    /// <summary>
    /// Incidência do Bônus (ValBôn)
    /// </summary>
    public const string Bonus = "U";

    /// <summary>
    /// Incidência das Outras Despesas (ValDesp)
    /// </summary>
    public const string OutrasDespesas = "O";

    /// <summary>
    /// Incidência do Retorno F
    /// </summary>
    public const string RetornoF = "5";

    /// <summary>
    /// Incidência do Retorno Total F
    ///</summary>
    public const string RetornoTotalF = "R";

    /// <summary>
    /// Incidência de Pis Cofins Compra
    /// </summary>
    public const string PisCofinsCompra = "9";

    /// <summary>
    /// Incidência de Pis Cofins Venda
    /// </summary>
    public const string PisCofinsVenda = "I";

    /// <summary>
    /// Incidência do Frete Entrada
    /// </summary>
    public const string FreteEntrada = "F";

    /// <summary>
    /// Incidência do Frete Venda
    /// </summary>
    public const string FreteVenda = "E";

    /// <summary>
    /// Incidência da Revisão
    /// </summary>
    public const string Revisao = "M";

    /// <summary>
    /// Incidência do ICMS Debitado
    /// </summary>
    public const string IcmsDebitado = "D";

    /// <summary>
    /// Incidência do ICMS Creditado
    /// </summary>
    public const string IcmsCreditado = "1";

    /// <summary>
    /// Incidência do ICMS Retido
    /// </summary>
    public const string IcmsRetido = "2";

    /// <summary>
    /// Incidência do ICMS do Frete + Seguro
    /// </summary>
    public const string IcmsFreteSeguro = "3";

    /// <summary>
    /// Incidência do Custo Modelo
    /// </summary>
    public const string CustoModelo = "4";

    /// <summary>
    /// Incidência da Receita Financeira
    /// </summary>
    public const string ReceitaFinanceira = "N";

    /// <summary>
    /// Incidência do IPI da Compra
    /// </summary>
    public const string IpiCompra = "A";

    /// <summary>
    /// Incidência do Holdback
    /// </summary>
    public const string HoldBack = "H";

    /// <summary>
    /// Incidência da Contribuição
    /// </summary>
    public const string Contribuicao = "G";

    /// <summary>
    /// Incidência do Frete de Venda Pessoa Física (VendMD.ValFrePF)
    /// </summary>
    public const string FreteVendaPF = "Z";

    /// <summary>
    /// Incidência da FloorPlan
    /// </summary>
    public const string FloorPlan = "Q";

    /// <summary>
    /// Incidência da Comissão do Vendedor (VendMD.ValCom)
    /// </summary>
    public const string ComissaoVendedor = "X";

    /// <summary>
    /// Incidência do Preço a Vista PV (VendMD.ValPreVis)
    /// </summary>
    public const string PrecoVistaPV = "Y";

    /// <summary>
    /// Incidência da Base dos Subsidios sem o Imposto de ICMS da tabela Subsidios
    /// </summary>
    public const string Subsidios = "J";

    /// <summary>
    /// Incidência da Base dos Rebate sem o Imposto de ICMS
    /// </summary>
    public const string Rebate = "8";

    /// <summary>
    /// Incidência da Base das Vendas Internas sem o Imposto de ICMS da tabela Subsidios
    /// </summary>
    public const string VendasInternas = "7";

    /// <summary>
    /// Incidência do período do FloorPlan (VendMD.PerFloor)
    /// </summary>
    public const string FloorPlanPeriodos = "6";

    /// <summary>
    /// Incidência do para BÔNUS no cadastro de veiculos
    /// </summary>
    public const string BonusCadVeiculos = "0";

    /// <summary>
    /// Incidência da Despesa Aduaneira(CostEstMD.ValDespAdu)
    /// </summary>
    public const string DespesasAduaneiras = "W";

    /// <summary>
    /// Incidência da DEFLACAO Para VENDAS ENTRADA COMPRA (Condição de Pagamento)
    /// </summary>
    public const string DeflacaoCondPagto = "-";

    /// <summary>
    /// Incidência da Majoração Cofins VeiModVend
    /// </summary>
    public const string MajoracaoCofins = "?";

    /// <summary>
    /// Incidencia do valor do serviço Comander
    /// </summary>
    public const string ServicoComander = "&";

    /// <summary>
    /// Incidência do ICMS Desonerado
    /// </summary>
    public const string IcmsDesonerado = "!";

    /// <summary>
    /// Incidência do Ipi da Venda
    /// </summary>
    public const string IpiVenda = "$";

    /// <summary>
    /// Incidência do valor do Fundo de Reserva
    /// </summary>
    public const string ValorFundoReserva = "(";

    /// <summary>
    /// Incidência do valor de Desconto Incondicional
    /// </summary>
    public const string ValorDescontoIncondicional = ")";

    /// <summary>
    /// Incidência do Valor do pits e cofins do frete por fora
    /// </summary>
    public const string ValorPisCofinsFretePorFora = "\\";

    /// <summary>
    /// Incidência do valor de Desconto das Vendas
    /// </summary>
    public const string ValorDesconto = "[";

    /// <summary>
    /// Incidência do valor do Icms Retido a Recolher
    /// </summary>
    public const string ValorIcmsRetidoRecolher = "]";

    /// <summary>
    /// Incidência do valor do Icms do Frete + Seguro PF
    /// </summary>
    public const string ValorIcmsSTFretePF = "|";

    /// <summary>
    /// Incidência do valor do Bônus da Planilha
    /// </summary>
    public const string BonusPlanilha = "BP";

    /// <summary>
    /// Incidência do Valor do ICMS do ST do Frete do FCP
    /// </summary>
    public const string ValorIcmsFCP = "IFP";
}
