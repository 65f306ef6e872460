/*
 * A flat model that puts three *Expression strings and nine HideRow flags beside the row values,
 * so one instance holds both the line data and those settings. Most data values, including Nota,
 * DataEntrada, Qtde, ValTotal and Total, are strings. ValCustoContabil and TotalResumo are
 * decimal, and the counts are int.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioInventarioVeiculosModel
    {
        public string PageGroupExpression { get; set; }
        public string GroupExpression { get; set; }
        public string SubGroupExpression { get; set; }

        /// <summary>
        /// Booleans default to false, so every HideRow flag is off unless a caller sets it.
        /// </summary>
        public bool HideRowExpression { get; set; }
        public bool HideRowResumoExpression { get; set; }
        public bool HideRowSelecaoExpression { get; set; }
        public bool HideRowNovosExpression { get; set; }
        public bool HideRowUsadosExpression { get; set; }
        public bool HideRowNovosUsadosExpression { get; set; }
        public bool HideRowTotalExpression { get; set; }
        public bool HideRowIndicaPropriedade { get; set; }
        public bool HideRowIndicaPropriedadeTotalExpression { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DesNovoUsado { get; set; }
        public string PosicaoFiscal { get; set; }
        public string Nota { get; set; }
        public string DataEntrada { get; set; }
        public string SituacaoPagar { get; set; }
        public string Veiculo { get; set; }
        public string Situacao { get; set; }
        public string Chassi { get; set; }
        public string Identificacao { get; set; }
        public string IdentificacaoLabel { get; set; }
        public string DescricaoLabel { get; set; }
        public string DesModelo { get; set; }
        public string Qtde { get; set; }
        /// <summary>
        /// ValCustoContabil is decimal while ValTotal is a string, so a total must be formatted
        /// before it is assigned there.
        /// </summary>
        public decimal ValCustoContabil { get; set; }
        public string ValTotal { get; set; }
        public string Acumulador { get; set; }
        public string Observacao { get; set; }
        public int Folha { get; set; }
        /// <summary>
        /// Livro is nullable while Folha is not; FolhaLivro is a separate string.
        /// </summary>
        public int? Livro { get; set; }
        public string FolhaLivro { get; set; }
        public string CNPJ { get; set; }
        public string DesEmpresa { get; set; }
        public string DesRevenda { get; set; }
        public string InscricaoEstadual { get; set; }
        public string DtaEstoqueExistentes { get; set; }
        public string Discriminacao { get; set; }
        public int QtdeUnidade { get; set; }
        public string Total { get; set; }
        public int CategoriaVeiculo { get; set; }
        public string DesCategoriaVeiculo { get; set; }
        /// <summary>
        /// QtdeResumo is int and TotalResumo is decimal, unlike the string Qtde and Total above.
        /// </summary>
        public int QtdeResumo { get; set; }
        public decimal TotalResumo { get; set; }
        public string DesIndicaPropriedade { get; set; }
    }
}
